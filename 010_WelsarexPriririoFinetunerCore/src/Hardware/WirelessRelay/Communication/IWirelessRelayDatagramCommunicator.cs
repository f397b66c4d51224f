/*
 * Sends command packets to the wireless relay and delivers incoming packets through an event
 * rather than a blocking receive.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
	using System;

	public interface IWirelessRelayDatagramCommunicator
	{
		void Send(WirelessRelayCommandPacket packet);

		event EventHandler<WirelessRelayPacketReceived> PacketReceived;
	}
}
