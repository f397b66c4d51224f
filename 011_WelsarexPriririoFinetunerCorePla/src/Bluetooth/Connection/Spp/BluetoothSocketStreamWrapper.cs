/*
 * Adapts a BluetoothSocket's separate input and output streams into one two-way Stream. Reads,
 * ReadAsync and CanRead go to the input stream, while writes, flushes and CanWrite go to the
 * output stream. Length, Position, Seek and SetLength always throw NotSupportedException. Disposal
 * closes output first, then input, and swallows errors from each so one failed close does not
 * block the other. The socket object itself is not closed here.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Android.Bluetooth;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp
{
    /// <summary>
    /// Bluetooth socket stream wrapper.
    /// </summary>
    internal class BluetoothSocketStreamWrapper : Stream
    {
        private readonly Stream inputStream;
        private readonly Stream outputStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothSocketStreamWrapper"/> class.
        /// </summary>
        /// <param name="socket">The socket to wrap.</param>
        public BluetoothSocketStreamWrapper(BluetoothSocket socket)
        {
            // Rejecting null here gives an ArgumentNullException instead of a
            // NullReferenceException on the next line.
            if (socket == null)
            {
                throw new ArgumentNullException(nameof(socket));
            }

            // Both streams are captured once at construction, and every later call uses these
            // instances.
            inputStream = socket.InputStream;
            outputStream = socket.OutputStream;
        }

        /// <inheritdoc />
        public override bool CanRead => inputStream.CanRead;

        /// <inheritdoc />
        public override bool CanSeek => inputStream.CanSeek;

        /// <inheritdoc />
        public override bool CanWrite => outputStream.CanWrite;

        /// <inheritdoc />
        public bool HasBytesAvailable => inputStream.IsDataAvailable();

        /// <inheritdoc />
        public override void Flush()
        {
            outputStream.Flush();
        }

        /// <inheritdoc />
        public override int Read(byte[] buffer, int offset, int count)
        {
            return inputStream.Read(buffer, offset, count);
        }

        /// <inheritdoc />
        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            // The cancellation token is passed through so cancelling it reaches the socket's input
            // stream.
            return inputStream.ReadAsync(buffer, offset, count, cancellationToken);
        }

        /// <inheritdoc />
        public override void Write(byte[] buffer, int offset, int count)
        {
            outputStream.Write(buffer, offset, count);
        }

        /// <inheritdoc />
        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            // The write is forwarded without flushing, so callers that need the data sent now must
            // call Flush.
            return outputStream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Each stream is closed in its own try block, so an exception from the output stream
            // still lets the input stream close.
            try
            {
                outputStream.Close();
                outputStream.Dispose();
            }
            catch (Exception)
            {
                // Ignored...
            }

            try
            {
                inputStream.Close();
                inputStream.Dispose();
            }
            catch (Exception)
            {
                // Ignored...
            }

            // The inner streams are closed whatever the disposing flag is, before base disposal
            // runs.
            base.Dispose(disposing);
        }

        #region Unsupported operations.

        /// <inheritdoc />
        public override long Length => throw new NotSupportedException("Cannot get the length of this Stream.");

        /// <inheritdoc />
        public override long Position
        {
            // Both the getter and the setter throw, so code that reads Position for progress
            // cannot use this stream.
            get => throw new NotSupportedException("Cannot get the position of this Stream.");
            set => throw new NotSupportedException("Cannot set the position of this Stream.");
        }

        /// <inheritdoc />
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException("Cannot seek this Stream.");
        }

        /// <inheritdoc />
        public override void SetLength(long value)
        {
            throw new NotSupportedException("Cannot set length for this Stream.");
        }

        #endregion
    }
}
