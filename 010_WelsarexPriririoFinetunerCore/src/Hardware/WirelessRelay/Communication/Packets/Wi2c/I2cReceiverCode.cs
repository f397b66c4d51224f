/*
 * Receiver control codes, each the matching transmitter code plus 4 (bit 2 set), so StartStop
 * becomes 11 + 4 = 15 and NoStartNoStop 8 + 4 = 12.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
	public enum I2cReceiverCode : int
	{
		NoStartNoStop = I2cTransmitterCode.NoStartNoStop + (1 << 2),
		NoStartStop = I2cTransmitterCode.NoStartStop + (1 << 2),
		StartNoStop = I2cTransmitterCode.StartNoStop + (1 << 2),
		StartStop = I2cTransmitterCode.StartStop + (1 << 2),
		StartReceiving = StartStop,
		StartReceivingButContinue = StartNoStop,
		StopReceivingButContinue = NoStartNoStop,
		StopReceiving = NoStartStop
	}
}
