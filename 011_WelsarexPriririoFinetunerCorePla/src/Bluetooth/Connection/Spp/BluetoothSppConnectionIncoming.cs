/*
 * Wraps a Bluetooth socket that a listener has already accepted as an SPP connection. The
 * constructor builds the stream wrapper at once, OpenAsync is refused, and Close releases the
 * stream, then the socket, and then marks the state disconnected.
 */
using Android.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using Welsarex.Priririo.Finetuner.Core.Common;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp
{
    public class BluetoothSppConnectionIncoming : BaseConnection, IBluetoothSppConnection
    {
        public Stream Stream => stream;
        public string ServiceUuid { get; }

        private BluetoothSocketStreamWrapper stream;
        private BluetoothSocket clientSocket;

        public BluetoothSppConnectionIncoming(BluetoothSocket socket)
        {
            // Store.
            clientSocket = socket;
            // If wrapping fails, the error and the remote device's name are logged and the
            // constructor still returns, leaving stream null, so Stream returns null.
            try
            {
                // Retrieve input/output stream.
                stream = new BluetoothSocketStreamWrapper(socket);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, e.Message);
                PortableLogger.Instance.Error(GetType().Name, "Failed to establish connection with " + socket.RemoteDevice.Name);
            }
        }

        public Task OpenAsync(string bluetoothAddress, string serviceUuid, CancellationToken cancellationToken = default)
        {
            // Always throws, because an incoming connection is live as soon as it is constructed
            // and there is nothing to open.
            throw new InvalidOperationException("Cannot open incoming connection. Incoming connections are opened automatically.");
        }

        public override void Close()
        {
            // Each step has its own try, so a failure disposing the stream does not stop the
            // socket from closing or the state from being reset. Close can run twice because
            // fields are nulled and the ?. calls skip them.
            try
            {
                stream?.Dispose();
                stream = null;
            }
            catch (Exception)
            { }
            try
            {
                clientSocket?.Close();
                clientSocket?.Dispose();
                clientSocket = null;
            }
            catch (Exception)
            { }
            try
            {
                State = Hardware.ConnectionState.Disconnected;
            }
            catch (Exception)
            { }
        }
    }
}
