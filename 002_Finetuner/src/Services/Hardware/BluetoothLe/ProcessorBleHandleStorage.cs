/*
 * Maps a processor id to a stored Bluetooth device Uuid. Both reads and writes go to
 * Helpers.Settings, so Get returns what Save stored.
 */
using Arendi.BleLibrary;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;

namespace Finetuner.Services.Hardware.BluetoothLe
{
	public class ProcessorBleHandleStorage : Service, IProcessorBleHandleStorage
	{
		public Uuid Get(int processorId)
		{
			return Helpers.Settings.GetBluetoothProcessor(processorId);
		}

		public void Save(int processorId, Uuid deviceUuid)
		{
			Helpers.Settings.SaveBluetoothProcessor(processorId, deviceUuid);
		}
	}
}
