/*
 * Simulates a device scan without hardware. StartScanning stops any earlier scan, creates a new
 * cancellation source and runs ScanForDevices on the thread pool. That method reports a fixed
 * sequence of progress messages with short delays. It builds a left and then a right demo
 * processor through IDemoProcessorFactory and reads their device information to make serialized
 * descriptors. StopScanning cancels, waits for the task and disposes the source. Every report goes
 * through ReportProgress, so a failing receiver cannot end the scan.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.DescriptorValidation;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;

namespace Finetuner.Services.Hardware.Demo
{
	public class DemoFinetunerMedicalDeviceScanner : IFinetunerMedicalDeviceScanner, IDisposable
	{
		/// <summary>
		/// These two fields describe the current scan and are replaced by every StartScanning call.
		/// </summary>
		private CancellationTokenSource cancel;
		private Task scanningTask;
		private readonly IDemoProcessorFactory processorFactory;

		public DemoFinetunerMedicalDeviceScanner(IService serviceHost)
		{
			processorFactory = serviceHost.FindService<IDemoProcessorFactory>() ??
			                   throw new ArgumentException("Missing processor factory service.");
		}

		public void StartScanning(IProgress<FinetunerMedicalDeviceScannerMessage> progress,
			ScanningCommunicationInterface scanningCommunicationInterface = ScanningCommunicationInterface.BluetoothLe,
			IEnumerable<string> deviceDescriptors = null)
		{
			// StopScanning blocks until the earlier task ends, so that task has finished before
			// these fields are overwritten.
			StopScanning();
			cancel = new CancellationTokenSource();
			scanningTask = Task.Run(() => ScanForDevices(progress, scanningCommunicationInterface, deviceDescriptors, cancel.Token));
		}

		private async Task ScanForDevices(IProgress<FinetunerMedicalDeviceScannerMessage> progress,
			ScanningCommunicationInterface scanningCommunicationInterface = ScanningCommunicationInterface.BluetoothLe,
			IEnumerable<string> deviceDescriptors = null,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			try
			{
				// Any exception, including cancellation from Task.Delay, is only logged; FinishScan
				// is always reported last.
				ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.StartScan);
				// The demo always reports Bluetooth as available.
				ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.BluetoothStatus, true);

				await Task.Delay(1000, cancellationToken);
				// The count sent is the integer value of
				// HardwareConfiguration.BluetoothProcessors.
				ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.NumberOfDevicesFoundAtBegin,
					(int)HardwareConfiguration.BluetoothProcessors);

				// Fixed ids, serial numbers and sides make every demo scan find the same pair,
				// left before right.
				await CreateAndReadDemoProcessor(progress, ProcessorType.Opus4Variant0, 6291456, "000123",
					Side.Left, cancellationToken);
				await CreateAndReadDemoProcessor(progress, ProcessorType.Opus4Variant0, 6291457, "000456",
					Side.Right, cancellationToken);
			}
			catch(Exception e)
			{
				// A cancelled Task.Delay also lands here, so stopping a scan is only logged and
				// never rethrown.
				PortableLogger.Instance.Debug(GetType().Name, e.Message + ":" + e.StackTrace);
			}
			finally
			{
				ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.FinishScan);
			}
		}

		private async Task CreateAndReadDemoProcessor(IProgress<FinetunerMedicalDeviceScannerMessage> progress,
			ProcessorType processorType, int processorId, string processorSerialNumber, Side processorSide, CancellationToken cancellationToken = default(CancellationToken))
		{
			// The factory returns a processor whose data is already seeded from these arguments.
			var demoProcessor = processorFactory.Create(processorType, processorId, processorSerialNumber, processorSide);

			var processorDiscoveryInformation = new MedicalDeviceDiscoveryInformation()
				{Id = demoProcessor.Id, DeviceType = MedicalDeviceType.Processor, Side = processorSide, ParentDeviceId = string.Empty};

			// The order is DeviceFound, a 500 ms pause, Connecting and Connected, then a 1000 ms
			// pause before the data is read.
			ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.DeviceFound,
				processorDiscoveryInformation);
			await Task.Delay(500, cancellationToken);

			ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.MedicalDeviceConnecting,
				processorDiscoveryInformation);
			ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.DeviceConnected, processorDiscoveryInformation);
			await Task.Delay(1000, cancellationToken);

			// ReadData gets a container holding an empty ProcessorDeviceInformation, and the
			// descriptor is built from the IProcessorDeviceInformation found in it afterwards.
			var processorData = new DataContainer();
			processorData.Add(new ProcessorDeviceInformation());
			await demoProcessor.ReadData(processorData, cancellationToken);

			var processorDeviceInformation =
				processorData.FindService<IProcessorDeviceInformation>();
			// Id and type come from the read data, while the side comes from the discovery
			// information reported earlier.
			var processorDescriptor = new BluetoothProcessorDescriptor(
				processorDeviceInformation.Id, processorDiscoveryInformation.Side, processorDeviceInformation.Type);
			
			var discoveredInformation = new MedicalDeviceDiscoveredInformation()
				{Device = demoProcessor, Descriptor = processorDescriptor.Get().Serialize()};
			// This status carries two parameters, the discovery information and the processor with
			// its serialized descriptor, and DeviceInitialized follows it.
			ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.FoundAndInitializedDevice,
				processorDiscoveryInformation, discoveredInformation);

			ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.DeviceInitialized, processorDiscoveryInformation);
		}

		private static void ReportProgress(IProgress<FinetunerMedicalDeviceScannerMessage> progress,
			FinetunerMedicalDeviceScannerStatus status, params object[] parameters)
		{
			// A null progress sends nothing, and exceptions thrown by the receiver are logged
			// rather than passed back to the scan.
			try
			{
				progress?.Report(new FinetunerMedicalDeviceScannerMessage() { Status = status, Parameters = parameters });
			}
			catch(Exception e)
			{
				Welsarex.Priririo.Finetuner.Core.Common.PortableLogger.Instance.Debug("FinetunerMedicalDeviceScanner", e.Message + ":" + e.StackTrace);
			}
		}

		public void StopScanning()
		{
			// Each step has its own try block, so a failure in one never skips the next.
			try
			{
				cancel?.Cancel();
			}
			catch(Exception)
			{
			}

			try
			{
				// Blocks the caller until the scan task ends; it ends soon after cancellation
				// because each delay observes the token.
				scanningTask?.Wait();
			}
			catch(Exception)
			{
			}

			try
			{
				// The field is not cleared, so a second StopScanning call, for example from
				// Dispose, works on a disposed source and relies on these catches.
				cancel?.Dispose();
			}
			catch(Exception)
			{
			}
		}

		public void Dispose()
		{
			StopScanning();
		}
	}
}
