/*
 * Server side of SPP. StartListeningAsync registers an RFCOMM service record on the default
 * adapter under the class name and the given UUID. AcceptAsync waits for one client and wraps its
 * socket in an incoming connection, and StopListeningAsnyc or Dispose closes the server socket.
 * StartListeningAsync must run before AcceptAsync, since serverSocket is assigned only there. The
 * Task-returning start and stop methods complete synchronously.
 */
using Android.Bluetooth;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using Welsarex.Priririo.Finetuner.Core.Common;
using Java.Util;
using System;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Connection.Spp
{
    public class BluetoothSppListener : Service, IBluetoothSppListener
    {
        public string ServiceUuid { get; private set; }
        private BluetoothServerSocket serverSocket;
        private bool disposed;

        public Task StartListeningAsync(string serviceUuid)
        {
            // Store uuid of service.
            ServiceUuid = serviceUuid;
            // Start listen.
            serverSocket = BluetoothAdapter.DefaultAdapter.ListenUsingRfcommWithServiceRecord(GetType().Name, UUID.FromString(ServiceUuid));
            // Return completed.
            return Task.FromResult(0);
        }

        public async Task<IBluetoothSppConnection> AcceptAsync(int timeout)
        {
            try
            {
                // A timeout of zero or less waits with no limit, and a positive value is passed on
                // as the accept timeout. Any failure is logged and rethrown.
                if (timeout <= 0)
                    return new BluetoothSppConnectionIncoming(await serverSocket.AcceptAsync());
                else
                    return new BluetoothSppConnectionIncoming(await serverSocket.AcceptAsync(timeout: timeout));
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, e.Message);
                throw;
            }
        }

        public Task StopListeningAsnyc()
        {
            StopListening();
            return Task.FromResult(0);
        }

        /// <summary>
        /// Close and Dispose are tried separately so that one failing does not skip the other.
        /// serverSocket is nulled regardless, so a second call does nothing.
        /// </summary>
        private void StopListening()
        {
            try
            {
                serverSocket?.Close();
            }
            catch (Exception)
            { }
            try
            {
                serverSocket?.Dispose();
            }
            catch (Exception)
            { }
            serverSocket = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes a repeated Dispose a no-op. With disposing false, only the
            // flag is set.
            if (disposed)
                return;

            disposed = true;

            if (!disposing)
                return;

            StopListening();
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
