namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
    /// <summary>
    /// MedicalDeviceFailedToReadError describes the different kinds of read failures that can occur during communication with a medical device.
    /// </summary>
    public enum MedicalDeviceFailedToReadError
    {
        /// <summary>
        /// Operation was canceled.
        /// </summary>
        OperationCanceled = 0,

        /// <summary>
        /// Ambiguous failure during reading - this error is caused by bugs on the client or implant
        /// </summary>
        AmbiguousFailureDuringReading,

        /// <summary>
        /// Communication key could not be retrieved from the service.
        /// </summary>
        FailedToFetchDeviceCommunicationKey,

        /// <summary>
        /// The device is currently disabled and cannot be used.
        /// </summary>
        DeviceDisabled,

        /// <summary>
        /// The device did not contain any configuration data.
        /// </summary>
        DeviceConfigurationEmpty,

        /// <summary>
        /// The device configuration was corrupted or invalid.
        /// </summary>
        DeviceConfigurationError,
        NoData,
        ProcessorNoAnswerToKeyRequest,
        ExternalControlModuleNotUsedForUserControls
    }
}
