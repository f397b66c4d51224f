/*
 * Sends command packets to a wireless relay over a datagram connection and matches the response
 * packets that come back to their requests by packet id. Callers queue transactions that a single
 * background task writes to the connection, while incoming bytes go through a parser whose
 * assembled responses are raised as events and handed to any waiting request. A fixed pool of
 * reset events limits how many synchronous requests can wait at once. All shared request state is
 * guarded by one lock object.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Connection;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Parsers;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public class WirelessRelayCommunicator : IWirelessRelayCommunicator, IDisposable
    {
        /// <summary>
        /// The pool holds this value times three, so nine synchronous requests can wait for
        /// responses at the same time.
        /// </summary>
        private const int WaitHandlesCount              = 3;

        private readonly IDatagramConnection             _connection;
        private readonly IPacketParser                   _packetParser;
        /// <summary>
        /// A byte, so in the default unchecked context ids wrap from 255 back to 0 and only 256 ids
        /// are in use at any moment.
        /// </summary>
        private          byte                            _packetId;
        private readonly object                          _syncObject;
        private readonly CancellationTokenSource         _dataSenderTaskCancellationToken;
        private readonly Task                            _dataSenderTask;
        private readonly BlockingCollection<IEnumerable<Transaction>> _dataSenderQueue;
        private readonly BlockingCollection<ManualResetEvent>          _packetWaitHandles;
        /// <summary>
        /// Maps packet id to the transaction awaiting a response; a null value marks an id whose
        /// waiter has already given up.
        /// </summary>
        private readonly ConcurrentDictionary<int, Transaction>        _sentCommands;

        public event EventHandler<WirelessRelayPacketReceived> PacketReceived;

        public WirelessRelayCommunicator(IConnection connection)
        {
            _packetParser  = new WirelessRelayResponsePacketParser();
            _syncObject    = new object();

            _dataSenderTaskCancellationToken = new CancellationTokenSource();
            _dataSenderQueue                 = new BlockingCollection<IEnumerable<Transaction>>();
            _packetWaitHandles               = new BlockingCollection<ManualResetEvent>();
            _sentCommands                    = new ConcurrentDictionary<int, Transaction>();

            switch (connection)
            {
                case null:
                    throw new ArgumentNullException(nameof(connection));
                // A stream connection is wrapped so the rest of the class deals only with datagram
                // sends and receives.
                case IStreamConnection _:
                    _connection = new DatagramConnection((IStreamConnection)connection);
                    break;
                case IDatagramConnection _:
                    _connection = (IDatagramConnection)connection;
                    break;
                default:
                    throw new ArgumentException($"The given {connection.GetType().Name} is not supported. Provide a {nameof(IDatagramConnection)} or {nameof(IStreamConnection)} implementation that connects you with the Wireless Relay");
            }

            for (int i = 0; i < WaitHandlesCount * 3; i++)
            {
                _packetWaitHandles.Add(new ManualResetEvent(false));
            }

            _dataSenderTask = new Task(WirelessRelayDataSender);
            _dataSenderTask.Start();

            // Handlers are attached last, after the sender task is running and all collections
            // exist.
            _packetParser.PacketAssembled += OnPacketAssembled;
            _connection.DataReceived += OnDataReceived;
        }

        public int Send(WirelessRelayCommandPacket commandPacket)
        {
            ThrowIfDisposed();

            if (commandPacket == null)
            {
                throw new ArgumentNullException(nameof(commandPacket));
            }

            lock (_syncObject)
            {
                // The id is taken under the lock so concurrent callers never receive the same id.
                commandPacket.PacketId = _packetId++;
            }

            var toSend = new Transaction()
                         {
                             Request = commandPacket
                         };

            // Only queued here; the background task does the actual write, so this returns before
            // any bytes are sent.
            _dataSenderQueue.Add(new[] {toSend});

            return commandPacket.PacketId;
        }

        private void OnDataReceived(object sender, ReceivedByteDataEventArgs e)
        {
            _packetParser.PushBytes(e.ReceivedData);
        }

        public WirelessRelayResponsePacket SendPacketWaitForResponse(WirelessRelayCommandPacket commandPacket, int responseTimeout, CancellationToken cancellationToken = new CancellationToken())
        {
            ThrowIfDisposed();

            if (commandPacket == null)
            {
                throw new ArgumentNullException(nameof(commandPacket));
            }

            lock (_syncObject)
            {
                commandPacket.PacketId = _packetId++;
            }

            var toSend = new Transaction()
                         {
                             Request = commandPacket,
                             WaitHandle = GetWaitHandle(responseTimeout, cancellationToken)
                         };

            _dataSenderQueue.Add(new[] {toSend});

            // WaitAny returns 0 when the response arrived, 1 when the token was cancelled, and
            // WaitHandle.WaitTimeout otherwise, which the switch below maps to a return value or
            // an exception.
            int index = WaitHandle.WaitAny(new WaitHandle[]
                                           {
                                               toSend.WaitHandle,
                                               cancellationToken.WaitHandle
                                           }, responseTimeout);

            // Setting Released under the lock stops the sender task from registering this
            // transaction if it has not handled it yet, so a returned pool handle is not signalled
            // later by a late response.
            lock (_syncObject)
            {
                toSend.Released = true;
                ReleaseWaitHandle(toSend.WaitHandle, toSend.Request.PacketId);
            }

            switch (index)
            {
                // No Timeout or Cancellation : Return Response
                case 0:
                    return toSend.Response;
                // Cancelled
                case 1:
                    throw new OperationCanceledException();
                // Timeout
                default:
                    throw new TimeoutException($"No response has been received within the specified interval: {responseTimeout}");
            }
        }
        
        private ManualResetEvent GetWaitHandle(int timeout,
                                        CancellationToken cancellationToken = new CancellationToken())
        {
            // The same timeout bounds the wait for a free handle; if all nine are taken for that
            // long, the request fails before anything is sent, and a cancelled token makes TryTake
            // throw instead.
            if (!_packetWaitHandles.TryTake(out ManualResetEvent waitHandle, timeout, cancellationToken))
            {
                throw new InvalidOperationException("Too Many Asynchronous Requests");
            }

            return waitHandle;
        }

        private void ReleaseWaitHandle(ManualResetEvent waitHandle, int packetId)
        {
            lock (_syncObject)
            {
                // Nulling the entry, rather than removing it, lets OnPacketAssembled ignore a late
                // response for this id.
                _sentCommands[packetId] = null;

                // Reset before returning the event to the pool, so the next request does not see a
                // signal left over from this one.
                waitHandle.Reset();
                _packetWaitHandles.Add(waitHandle);
            }
        }

        /// <summary>
        /// Runs on the background task for the life of the instance and is the only code that
        /// writes to the connection.
        /// </summary>
        private void WirelessRelayDataSender()
        {
            var block = new List<byte>();

            try
            {
                // Blocks until a batch is queued; cancelling the token during disposal throws out
                // of this loop, and the outer catch ends the task.
                foreach (var collection in _dataSenderQueue.GetConsumingEnumerable(_dataSenderTaskCancellationToken.Token))
                {
                    try
                    {
                        block.Clear();
                        foreach (var transaction in collection)
                        {
                            var packetBytes = transaction.Request.AsByteArray;
                            // The transaction is registered before its bytes are sent, so even a
                            // very fast response finds it in the dictionary.
                            lock (_syncObject)
                            {
                                if (!transaction.Released)
                                {
                                    _sentCommands[transaction.Request.PacketId] = transaction;
                                }
                            }
                            block.AddRange(packetBytes);
                        }

                        // All packets of one batch go out in a single send call.
                        _connection.Send(block.ToArray());
                    }
                    catch (Exception e)
                    {
                        // A failure in one batch is logged and the loop moves on to the next
                        // batch.
                        PortableLogger.Instance.Debug(GetType().Name, e.Message + " : " + e.StackTrace);
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Called by the parser for each complete packet built from the bytes pushed in
        /// OnDataReceived.
        /// </summary>
        private void OnPacketAssembled(object sender, PacketAssembledEventArgs e)
        {
            if (e.Packet is WirelessRelayResponsePacket responsePacket)
            {
                // Every response is raised as an event, including ones nobody is waiting for.
                PacketReceived?.Invoke(this, new WirelessRelayPacketReceived(responsePacket));
                lock (_syncObject)
                {
                    // A missing or null entry means no caller is waiting, for example after a
                    // timeout; a transaction from Send has no wait handle, so only its Response is
                    // stored.
                    if (_sentCommands.TryGetValue(responsePacket.PacketId, out Transaction trans) && trans != null)
                    {
                        trans.Response = responsePacket;
                        trans.WaitHandle?.Set();
                    }
                }
            }
        }

        private class Transaction
        {
            public WirelessRelayCommandPacket Request { get; set; }
            public WirelessRelayResponsePacket Response { get; set; }
            public ManualResetEvent WaitHandle { get; set; }
            /// <summary>
            /// Set when the waiting caller has finished, whether by response, timeout or
            /// cancellation.
            /// </summary>
            public bool Released { get; set; }
        }

        #region Dispose Handling

        private bool _disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // When called from the finalizer, managed members are left alone and only the flag is
            // set.
            if (!disposing)
            {
                return;
            }

            try
            {
                _packetParser.PacketAssembled -= OnPacketAssembled;
            }
            catch (Exception)
            { }

            try
            {
                _dataSenderTaskCancellationToken?.Cancel();
            }
            catch (Exception)
            { }

            // Waits for the sender loop to end before its token source is disposed, since the loop
            // still reads that token.
            _dataSenderTask?.Wait();

            try
            {
                _dataSenderTaskCancellationToken?.Dispose();
            }
            catch (Exception) { }

            try
            {
                _connection?.Dispose();
            }
            catch (Exception)
            { }
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        ~WirelessRelayCommunicator()
        {
            try
            {
                // Any exception here is only logged, so the finalizer thread does not throw.
                Dispose(false);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, "Exception while disposing instance of " + GetType().FullName + ": " + ex.Message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is skipped because the managed cleanup has already run.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
