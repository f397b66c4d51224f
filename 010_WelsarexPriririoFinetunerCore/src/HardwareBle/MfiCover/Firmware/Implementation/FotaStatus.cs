namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    /// <summary>
    /// Codes up to 0xFF are status bytes from the device or general errors. Timeout starts at 1000
    /// so that the internal codes (1000 to 1003) can never collide with a byte value.
    /// </summary>
    public enum FotaStatus
    {
        Success = 0x00,                 // Image Activated.
        IncompatibleDeviceId = 0x01,    // Nuon ID doesn't match
        IncompatibleBuildId = 0x02,     // Build ID doesn't match
        WrongImageSize = 0x03,          // Wrong image size
        FlashStorageError = 0x04,       // Flash write error.
        InvalidSignature = 0x05,        // Image signature does not match.
        InvalidStartAddress = 0x06,
        DeviceIdMismatch = 0xFE,        // Device ID does not match to implant ID

        // NOTE: The following status codes have nothing to do with device memory status.
        //       They are only used internally to inform about a problem.
        GeneralError = 0xFF,
        Timeout = 1000,
        BluetoothDisabled,
        ConnectionLost,
        Cancelled,
        ErrorBleDisconnected = ConnectionLost,
        ErrorFotaDeviceIdMismatch = DeviceIdMismatch,
        ErrorFotaInternal = GeneralError,
        ErrorTransferTimeout = Timeout,
        ImageError = InvalidSignature,
        NotAuthorized = 0x07,
        StatusCodeNotificationPending = 0x08
    }
}
