/*
 * Extension helpers over the BLE library's peripheral type: look up a characteristic by GUID or
 * fail, tear a connection down while swallowing errors, and open a connection from a UUID by
 * connecting, discovering services and then requesting a connection priority. Each operation comes
 * in an awaitable and a blocking form. The connect helpers use the teardown helpers to release a
 * peripheral whose service discovery fails.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;

namespace Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe
{
    public static class PeripheralExtensions
    {
        /// <summary>
        /// Converts the GUID to its string form for the lookup and turns a null result into an
        /// InvalidOperationException naming the GUID, so callers get either a non-null
        /// characteristic or an exception.
        /// </summary>
        public static ICharacteristic GetCharacteristic(this IPeripheral peripheral, Guid guid)
        {
            var characteristic = peripheral.FindCharacteristic(guid.ToString());
            if (characteristic == null)
            {
                throw new InvalidOperationException($"{nameof(characteristic)} not found " + guid);
            }

            return characteristic;
        }

        /// <summary>
        /// Null is accepted and ignored. Disconnect and dispose sit in separate try blocks, so a
        /// failed disconnect still lets the peripheral be disposed, and neither failure reaches the
        /// caller.
        /// </summary>
        public static async Task DisconnectAndDisposeAsync(this IPeripheral peripheral)
        {
            if (peripheral == null)
            {
                return;
            }

            try
            {
                await peripheral.DisconnectAsync();
            }
            catch (Exception)
            {
            }

            try
            {
                peripheral.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Blocking counterpart of DisconnectAndDisposeAsync, with the same null check and the same
        /// swallowed failures.
        /// </summary>
        public static void DisconnectAndDispose(this IPeripheral peripheral)
        {
            if (peripheral == null)
            {
                return;
            }

            try
            {
                peripheral.Disconnect();
            }
            catch (Exception)
            {
            }

            try
            {
                peripheral.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The order matters, because services must be discovered before GetCharacteristic can find
        /// anything. A failed discovery disconnects and disposes the peripheral before rethrowing.
        /// A failed priority update is ignored, and the connected peripheral is still returned.
        /// </summary>
        public static async Task<IPeripheral> CreateConnectionAsync(
            this Uuid peripheralUuid,
            IBluetoothLe bluetoothLe,
            ConnectionPriority connectionPriority,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var peripheral = bluetoothLe.Central.CreatePeripheralByUuid(peripheralUuid);

            await peripheral.ConnectAsync(timeout: 10000, cancellationToken: cancellationToken);

            try
            {
                await peripheral.DiscoverServicesAsync(timeout: 40000, cancellationToken: cancellationToken);
            }
            catch (Exception)
            {
                await peripheral.DisconnectAndDisposeAsync();
                throw;
            }

            try
            {
                await bluetoothLe.UpdateConnectionPriorityAsync(
                    peripheral,
                    connectionPriority,
                    10000,
                    cancellationToken);
            }
            catch (Exception)
            {
            }

            return peripheral;
        }

        /// <summary>
        /// Blocking form of CreateConnectionAsync, with the same timeouts and the same cleanup when
        /// discovery fails.
        /// </summary>
        public static IPeripheral CreateConnection(
            this Uuid peripheralUuid,
            IBluetoothLe bluetoothLe,
            ConnectionPriority connectionPriority,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var peripheral = bluetoothLe.Central.CreatePeripheralByUuid(peripheralUuid);

            peripheral.Connect(timeout: 10000, cancellationToken: cancellationToken);

            try
            {
                peripheral.DiscoverServices(timeout: 40000, cancellationToken: cancellationToken);
            }
            catch (Exception)
            {
                peripheral.DisconnectAndDispose();
                throw;
            }

            try
            {
                bluetoothLe.UpdateConnectionPriorityAsync(
                    peripheral,
                    connectionPriority,
                    10000,
                    cancellationToken);
            }
            catch (Exception)
            {
            }

            return peripheral;
        }
    }
}
