/*
 * Moves raw packets between the caller and the relay over a stream connection wrapped as
 * datagrams. Outgoing data is written under a lock, so concurrent senders cannot interleave
 * frames. Incoming bytes flow from the DataReceived event into the response parser. The parser's
 * PacketAssembled event queues each complete response packet in a blocking collection, which
 * Receive drains oldest first. Every public member checks the disposed flag first.
 */
using System;
using System.Threading;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Connection;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Parsers;
using System.Collections.Concurrent;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public class WirelessRelayRawCommunicator : IWirelessRelayRawCommunicator
    {
        private readonly IDatagramConnection _datagramConnection;
        private bool _disposed;
        private readonly IPacketParser _packetParser = new WirelessRelayResponsePacketParser();
        private readonly object _sendingLock = new object();
        /// <summary>
        /// Buffers assembled responses between the parser event and Receive. Packets that nobody
        /// takes stay queued, so a later Receive returns the oldest waiting packet, not necessarily
        /// the reply to the last Send.
        /// </summary>
        private readonly BlockingCollection<WirelessRelayResponsePacket> _receivedPackets = new BlockingCollection<WirelessRelayResponsePacket>();

        public WirelessRelayRawCommunicator(IStreamConnection streamConnection)
        {
            if (streamConnection == null)
            {
                throw new ArgumentNullException("streaming connection can't be null");
            }
            // The parser handler is attached before DataReceived is hooked, so packets assembled
            // from the first bytes already have a subscriber.
            _packetParser.PacketAssembled += HandlePacketAssembled;
            _datagramConnection = new DatagramConnection(streamConnection);
            _datagramConnection.DataReceived += OnDataReceived;
        }

        public void Send(WirelessRelayCommandPacket packet)
        {
            CheckIfDisposed();
            lock (_sendingLock)
            {
                _datagramConnection.Send(packet.AsByteArray);
            }
        }

        public void Send(byte[] data)
        {
            CheckIfDisposed();
            lock (_sendingLock)
            {
                _datagramConnection.Send(data);
            }
        }

        public WirelessRelayResponsePacket Receive(int timeout = 3000, CancellationToken cancellationToken = default(CancellationToken))
        {
            CheckIfDisposed();

            WirelessRelayResponsePacket packet;

            // TryTake waits up to timeout milliseconds. If nothing arrives, packet stays null and
            // null is returned. A cancelled token throws OperationCanceledException instead.
            _receivedPackets.TryTake(out packet, timeout, cancellationToken);

            return packet;
        }

        void OnDataReceived(object sender, ReceivedByteDataEventArgs e)
        {
            _packetParser.PushBytes(e.ReceivedData);
        }

        void HandlePacketAssembled(object sender, PacketAssembledEventArgs packetAssembledEventArgs)
        {
            var packet = packetAssembledEventArgs.Packet as WirelessRelayResponsePacket;
            // Anything the parser assembles that is not a response packet is dropped.
            if (packet == null)
            {
                return;
            }
            _receivedPackets.Add(packet);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // The flag is set before cleanup, so a second Dispose or the finalizer returns at
            // once. A call from the finalizer changes only the flag, because the managed objects
            // may already be finalized.
            _disposed = true;
            if (!disposing)
            {
                return;
            }
            // Each cleanup step has its own try, so a failure while unsubscribing still lets the
            // connection be disposed. Errors are logged, not rethrown.
            try
            {
                _packetParser.PacketAssembled -= HandlePacketAssembled;
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, ex.Message + ex.StackTrace);
            }
            try
            {
                _datagramConnection?.Dispose();
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, ex.Message + ex.StackTrace);
            }
        }

        private void CheckIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        ~WirelessRelayRawCommunicator()
        {
            try
            {
                Dispose(false);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, "Finalizer for " + GetType().FullName + " failed with: " + ex.Message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
