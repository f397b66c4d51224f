using System;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;

namespace Finetuner.Services.Hardware.NearFieldSearch
{
	/// <summary>
	/// A processor can be searched for when its descriptor names a Bluetooth processor whose BLE
	/// handle this phone has stored.
	/// </summary>
	public class NearFieldSearchProcessorDescriptorValidator : Service, INearFieldSearchProcessorDescriptorValidator
	{
		private readonly IProcessorBleHandleStorage processorBleHandleStorage;

		public NearFieldSearchProcessorDescriptorValidator(IProcessorBleHandleStorage processorBleHandleStorage)
		{
			this.processorBleHandleStorage = processorBleHandleStorage ?? throw new ArgumentNullException(nameof(processorBleHandleStorage));
		}

		public bool IsValid(string processorDescriptor)
		{
			if (string.IsNullOrEmpty(processorDescriptor))
				return false;

			try
			{
				return MedicalDeviceDescriptor.Deserialize(processorDescriptor).IsBluetoothProcessorDescriptor(out var bluetoothProcessorDescriptor)
					&& processorBleHandleStorage.Get(bluetoothProcessorDescriptor.Id) != null;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
