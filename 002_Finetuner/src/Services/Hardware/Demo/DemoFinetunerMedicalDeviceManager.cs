/*
 * Demo device manager that validates serialized descriptors and supports only the
 * Bluetooth-processors configuration. For that configuration it creates a left and a right
 * processor through the processor factory and attaches a demo remote control to each. It announces
 * each processor through DeviceEvent. The two active-processor fields are the shared state.
 * Setting devices always resets them first, and a reset announces deactivation, disposes each
 * processor and clears its field. The Async variants push the same synchronous work through one
 * shared AsyncQueue.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.DescriptorValidation;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging;

namespace Finetuner.Services.Hardware.Demo
{
	public class DemoFinetunerMedicalDeviceManager : Welsarex.Priririo.Finetuner.Core.HardwareManager.IFinetunerMedicalDeviceManager, IDisposable
	{
		private readonly Welsarex.Priririo.Finetuner.Core.Hardware.Processors.IProcessorFactory processorFactory;
		private readonly IDemoProcessorRemoteControlFactory remoteControlInstanceFactory;

		/// <summary>
		/// Shared by SetActiveMedicalDevicesAsync and ResetActiveMedicalDevicesAsync, so both kinds
		/// of work pass through the same queue.
		/// </summary>
		private readonly AsyncQueue asyncQueue = new AsyncQueue(1, 1);

		public DemoFinetunerMedicalDeviceManager(IService serviceHost)
		{
			// Either missing factory makes construction fail with ArgumentException, so a built
			// manager always holds both.
			processorFactory = serviceHost.FindService<Welsarex.Priririo.Finetuner.Core.Hardware.Processors.IProcessorFactory>() ??
							   throw new ArgumentException("Missing processor factory service.");
			remoteControlInstanceFactory = serviceHost.FindService<IDemoProcessorRemoteControlFactory>() ??
			                               throw new ArgumentException(
				                               "Missing processor remote control instance factory service.");
		}

		public event EventHandler<FinetunerDeviceManagerEvent> DeviceEvent;

		/// <summary>
		/// Null while no processor is active on that side; set by
		/// SetupConfigurationWithDemoBluetoothProcessors and cleared by ResetActiveMedicalDevices.
		/// </summary>
		private Welsarex.Priririo.Finetuner.Core.Hardware.Processors.IProcessor activeProcessorLeft;
		private Welsarex.Priririo.Finetuner.Core.Hardware.Processors.IProcessor activeProcessorRight;

		public void SetActiveMedicalDevices(IEnumerable<string> medicalDeviceDescriptors)
		{
			// The reset runs before validation, so invalid or unsupported descriptors still leave
			// the manager with no active devices.
			ResetActiveMedicalDevices();

			var descriptors =
				MedicalDeviceDescriptorValidator.ValidateDescriptors(medicalDeviceDescriptors);

			// Both wireless relay configurations throw NotSupportedException, and any other
			// unknown value throws ArgumentOutOfRangeException.
			switch (descriptors.HardwareConfiguration)
			{
				case HardwareConfiguration.WirelessRelay:
					{
						throw new NotSupportedException("WirelessRelay is not supported.");
					}

				case HardwareConfiguration.WirelessRelayProcessors:
					{
						throw new NotSupportedException("WirelessRelayProcessors is not supported.");
					}

				case HardwareConfiguration.BluetoothProcessors:
					{
						// Entry 0 is treated as left and entry 1 as right. ElementAt throws if the
						// validator returns fewer than two, while a null entry just leaves that
						// side empty.
						SetupConfigurationWithDemoBluetoothProcessors(descriptors.MedicalDeviceDescriptors.ElementAt(0),
							descriptors.MedicalDeviceDescriptors.ElementAt(1));
						break;
					}

				default: throw new ArgumentOutOfRangeException(nameof(HardwareConfiguration));
			}
		}

		public Task SetActiveMedicalDevicesAsync(IEnumerable<string> medicalDeviceDescriptors)
		{
			// Queues the synchronous method; any exception it throws surfaces through the returned
			// task.
			return asyncQueue.EnqueueTask(() => SetActiveMedicalDevices(medicalDeviceDescriptors));
		}

		public void ResetActiveMedicalDevices()
		{
			// The deactivation event is raised before disposal so that handlers still receive a
			// live processor.
			if(activeProcessorLeft != null)
			{
				DeviceEvent?.Invoke(this,
					new FinetunerDeviceManagerEvent(activeProcessorLeft,
						Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Left,
						DeviceState.PreparingDeviceForDeactivation));

				// Disposes only when the processor exposes an IDisposable service; the field is
				// cleared in either case.
				activeProcessorLeft.FindService<IDisposable>()?.Dispose();
				activeProcessorLeft = null;
			}

			if(activeProcessorRight != null)
			{
				DeviceEvent?.Invoke(this,
					new FinetunerDeviceManagerEvent(activeProcessorRight,
						Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Right,
						DeviceState.PreparingDeviceForDeactivation));

				activeProcessorRight.FindService<IDisposable>()?.Dispose();
				activeProcessorRight = null;
			}
		}

		public Task ResetActiveMedicalDevicesAsync()
		{
			return asyncQueue.EnqueueTask(ResetActiveMedicalDevices);
		}

		public Task<IEnumerable<GetProcessorsLoggingDataResponse>>
			GetProcessorsLoggingData(IEnumerable<string> processorDeviceDescriptors,
				CancellationToken cancellationToken = new CancellationToken())
		{
			// Throws synchronously when called, so the caller gets an exception rather than a
			// faulted task.
			throw new NotSupportedException(
				"Getting the processor logging data is not supported through this DemoFinetunerMedicalDeviceManager demo service.");
		}

		private void SetupConfigurationWithDemoBluetoothProcessors(
			MedicalDeviceDescriptor leftProcessorDescriptor,
			MedicalDeviceDescriptor rightProcessorDescriptor)
		{
			// A null descriptor skips its side entirely, with no processor created and no event
			// raised.
			var leftDescriptor = leftProcessorDescriptor == null
				? null
				: new BluetoothProcessorDescriptor(leftProcessorDescriptor);

			var rightDescriptor = rightProcessorDescriptor == null
				? null
				: new BluetoothProcessorDescriptor(rightProcessorDescriptor);

			if(leftDescriptor != null)
			{
				// The state passed in the event comes from CreateDemoBluetoothProcessor, which
				// always reports DeviceActivated.
				var deviceState = CreateDemoBluetoothProcessor(leftDescriptor, out var leftProcessor);
				activeProcessorLeft = leftProcessor;
				DeviceEvent?.Invoke(this,
					new FinetunerDeviceManagerEvent(activeProcessorLeft,
						Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Left,
						deviceState));
			}

			if(rightDescriptor != null)
			{
				var deviceState = CreateDemoBluetoothProcessor(rightDescriptor, out var rightProcessor);
				activeProcessorRight = rightProcessor;
				DeviceEvent?.Invoke(this,
					new FinetunerDeviceManagerEvent(activeProcessorRight,
						Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Right,
						deviceState));
			}
		}

		private DeviceState CreateDemoBluetoothProcessor(BluetoothProcessorDescriptor descriptor,
			out Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Processor processor, bool attachRemoteController = true)
		{
			// The descriptor's type and id select the processor, and the same id picks its demo
			// remote control.
			processor = processorFactory.Create(descriptor.Type, descriptor.Id);
			processor.RemoteControl = remoteControlInstanceFactory.Create(descriptor.Id);
			return DeviceState.DeviceActivated;
		}

		private bool disposed;

		protected virtual void Dispose(bool disposing)
		{
			if(disposed) return;

			disposed = true;

			if(!disposing) return;

			// Disposal releases the active processors through the same reset path, including its
			// deactivation events.
			ResetActiveMedicalDevices();
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
