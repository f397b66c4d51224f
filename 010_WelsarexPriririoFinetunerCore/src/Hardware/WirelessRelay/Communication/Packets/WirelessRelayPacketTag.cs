/*
 * Tag byte that separates command, acknowledgement and response packets on the relay link.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
	public enum WirelessRelayPacketTag : byte
	{
		Command = 0xAB,
		Acknowledgement = 0x57,
		Response = 0x2D
	}
}
