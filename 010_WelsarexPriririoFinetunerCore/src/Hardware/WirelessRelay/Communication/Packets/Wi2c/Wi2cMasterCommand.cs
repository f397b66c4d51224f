namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    /// <summary>
    /// Command for execution
    /// </summary>
    public class Wi2cMasterCommand
    {
        /// <summary>
        /// Command packet
        /// </summary>
        public BaseWi2CPacket CommandPacket { get; set; }

        /// <summary>
        /// Optional corresponding acknowledgment imply if expected
        /// </summary>
        public Wi2cMasterAcknowledgementPacket AcknowledgementPacket { get; set; }
    }
}
