/*
 * Runs a firmware update from an in-memory image as a task, reports phases through ProgressEvent
 * and uses Fast as the default speed.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IFirmwareUpdate
	{
		event EventHandler<FirmwareUpdateProgressEventArgs> ProgressEvent;

		Task PerformUpdate(byte[] firmwareImage, FirmwareUpdateSpeed firmwareUpdateSpeed = FirmwareUpdateSpeed.Fast, CancellationToken cancellationToken = default(CancellationToken));
	}
}
