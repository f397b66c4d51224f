namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    /// <summary>
    /// Sizes and ids of the FDT (Wi2c over BLE) service; see DradedorGattConstants for its handles.
    /// </summary>
    internal static class FdtCommon
    {
        /// <summary>Largest notification on the response characteristic: a 27-byte acknowledgement.</summary>
        public const int ResponsePacketSize = 27;
        public const int AckPacketSize = 27;
        /// <summary>Written to the session characteristic to open a Wi2c session.</summary>
        public const byte SessionInitCommandId = 0x01;
    }

    /// <summary>
    /// Status byte of a 4-byte ACK/NAK notification.
    /// </summary>
    internal static class ProcessorConstants
    {
        public const byte AckSuccessResponse = 0x00;
        public const byte NakEcho = 0x01;
        public const byte NakFailed = 0x02;
        public const byte NakInvalidProtocol = 0x03;
    }

    internal static class Constants
    {
        public const string LogTag = "HardwareBle";
        /// <summary>Milliseconds for one BLE read or write.</summary>
        public const int Timeout = 2000;
        /// <summary>Data bytes in a Wi2c packet beyond its 11 header bytes (the packet is sent without its first 4 bytes).</summary>
        public const int MaxByteSize = 6;
    }
}
