/*
 * Reads a hearing processor's battery over Bluetooth LE and turns the raw readings into a usable
 * charge percentage, the battery health and an estimated remaining time. The constructor fills a
 * private Unity container with the hardware layer's registrations and two named key stores. Read
 * resolves its hardware services from that container. It then opens a port for the processor,
 * takes four battery readings one second apart and averages their current. The current and charge
 * values together give the time estimate.
 */
using Welsarex.Core;
using System;
using System.Reflection;
using Welsarex.Priririo.Finetuner.Core.Contracts;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.Ports;
using Dradedor.Core.Utility.Common.KeyManagement;
using Dradedor.Core.Utility.Logging;
using Unity;

namespace Welsarex.Priririo.Finetuner.Core
{
    using BatteryInformation = Contracts.BatteryInformation;

    internal class ProcessorBatteryInformationService : Service, IProcessorBatteryInformationService
    {
        private readonly IService _services;

        private readonly ILogger _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()!.DeclaringType);

        /// <summary>
        /// Private to this service; Read resolves the access controller and system check service
        /// from here, not from the shared services.
        /// </summary>
        private readonly IUnityContainer _unityContainer = new UnityContainer();

        private const double NumberOfMaximumPieces = 219.0;

        private const short NumberOfReads = 3;

        private const short NumberOfChargeStatesPerPiece = 3;

        private const int AgcsSession1DelayMilliseconds = 1000;

        private const short MinimumChargeState = 7;

        public ProcessorBatteryInformationService(IService services)
        {
            _services = services;
            HardwareBoundedContext.Initialize(_unityContainer);
            // Under the names the hardware layer's processor factory asks for.
            _unityContainer.RegisterType<IKeyStore, KeyStore>("DescriptiveDataEncryption");
            _unityContainer.RegisterType<IAsymmetricKeyStore, PublicKeyManagement>("DescriptiveDataVerification");
        }

        /// <summary>
        /// Disposes the protocol and port on every exit; any failure, including cancellation during
        /// a wait, is logged and rethrown.
        /// </summary>
        public BatteryInformation Read(ProcessorInformation processorInformation, System.Threading.CancellationToken cancellationToken = default)
        {
            var hardwareAccessController = _unityContainer.Resolve<IHardwareAccessController>();
            var processorSystemCheckService = _unityContainer.Resolve<IProcessorSystemCheckService>();
            try
            {
                using var protocol = new AgcsProtocolWithEntryLog(
                    _services,
                    TechnologyID.GetFromProcessorType(processorInformation.Type),
                    processorInformation.SerialNumber,
                    processorInformation.BluetoothUuid);
                using var hardwarePort = new CrossPlatformBlePort(protocol);
                // The port is registered with the access controller before it is opened and read.
                hardwareAccessController.AddHardwarePort(hardwarePort);
                hardwarePort.Open();
                var batteryInformation = processorSystemCheckService.ReadBatteryInformation(hardwarePort, cancellationToken);
                var remainingTime = TimeSpan.Zero;
                // Each charge step above 7 counts as a third of 100 percent, so ChargeState 8
                // gives about 33.3 and ChargeState 10 gives 100.
                var usableAverageCured = (batteryInformation.ChargeState > MinimumChargeState)
                    ? (batteryInformation.ChargeState - MinimumChargeState) * 100.0 / NumberOfChargeStatesPerPiece
                    : 0.0;
                double averageCurrent = batteryInformation.AverageCurrent;
                // Three further readings with one-second delays follow the first one.
                for (var counter = 0; counter < NumberOfReads; counter += 1)
                {
                    System.Threading.Tasks.Task.Delay(AgcsSession1DelayMilliseconds, cancellationToken).Wait(cancellationToken);
                    batteryInformation = processorSystemCheckService.ReadBatteryInformation(hardwarePort, cancellationToken);
                    averageCurrent += batteryInformation.AverageCurrent;
                }

                // Dividing by 4 counts the first reading along with the three from the loop.
                averageCurrent /= NumberOfReads + 1;

                // With ChargeState 10, health 80 and average current -20, this gives 60 × 0.8 ×
                // 1.0 / 20 = 2.4 hours, scaled by the charge that is left.
                if (averageCurrent < 0)
                {
                    remainingTime = TimeSpan.FromHours(60.0 * (batteryInformation.HealthState / 100.0) * (usableAverageCured / 100.0) / Math.Abs(averageCurrent));
                }
                else if (averageCurrent > NumberOfReads)
                {
                    remainingTime = TimeSpan.FromHours(60.0 * (batteryInformation.HealthState / 100.0) * (1.0 - usableAverageCured / 100.0) / Math.Abs(averageCurrent));
                }

                // Health and the charging flag come from the last reading alone, not from the
                // averaged current.
                return new BatteryInformation(
                    (int)usableAverageCured,
                    batteryInformation.HealthState, remainingTime,
                    batteryInformation.AverageCurrent > 0);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);

                throw;
            }
        }

        private class PublicKeyManagement : IAsymmetricKeyStore
        {
            public byte[] GetPrivateKey()
            {
                return null;
            }

            public byte[] GetPublicKey()
            {
                return null;
            }
        }

        private class KeyStore : IKeyStore
        {
            public byte[] GetKey()
            {
                return null;
            }

            public byte[] GetIv()
            {
                return null;
            }
        }
    }
}
