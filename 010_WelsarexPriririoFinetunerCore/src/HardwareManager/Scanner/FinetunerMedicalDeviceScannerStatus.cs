namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
    /// <summary>
    /// DetectionStatus presents the different stages and states of the <see cref="IFinetunerMedicalDeviceScanner"/>
    /// </summary>
    public enum FinetunerMedicalDeviceScannerStatus
    {
        /// <summary>
        /// Scanner has initiated the scanning process
        /// </summary>
        Started = 0,

        /// <summary>
        /// The Bluetooth adapter is ready for usage
        /// </summary>
        BluetoothAdapterIsEnabled = 1,

        /// <summary>
        /// Found paired medical devices that match the known devices
        /// </summary>
        BluetoothPairedMedicalDevices = 2,

        /// <summary>
        /// Connection attempt to device is being established
        /// </summary>
        MedicalDeviceConnecting = 3,

        /// <summary>
        /// Connection attempt to device failed
        /// </summary>
        MedicalDeviceFailedToConnect = 4,

        /// <summary>
        /// Connected successfully to a medical device
        /// </summary>
        MedicalDeviceConnected = 5,

        /// <summary>
        /// Device configuration is being retrieved
        /// </summary>
        MedicalDeviceReading = 6,

        /// <summary>
        /// Device configuration was read successfully
        /// </summary>
        MedicalDeviceReadSuccesful = 7,

        /// <summary>
        /// Reading the device configuration failed
        /// </summary>
        MedicalDeviceFailedToRead = 8,

        /// <summary>
        /// The medical device has been disconnected.
        /// </summary>
        MedicalDeviceDisconnected = 9,

        /// <summary>
        /// Scanner has stopped the process
        /// </summary>
        Stopped = 10,
        StartScan = 11,
        BluetoothStatus = 12,
        NumberOfDevicesFoundAtBegin = 13,
        DeviceFound = 14,
        DeviceConnected = 15,
        UpdatingDevice = 16,
        FoundAndInitializedDevice = 17,
        DeviceInitialized = 18,
        ReadError = 19,
        Error = 20,
        FinishScan = 21,

        // The app's names for what the scanner reports: scan start and end, the Bluetooth check,
        // the device count, and per device found, error, reading, read success and read error.
        ScanStarted = StartScan,
        BluetoothStatusChecked = BluetoothStatus,
        BluetoothAdapterChecked = BluetoothStatus,
        ScanningFinished = NumberOfDevicesFoundAtBegin,
        PeripheralListLoaded = NumberOfDevicesFoundAtBegin,
        Connecting = DeviceFound,
        FailedToConnect = Error,
        ConnectionFailed = Error,
        Reading = UpdatingDevice,
        Success = FoundAndInitializedDevice,
        ReadSuccessful = FoundAndInitializedDevice,
        FailedToRead = ReadError,
        DataReadFailed = ReadError,
        Finished = DeviceInitialized,
        Disconnecting = MedicalDeviceDisconnected,
        Canceled = Stopped,
        Cancelled = Stopped,
        ScanningAllFinished = FinishScan,
        ScanStopped = FinishScan,
        ServiceDiscoveryFailed = 22
    }
}
