using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Local;
using Finetuner.Models;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;

namespace Finetuner.Services.Hardware.NearFieldSearch
{
	/// <summary>
	/// Scans over BLE for the one processor whose handle was stored when it was paired and reports
	/// its signal strength, averaged over the last samples, as the search progresses.
	/// </summary>
	public class NearFieldSearchService : Service, INearFieldSearchService
	{
		// -100 dBm (the scanner's ambulatory threshold) counts as far away, -50 dBm (the BLE
		// discoverer's default threshold) as next to the phone.
		private const int FarRssi = -100;
		private const int NearRssi = -50;
		private const int AveragedSamples = 5;

		private readonly IBluetoothLe bluetoothLe;
		private readonly IProcessorBleHandleStorage processorBleHandleStorage;
		private readonly Queue<int> lastSamples = new Queue<int>();
		private Uuid searchedUuid;
		private int rssiSamples;

		public NearFieldSearchService(IBluetoothLe bluetoothLe, IProcessorBleHandleStorage processorBleHandleStorage)
		{
			this.bluetoothLe = bluetoothLe;
			this.processorBleHandleStorage = processorBleHandleStorage ?? throw new ArgumentNullException(nameof(processorBleHandleStorage));
		}

		public event EventHandler<NearFieldSearchEventArgs> ProgressChanged;

		public Task Start(MedicalDevice medicalDevice)
		{
			if (bluetoothLe?.Central == null || !bluetoothLe.Central.IsEnabled())
				throw new InvalidOperationException("Bluetooth is not available.");

			if (!MedicalDeviceDescriptor.Deserialize(medicalDevice.Descriptor).IsBluetoothProcessorDescriptor(out var descriptor))
				throw new ArgumentException("The processor has no Bluetooth descriptor.", nameof(medicalDevice));

			var uuid = processorBleHandleStorage.Get(descriptor.Id) ?? throw new InvalidOperationException("The processor's Bluetooth handle is unknown.");

			lock (lastSamples)
			{
				lastSamples.Clear();
				rssiSamples = 0;
				searchedUuid = uuid;
			}

			bluetoothLe.Central.PeripheralDiscovered -= OnPeripheralDiscovered;
			bluetoothLe.Central.PeripheralDiscovered += OnPeripheralDiscovered;
			bluetoothLe.Central.StartScan();
			return Task.CompletedTask;
		}

		public Task Stop()
		{
			lock (lastSamples)
				searchedUuid = null;

			if (bluetoothLe?.Central != null)
			{
				bluetoothLe.Central.PeripheralDiscovered -= OnPeripheralDiscovered;
				bluetoothLe.Central.StopScan();
			}
			return Task.CompletedTask;
		}

		private void OnPeripheralDiscovered(object sender, PeripheralDiscoveredEventArgs e)
		{
			NearFieldSearchEventArgs progress;
			lock (lastSamples)
			{
				if (searchedUuid == null || !searchedUuid.Equals(e.Peripheral?.Uuid))
					return;

				lastSamples.Enqueue(e.Rssi);
				if (lastSamples.Count > AveragedSamples)
					lastSamples.Dequeue();
				rssiSamples++;

				var rssi = (int)Math.Round(lastSamples.Average());
				progress = new NearFieldSearchEventArgs(Normalize(rssi), rssi, rssiSamples);
			}
			ProgressChanged?.Invoke(this, progress);
		}

		/// <summary>
		/// 0 at or below FarRssi, 1 at or above NearRssi, linear in between.
		/// </summary>
		internal static double Normalize(int rssi)
		{
			return Math.Max(0d, Math.Min(1d, (rssi - FarRssi) / (double)(NearRssi - FarRssi)));
		}
	}
}
