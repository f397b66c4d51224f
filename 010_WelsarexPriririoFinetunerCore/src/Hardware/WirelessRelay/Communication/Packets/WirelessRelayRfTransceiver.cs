/*
 * Selects RF transceiver A, B or both; NotSet is 0xFF, not zero.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
	public enum WirelessRelayRfTransceiver : byte
	{
		NotSet = 0xFF,
		Both   = 0x00,
		A      = 0x01,
		B      = 0x02
	}
}
