/*
 * Wraps a stream connection and turns its byte stream into DataReceived events, each carrying a
 * fresh copy of what one Read returned, at most 1024 bytes. A background task started in the
 * constructor waits on a gate event that the wrapped connection's CONNECTED state opens and
 * CONNECTING closes, then reads; end of stream or a read failure closes the gate again until the
 * next CONNECTED. Sending writes and flushes straight to the same stream on the caller's thread.
 * Close unhooks the state handler, cancels, closes the connection, waits for the reader and then
 * disposes the synchronisation objects.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Connection
{
    public class DatagramConnection : Service, IDatagramConnection
    {
        public event EventHandler<ReceivedByteDataEventArgs> DataReceived;
        public event EventHandler<ConnectionStateEventArgs> StateChanged;

        private const int BufferSize = 1024;

        public ConnectionState State => _connection?.State ?? ConnectionState.CONNECTING;

        /// <summary>
        /// Used once, so the constructor can wait until the reader task has actually begun; it is
        /// disposed right after.
        /// </summary>
        private readonly ManualResetEventSlim _isRunningEventSlim = new ManualResetEventSlim();
        private readonly ManualResetEvent _connectedEvent;
        private readonly CancellationTokenSource _cancelToken;
        private readonly Task _readDataTask;
        private readonly IStreamConnection _connection;

        /// <summary>
        /// DatagramConnection constructor
        /// </summary>
        /// <param name="connection">A connected StreamConnection object. Read-operations in this object's <see cref="IStreamConnection.Stream"/> should not be done outside of this class.</param>
        public DatagramConnection(IStreamConnection connection)
        {
            _connection = connection;
            // Subscribing before sampling State means a change that arrives in between still
            // reaches the gate.
            _connection.StateChanged += ConnectionStateChanged;
            // The gate starts open only if the connection is already CONNECTED at construction.
            _connectedEvent = new ManualResetEvent(_connection.State == ConnectionState.CONNECTED);
            _cancelToken = new CancellationTokenSource();
            _readDataTask = new Task(ReadData);
            _readDataTask.Start();
            // Returns only after ReadData has called Set, so the reader is running when the
            // constructor finishes and the slim event is no longer needed.
            _isRunningEventSlim.Wait();
            _isRunningEventSlim.Dispose();
        }

        /// <summary>
        /// Other states leave the gate as it is, but every state change is forwarded to
        /// StateChanged with this connection as sender.
        /// </summary>
        private void ConnectionStateChanged(object sender, ConnectionStateEventArgs e)
        {
            switch (e.State)
            {
                case ConnectionState.CONNECTED:
                    _connectedEvent.Set();
                    break;
                case ConnectionState.CONNECTING:
                    _connectedEvent.Reset();
                    break;
            }

            StateChanged?.Invoke(this, e);
        }

        private bool _disposed;

        /// <summary>
        /// Only the first call with disposing true closes the connection; a call with false neither
        /// closes nor sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (!disposing)
            {
                return;
            }
            _disposed = true;
            Close();
        }

        private void ReadData()
        {
            try
            {
                _isRunningEventSlim.Set();
                var buffer = new byte[BufferSize];
                while (!_cancelToken.Token.IsCancellationRequested)
                {
                    var wasConnected = false;
                    try
                    {
                        var waitHandles = new WaitHandle[2];
                        waitHandles[0] = _cancelToken.Token.WaitHandle;
                        waitHandles[1] = _connectedEvent;

                        // Index 0 is cancellation, and WaitAny returns the lowest signalled index,
                        // so cancellation wins when both are set.
                        if (WaitHandle.WaitAny(waitHandles) == 0)
                        {
                            break;
                        }

                        var bytesRead = _connection.Stream.Read(buffer, 0, buffer.Length);
                        if (bytesRead == 0)
                        {
                            // End of stream: the gate stays closed until the next CONNECTED.
                            _connectedEvent.Reset();
                            continue;
                        }
                        // Set before the handlers run, so an exception from a DataReceived handler
                        // is logged but leaves the gate open, while a failing wait or Read closes
                        // it.
                        wasConnected = true;
                        // Copies only the bytes read, so each handler gets its own array while the
                        // shared buffer is reused for the next read.
                        var data = new byte[bytesRead];
                        Buffer.BlockCopy(buffer, 0, data, 0, bytesRead);
                        DataReceived?.Invoke(this, new ReceivedByteDataEventArgs(data));
                    }
                    catch (Exception e)
                    {
                        // A failure inside one pass is logged at debug level and the loop goes on.
                        PortableLogger.Instance.Debug(GetType().Name, e.Message);
                    }

                    // Closing the gate after a failure makes the loop wait for the next CONNECTED
                    // instead of retrying a broken stream at once.
                    if (!wasConnected)
                    {
                        _connectedEvent.Reset();
                    }
                }
            }
            catch (Exception e)
            {
                // Only failures outside the per-pass try reach here, and they end the reader for
                // good.
                PortableLogger.Instance.Error(GetType().Name, e.Message + " StackTrace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Sends data to datagram connection
        /// </summary>
        /// <param name="data">Byte buffer</param>
        /// <returns>Bytes sent</returns>
        public int Send(byte[] data)
        {
            // Runs on the caller's thread with no lock against other senders; the whole array is
            // written, flushed and its full length returned.
            _connection.Stream.Write(data, 0, data.Length);
            _connection.Stream.Flush();
            return data.Length;
        }

        public int Send(byte[] data, int bytes)
        {
            // Callers have to pass an array already trimmed to the bytes to send to Send(byte[]).
            throw new NotSupportedException();
        }

        public void Close()
        {
            if (_connection != null)
            {
                // Unhooking first keeps state changes caused by the close below from reopening the
                // gate or reaching StateChanged subscribers.
                _connection.StateChanged -= ConnectionStateChanged;
            }

            try
            {
                _cancelToken?.Cancel();
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                // The connection is closed before waiting on the reader, which is what can end a
                // Read that is still blocked.
                _connection?.Close();
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                // Waits for the reader to exit so the token source and gate are not disposed while
                // it still uses them; errors from the task are only logged.
                _readDataTask?.Wait();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Debug(GetType().Name, e.Message);
            }

            _cancelToken?.Dispose();
            _connectedEvent?.Dispose();

        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
