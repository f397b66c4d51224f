/*
 * Sends command packets over a wireless relay connection and pairs each one with its response as
 * an awaitable task. SendPacket stamps a packet id and queues the packet. A background loop writes
 * it to the connection and records it by id. Incoming bytes go to a parser, whose assembled
 * responses are looked up by id and handed to a second loop that completes the waiting task. Both
 * loops and every pending call stop on one shared cancellation token, which Dispose cancels.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Connection;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Parsers;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    /// <summary>
    /// Stream connections are wrapped so that both the parser and the sender work with discrete
    /// datagrams.
    /// </summary>
    public class WirelessRelayCommunicatorAsync : IWirelessRelayCommunicatorAsync, IDisposable
    {
        private readonly IDatagramConnection _connection;
        private readonly Task _packetHandler;
        /// <summary>
        /// Receives raw bytes from the connection and raises PacketAssembled once a full packet has
        /// been built.
        /// </summary>
        private readonly IPacketParser _parser = new WirelessRelayResponsePacketParser();
        private readonly object _packetIdLock = new object();
        /// <summary>
        /// A byte, so the id wraps from 255 back to 0 and at most 256 ids are distinct.
        /// </summary>
        private byte _packetId;

        private readonly CancellationTokenSource _senderTaskCancelationTokenSource = new CancellationTokenSource();
        private readonly ManualResetEventSlim _senderTaskStartedSignaler = new ManualResetEventSlim();
        private readonly Task _sendRecieveTask;
        private readonly ManualResetEventSlim _senReceiveTaskStartedSignaler = new ManualResetEventSlim();
        /// <summary>
        /// Keyed by packet id. A later packet that reuses an id replaces the earlier record.
        /// </summary>
        private readonly ConcurrentDictionary<int, QueuedWirelessRelayCommandPacket> _sentMessageRepository = new ConcurrentDictionary<int, QueuedWirelessRelayCommandPacket>();
        private readonly BlockingCollection<QueuedWirelessRelayCommandPacket> _sendQueue = new BlockingCollection<QueuedWirelessRelayCommandPacket>();
        private readonly BlockingCollection<QueuedWirelessRelayResponsePacket> _recieveQueue = new BlockingCollection<QueuedWirelessRelayResponsePacket>();
        private bool _disposed;



        /// <summary>
        /// Ties a queued command to the task its SendPacket caller is awaiting.
        /// </summary>
        private class QueuedWirelessRelayCommandPacket
        {
            public WirelessRelayCommandPacket Packet { get; set; }
            public TaskCompletionSource<WirelessRelayResponsePacket> TaskCompletionSource { get; set; }
        }

        /// <summary>
        /// Ties a parsed response to the task of the command it answers, so ReceiverTask can
        /// complete it.
        /// </summary>
        private class QueuedWirelessRelayResponsePacket
        {
            public WirelessRelayResponsePacket Packet { get; set; }
            public TaskCompletionSource<WirelessRelayResponsePacket> TaskCompletionSource { get; set; }
        }



        /// <inheritdoc />
        public event EventHandler<WirelessRelayPacketReceived> PacketReceived;

        public WirelessRelayCommunicatorAsync(IConnection connection)
        {
            switch (connection)
            {
                case null:
                    throw new ArgumentNullException(nameof(connection));
                // IStreamConnection is tested before IDatagramConnection, so an object that
                // implements both is wrapped.
                case IStreamConnection streamConnection:
                    {
                        _connection = new DatagramConnection(streamConnection);
                        break;
                    }
                case IDatagramConnection datagramConnection:
                    {
                        _connection = datagramConnection;
                        break;
                    }
                default:
                    throw new ArgumentException($"Error in {nameof(WirelessRelayCommunicatorAsync)}. Value of type '{connection.GetType().Name}' is invalid");
            }

            // _packetHandler runs the send loop and _sendRecieveTask runs the receive loop,
            // despite their names.
            _packetHandler = new Task(SendReceiveTask);
            _packetHandler.Start();

            _sendRecieveTask = new Task(ReceiverTask);
            _sendRecieveTask.Start();
            // Blocks until both loops have signalled that they are running. Only then are the
            // signalers disposed and the data events hooked up.
            _senderTaskStartedSignaler.Wait();
            _senderTaskStartedSignaler.Dispose();
            _senReceiveTaskStartedSignaler.Wait();
            _senReceiveTaskStartedSignaler.Dispose();

            _parser.PacketAssembled += ParserOnPacketAssembled;
            _connection.DataReceived += ConnectionOnDataReceived;
        }

        private void ConnectionOnDataReceived(object sender, ReceivedByteDataEventArgs e)
        {
            _parser.PushBytes(e.ReceivedData);
        }

        /// <summary>
        /// Resolves with the response whose id matches the command. It throws TimeoutException when
        /// responseTimeout milliseconds pass, or when the communicator is disposed, and is
        /// cancelled when cancellationToken fires.
        /// </summary>
        public async Task<WirelessRelayResponsePacket> SendPacket(WirelessRelayCommandPacket commandPacket, int responseTimeout, CancellationToken cancellationToken = default)
        {
            EnsureNotDisposed();

            if (commandPacket == null)
            {
                throw new ArgumentNullException(nameof(commandPacket));
            }

            // Serialize packet id's. This is important when multitasking
            lock (_packetIdLock)
            {
                // The lock keeps two concurrent callers from reading the same value before the
                // increment.
                commandPacket.PacketId = _packetId++;
            }

            var queuedRecord = new QueuedWirelessRelayCommandPacket
            {
                Packet = commandPacket,
                TaskCompletionSource = new TaskCompletionSource<WirelessRelayResponsePacket>()
            };

            // Create a CancallationTokenSource to abort the operation when the given time has passed (int responseTimeout) or when manually aborted
            using (var timerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _senderTaskCancelationTokenSource.Token))
            {
                // For example, with 500 the linked token fires after 500 ms unless a response
                // completes the task first and the registration is disposed.
                timerCts.CancelAfter(responseTimeout);

                // Register function that is executed when timouted or aborted
                // to cancal the current operation
                using (timerCts.Token.Register(() =>
                {
                    // Only the caller's own token gives a cancelled task. A timeout or the
                    // disposal token both give TimeoutException.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // The Try variants let whichever outcome comes first win. A later response
                        // or cancellation is then ignored.
                        queuedRecord.TaskCompletionSource.TrySetCanceled();
                    }
                    else
                    {
                        queuedRecord.TaskCompletionSource.TrySetException(new TimeoutException());
                    }
                }))
                {
                    // If the token is already cancelled, the callback has already run and the task
                    // is already finished.
                    _sendQueue.Add(queuedRecord, timerCts.Token);

                    return await queuedRecord.TaskCompletionSource
                        .Task
                        .ConfigureAwait(false);
                }
            }
        }

        private void SendReceiveTask()
        {
            try
            {
                _senderTaskStartedSignaler.Set();

                // The loop ends by OperationCanceledException when Dispose cancels the shared
                // token, and the outer catch absorbs it.
                foreach (var packet in _sendQueue.GetConsumingEnumerable(_senderTaskCancelationTokenSource.Token))
                {
                    try
                    {
                        var bytes = packet.Packet.AsByteArray;
                        // The record is stored before sending, so a reply that arrives at once can
                        // still be found by ParserOnPacketAssembled.
                        _sentMessageRepository[packet.Packet.PacketId] = packet;

                        _connection.Send(bytes);
                    }
                    catch (Exception e)
                    {
                        // A failed send is logged and the caller's task is failed with the send
                        // exception.
                        PortableLogger.Instance.Debug(GetType().Name, e.Message + " - " + e.StackTrace);
                        // The record stays in the repository, so a later reply with this id would
                        // still reach the already finished task and be ignored.
                        packet.TaskCompletionSource?.TrySetException(e);
                    }
                }

            }
            catch (Exception)
            {
                // Ignore
            }
        }

        private void ReceiverTask()
        {
            try
            {
                _senReceiveTaskStartedSignaler.Set();

                // Results are set from this loop, not inside the parser's event, so completing a
                // task does not block byte parsing.
                foreach (var item in _recieveQueue.GetConsumingEnumerable(_senderTaskCancelationTokenSource.Token))
                {
                    item.TaskCompletionSource?.TrySetResult(item.Packet);
                }
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        /// <summary>
        /// Runs for every packet the parser assembles, on whichever thread delivered the bytes.
        /// </summary>
        private void ParserOnPacketAssembled(object sender, PacketAssembledEventArgs e)
        {
            // Check if the packet is a WirelessRelayResponsePacket and send it to all subscribers if this is the case
            if (!(e.Packet is WirelessRelayResponsePacket wirelessRelayResponsePacket))
                return;
            // Subscribers see every response, including ones with no matching sent packet.
            PacketReceived?.Invoke(this, new WirelessRelayPacketReceived(wirelessRelayResponsePacket));

            // A response whose id was never sent is dropped after the event.
            if (!_sentMessageRepository.TryGetValue(wirelessRelayResponsePacket.PacketId, out var sentMessageRecord))
            {
                return;
            }

            _recieveQueue.Add(new QueuedWirelessRelayResponsePacket
            {
                Packet = wirelessRelayResponsePacket,
                TaskCompletionSource = sentMessageRecord.TaskCompletionSource
            });
        }

        /// <summary>
        /// Only a call with disposing true releases resources. The finalizer path just marks the
        /// instance disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;

            if (!disposing) return;

            try
            {
                _parser.PacketAssembled -= ParserOnPacketAssembled;
            }
            catch (Exception)
            {
                // Ignore
            }

            try
            {
                // Cancelling ends both loops and, through the linked tokens, fails every pending
                // SendPacket with TimeoutException.
                _senderTaskCancelationTokenSource?.Cancel();
            }
            catch (Exception)
            {
                // Ignore
            }

            // Any response added after this point makes Add throw inside the parser callback.
            _recieveQueue.CompleteAdding();


            // Waits only for the send loop. The receive loop stops through the cancelled token.
            _packetHandler?.Wait();


            try
            {
                _senderTaskCancelationTokenSource?.Dispose();
            }
            catch (Exception)
            {
                // Ignore
            }


            try
            {
                // Disposed last, after the send loop has stopped writing to it.
                _connection?.Dispose();
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        /// <summary>
        /// Called at the start of SendPacket, so no new packet is queued after disposal has begun.
        /// </summary>
        private void EnsureNotDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        ~WirelessRelayCommunicatorAsync()
        {
            try
            {
                // Any exception is logged rather than thrown, because a throwing finalizer would
                // end the process.
                Dispose(false);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, $"An exception occured when disposing {GetType().FullName}: {e.Message}");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because managed cleanup has already run.
            GC.SuppressFinalize(this);
        }

    }
}
