namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
	// Radio Frequency Transceiver A or B States
	public enum WirelessRelayRfTransceiverState : byte
	{
		/// <summary>
		/// NotSet (0xFF) marks a value not yet read. The device values rise from 0x00 (not paired)
		/// to 0x03 (streaming).
		/// </summary>
		NotSet            = 0xFF,
		NotPaired         = 0x00,
		NotSynchronized   = 0x01,
		Synchronized      = 0x02,
		AudioStreaming    = 0x03
	}
}
