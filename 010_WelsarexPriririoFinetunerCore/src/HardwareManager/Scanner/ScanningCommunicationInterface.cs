namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
    /// <summary>
    /// Available communication interface to scan for processors.
    /// </summary>
    public enum ScanningCommunicationInterface
    {
        /// <summary>
        /// All is 0 and is the default scanner interface.
        /// </summary>
        All = 0,
        WirelessRelay = 1,
        BluetoothLe = 2,
        ProcessorBle = BluetoothLe,
        ProcessorWiredOrRelay = WirelessRelay
    }
}
