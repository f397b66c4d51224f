namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads
{
	/// <summary>
	/// Only the mobile app value 0x00 is defined.
	/// </summary>
	public enum AuthDeviceType : byte
	{
		MobileApp = 0x00
	}
}
