/*
 * Transmitter control codes built from bits: bit 3 is set in every code except NoOperation, bit 1
 * adds start and bit 0 adds stop, so StartStop is 8 + 2 + 1 = 11.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
	public enum I2cTransmitterCode : int
	{
		NoOperation = 0,
		NoStartNoStop = (1 << 3),
		NoStartStop = (1 << 3) + (1 << 0),
		StartNoStop = (1 << 3) + (1 << 1),
		StartStop = (1 << 3) + (1 << 1) + (1 << 0),
		StartStopCommands = StartStop,
		StartCommandOnly = StartNoStop,
		StartStopContinueWithoutStopCommands = NoStartNoStop,
		StartStopContinueCommands = NoStartStop,
		Address7BitInclWrite = StartStop,
		Address10BitInclWriteAndRead = StartNoStop
	}
}
