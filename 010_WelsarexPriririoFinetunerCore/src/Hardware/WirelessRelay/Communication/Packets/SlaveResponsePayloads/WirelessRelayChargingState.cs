/*
 * Byte values for the relay's charging state: not charging, charging or full.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
	public enum WirelessRelayChargingState : byte
	{
		NotCharging = 0,
		Charging = 1,
		BatteryFull = 2
	}
}
