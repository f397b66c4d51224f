/*
 * Exchanges data with the wireless relay synchronously: a caller sends a command packet or raw
 * bytes, then blocks in Receive for a response packet.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
	using System;
	using System.Threading;

	public interface IWirelessRelayRawCommunicator : IDisposable
	{
		void Send(WirelessRelayCommandPacket packet);

		void Send(byte[] data);

		/// <summary>
		/// Waits for one response until the timeout (3000 by default) or until cancellation.
		/// </summary>
		WirelessRelayResponsePacket Receive(int timeout = 3000, CancellationToken cancellationToken = default(CancellationToken));
	}
}
