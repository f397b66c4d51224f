namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// Error byte carried in a remote control response.
    /// </summary>
    public enum RemoteControlResponseError : byte
    {
        NoError = 0,
        PhaseAMaxRetires = 1  // Channel A: Maximum number of retries reached on Receive command
    }
}
