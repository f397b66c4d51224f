/*
 * Runs a firmware update on exactly one nearby device. It first discovers candidates using the
 * ConnectionTimeout and MinimumRssi constants, and stops unless exactly one is found. It then
 * builds a FotaUpdate for a peripheral created from that discovery's Uuid and runs it on a
 * thread-pool thread. Its Progress events are turned into FirmwareUpdateProgressEventArgs
 * percentages and relayed through ProgressEvent. Any exception from the worker is wrapped in
 * FirmwareUpdateException, stored, and rethrown after the worker task completes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
	public class FirmwareUpdate : IFirmwareUpdate
	{
		private const int ConnectionTimeout = 2_000;
		private const int MinimumRssi = -65;

		private readonly IBluetoothLe bluetoothLe;
		/// <summary>
		/// The empty delegate lets progressHandler be invoked directly without a null check, even
		/// when no subscriber is attached.
		/// </summary>
		private EventHandler<FirmwareUpdateProgressEventArgs> progressHandler = delegate { };
		public event EventHandler<FirmwareUpdateProgressEventArgs> ProgressEvent
		{
			add { progressHandler += value; }
			remove { progressHandler -= value; }
		}

		public FirmwareUpdate(IBluetoothLe bluetoothLe)
		{
			this.bluetoothLe = bluetoothLe ?? throw new ArgumentNullException("bluetoothLe");
		}

		public async Task PerformUpdate(byte[] firmwareImage, FirmwareUpdateSpeed firmwareUpdateSpeed = FirmwareUpdateSpeed.Fast, CancellationToken cancellationToken = default)
		{
			var discoverer = new MfiCoverDfuDiscoverer(bluetoothLe);
			progressHandler(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgressState.Discovering, 0));
			progressHandler(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgressState.Initializing, 29));
			var discoveries = await discoverer.DiscoverAsync(ConnectionTimeout, MinimumRssi, cancellationToken);
			// No devices and several devices raise different exceptions, so the update proceeds
			// only on a single match.
			if (discoveries.Count == 0) throw new NoDevicesFoundException("No device with firmware updatability found");

			if (discoveries.Count != 1) throw new MoreThanOneDeviceFoundException("More than one device with updatability found");

			progressHandler(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgressState.Connecting, 28));

			// The worker stores its wrapped exception here instead of faulting the task, so the
			// caller receives FirmwareUpdateException with a reason.
			Exception updateException = null;
			await Task.Run(() =>
			   {
				   try
				   {
					   var fotaUpdate = new FotaUpdate(bluetoothLe.Central.CreatePeripheralByUuid(discoveries.First().Uuid), firmwareImage, firmwareUpdateSpeed);
					   fotaUpdate.Progress += (_, args) =>
						  {
							  // A Total of zero yields 0.0 rather than dividing by zero.
							  var percentage = args.Total != 0
								 ? (double)args.Current / args.Total
								 : 0.0;

							  switch (args.Step)
							  {
								  case FotaUpdateStep.Preparing:
									  // Events with Current 0 are skipped, so these steps report
									  // only once work has started.
									  if (args.Current == 0) break;

									  // For example, Current 50 of Total 100 gives 28 + (int)(12 *
									  // 0.5) = 34.
									  progressHandler(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgressState.Preparing, 28 + (int)(12 * percentage)));
									  break;
								  case FotaUpdateStep.Flashing:
									  if (args.Current == 0) break;

									  // For example, 3 of 4 gives 88 + (int)(0.75 * 14) = 88 + 10
									  // = 98.
									  progressHandler(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgressState.Flashing, 88 + (int)(percentage * 14)));
									  break;
								  case FotaUpdateStep.Rebooting:
									  progressHandler(this, new FirmwareUpdateProgressEventArgs(FirmwareUpdateProgressState.Rebooting, 32));
									  break;
							  }
						  };
					   fotaUpdate.Run(cancellationToken);
				   }
				   catch (Exception exception)
				   {
					   // Only the inner exception is inspected, so a FotaException thrown directly
					   // is reported with reason Unknown.
					   if (exception.InnerException is FotaException fotaException &&
						  fotaException.Status == FotaStatus.NotAuthorized)
					   {
						   updateException = new FirmwareUpdateException(FirmwareUpdateErrorReason.DeviceWillBeUpdateableInSeveralMinutes, "Failed to update firmware", fotaException);
					   }
					   else
					   {
						   updateException = new FirmwareUpdateException(FirmwareUpdateErrorReason.Unknown, "Failed to update firmware", exception);
					   }
				   }
			   }
			);


			if (updateException != null)
			{
				throw updateException;
			}
		}
	}
}
