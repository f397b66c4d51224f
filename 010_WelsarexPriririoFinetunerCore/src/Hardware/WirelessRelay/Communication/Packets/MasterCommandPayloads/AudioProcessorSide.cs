/*
 * Gives the audio processor side a command targets: right is 0, left is 1.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
	public enum AudioProcessorSide : int
	{
		Right = 0x00,
		Left = 0x01
	}
}
