namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    /// <summary>
    /// Life cycle of a connection, from not opened through opening to established.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Not connected, Open() not called
        /// </summary>
        Disconnected,

        /// <summary>
        /// Open() called but connection not established yet
        /// </summary>
        Connecting,

        /// <summary>
        /// Connection established
        /// </summary>
        Connected,
        CONNECTED = Connected,
        CONNECTING = Connecting,
        DISCONNECTED = Disconnected,
        Online = Connected,
        Offline = Disconnected,
        NotConnected = Disconnected
    }
}
