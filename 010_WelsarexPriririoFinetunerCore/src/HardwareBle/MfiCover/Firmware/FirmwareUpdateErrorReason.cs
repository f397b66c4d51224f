/*
 * Categories of firmware update failure, including a device that is not yet updateable.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
	public enum FirmwareUpdateErrorReason
	{
		General,
		Timeout,
		Unknown,
		DeviceWillBeUpdateableInSeveralMinutes
	}
}
