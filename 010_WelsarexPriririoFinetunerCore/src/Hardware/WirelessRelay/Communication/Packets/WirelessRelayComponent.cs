/*
 * Byte codes for the relay's main controller and its two RF transceivers.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
	public enum WirelessRelayComponent : byte
	{
		MainController  = 0x00,
		RfTransceiverA  = 0x01,
		RfTransceiverB  = 0x02
	}
}
