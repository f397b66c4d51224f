/*
 * Fine-grained FOTA update steps. Initialize is 0 and the later members count up implicitly, so
 * inserting a member shifts every value after it, which matters wherever the values are stored as
 * integers.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    public enum FotaUpdateStep
    {
        Initialize = 0,
        Search,
        InitialConnect,
        Establish,
        Authenticate,
        UpdateFotaImage,
        UpdateAppImage,
        RebootToBootloader,
        Finished,
        Init,
        Reset,
        FirmwareInfo,
        FotaIsEqual,
        NoUpdatesNeeded,
        FindBootloader,
        BootloaderSearch,
        UpdateConnectionParameter,
        Preparing,
        WriteFirmware,
        Flashing,
        ReadBack,
        Rebooting
    }
}
