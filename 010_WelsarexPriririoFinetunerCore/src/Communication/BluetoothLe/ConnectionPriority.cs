namespace Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe
{
    /// <summary>
    /// Needed to offer the same values on android / ioS and Windows, does not necessarily mean thay these values are identical on the platforms
    /// </summary>
    public enum ConnectionPriority
    {
        Balanced,
        High,
        LowPower,
        HIGH = High,
        Normal = Balanced,
        Medium = Balanced,
        NonGrouped
    }
}
