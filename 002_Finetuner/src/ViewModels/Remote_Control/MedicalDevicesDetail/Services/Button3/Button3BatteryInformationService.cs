/*
 * Reads a Button3 battery over Bluetooth LE. Get checks that the descriptor names a BLE processor,
 * deserializes it and looks up the stored BLE handle for its Id. It then runs the blocking read of
 * IProcessorBatteryInformationService on the thread pool and converts the result. Descriptor and
 * handle problems raise InvalidOperationException, while any failure inside the read is wrapped in
 * Button3BatteryReadException, so callers can tell the two apart.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Services.Hardware.Descriptor;
using Welsarex.Priririo.Finetuner.Core.Contracts;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3
{
    class Button3BatteryInformationService : IButton3BatteryInformationService
    {
        private readonly IProcessorBatteryInformationService processorBatteryInformationService;
        private readonly IProcessorBleHandleStorage processorBleHandleStorage;

        public Button3BatteryInformationService(IProcessorBleHandleStorage processorBleHandleStorage, IProcessorBatteryInformationService processorBatteryInformationService)
        {
            this.processorBleHandleStorage = processorBleHandleStorage;
            this.processorBatteryInformationService = processorBatteryInformationService;
        }

        public async Task<Button3BatteryInformation> Get(string processorDescriptor, string serialNumber, CancellationToken cancellationToken = default)
        {
            // The out value is the inner descriptor string that is deserialized below.
            if (!MedicalDeviceDescriptorUtil.IsDescriptorOfCommunicationType(processorDescriptor, CommunicationInterface.BluetoothLe, out string coreDescriptor))
                throw new InvalidOperationException("Invalid processor descriptor. Expected processor on Bluetooth communication interface.");

            var bleProcessorDescriptor = new BluetoothProcessorDescriptor(MedicalDeviceDescriptor.Deserialize(coreDescriptor));
            var bleProcessorUuid = processorBleHandleStorage.Get(bleProcessorDescriptor.Id);

            // Without a stored handle no ProcessorInformation can be built. This check runs before
            // Task.Run, so its exception is not wrapped.
            if (bleProcessorUuid == null)
                throw new InvalidOperationException("Bonding information missing.");

            // The read is synchronous and receives the token itself. If the token is already
            // cancelled, Task.Run cancels the task without running the lambda, and no
            // Button3BatteryReadException is produced.
            return await Task.Run(() =>
            {
                try
                {
                    var processorInformation = new ProcessorInformation(bleProcessorDescriptor.Type, serialNumber, bleProcessorUuid);

                    var information = processorBatteryInformationService.Read(processorInformation, cancellationToken);

                    // A missing remaining time becomes TimeSpan.Zero and a missing charging flag
                    // becomes false through GetValueOrDefault.
                    return new Button3BatteryInformation((int) information.Percentage,
                        information.RemainingTime.GetValueOrDefault(), information.IsCharging.GetValueOrDefault());
                }
                catch (Exception e)
                {
                    throw new Button3BatteryReadException(e);
                }
            }, cancellationToken);
        }
    }
}
