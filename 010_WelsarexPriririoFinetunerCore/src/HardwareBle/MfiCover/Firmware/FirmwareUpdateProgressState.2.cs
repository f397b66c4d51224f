/*
 * Coarse phases reported during a firmware update, from Start to Finished.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
	public enum FirmwareUpdateProgressState
	{
		Start,
		Discover,
		ConnectAndInitialize,
		UpdateFotaImage,
		UpdateAppImage,
		Finished
	}
}
