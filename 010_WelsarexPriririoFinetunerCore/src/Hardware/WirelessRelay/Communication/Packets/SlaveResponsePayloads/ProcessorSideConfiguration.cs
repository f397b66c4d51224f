/*
 * Side and unilateral or bilateral setup in relay responses; NotSet (-1) lies outside the 0 to 3
 * range of the others.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
	public enum ProcessorSideConfiguration : int
	{
		NotSet = -1,
		RightUnilateral = 0x00,
		RightBilateral = 0x01,
		LeftBilateral = 0x02,
		LeftUnilateral = 0x03
	}
}
