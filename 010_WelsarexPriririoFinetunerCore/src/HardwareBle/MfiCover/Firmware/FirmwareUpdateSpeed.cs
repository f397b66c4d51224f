namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
    // Coarse firmware update speed selection that changes the BLE connection settings
    public enum FirmwareUpdateSpeed
    {
        Fast,
        Slow
    }
}
