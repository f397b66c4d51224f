/*
 * Byte values naming the kind of device in the authentication payloads sent to the relay.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
	public enum AuthDeviceType : byte
	{
		MobileApp = 0x00,
		Finetuner = 0x01,
		Probono = 0x02,
		Dfu = 0x03,
		Patient = 0x04,
		UserApp = 0x05
	}
}
