namespace Welsarex.Priririo.Finetuner.Core.HardwareManager
{
    /// <summary>
    /// The <see cref="FinetunerMedicalDeviceManagerRequestError"/> represents an error collection for those errors that might arise while reacting on requests of an <see cref="IFinetunerMedicalDeviceManager"/> implementation.
    /// </summary>
    public enum FinetunerMedicalDeviceManagerRequestError
    {
        /// <summary>
        /// Explicit values keep these codes stable for anyone who stores or transfers them.
        /// </summary>
        BluetoothAdapterOff = 0,
        WirelessRelayNotAvailable = 1,
        ProcessorIdMismatch = 2,
        ProcessorNotPaired = 3,
        ProcessorBleBondingInformationMissing = 4,
        ProcessorBleNotConnectable = 5,
        ConnectionLost = 6,
        InternalError = 7,
        InvalidRequest = 8,
        NotFound = 9,
        RequestNotSupported = 10
    }
}
