/*
 * Stages reported through FirmwareUpdateProgressEventArgs during an update, plus Unknown.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
   public enum FirmwareUpdateProgressState
   {
      Discovering, Initializing, Connecting, Preparing, Flashing, Rebooting, Unknown
   }
}
