/*
 * Clears a BLE accessory's bond by connecting to it by Uuid and writing a one-byte value first to
 * its reset-configuration characteristic and then to its restart-accessory characteristic. A
 * failure in connecting or in the first write is rethrown as an IOException wrapping the cause.
 * Failures of the restart write are swallowed. Whatever connection was opened is disconnected and
 * disposed in every case.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.BondDeletion
{
    public class BondDeletionService : IBondDeletionService
	{
        readonly IBluetoothLe _bluetoothLe;
		
        public BondDeletionService(IBluetoothLe bluetoothLe)
        {
            _bluetoothLe = bluetoothLe;
        }

        public async Task DeleteBondAsync(Uuid uuid, int timeout = 1500, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Checked outside the try, so a disabled adapter surfaces as
            // BluetoothLeAdapterException rather than being wrapped as an IOException.
            if (!_bluetoothLe.Central.IsEnabled())
            {
                throw new BluetoothLeAdapterException();
            }

            // Declared outside the try so that finally can release a connection opened before a
            // later step throws; it stays null if connecting fails.
            IPeripheral peripheral = null;
            try
            {
                peripheral = await uuid.CreateConnectionAsync(_bluetoothLe, ConnectionPriority.Normal, cancellationToken);

                var resetConfigurationCharacteristic = peripheral.GetCharacteristic(MfiCoverConstants.ResetConfigurationCharacteristic);
                var restartAccessoryCharacteristic = peripheral.GetCharacteristic(MfiCoverConstants.RestartAccessoryCharacteristic);

                // The reset write must finish before the restart is requested; timeout is in
                // milliseconds and applies to each write separately.
                await resetConfigurationCharacteristic.WriteDataAsync(new byte[] {0x01}, default(WriteType), timeout, cancellationToken);
                try
                {
                    await restartAccessoryCharacteristic.WriteDataAsync(new byte[] {0x01}, default(WriteType), timeout, cancellationToken);
                }
                catch
                {
                    // Ignore as accessory might not be able to respond as it has already restarted.
                }
            }
            catch (Exception ex)
            {
                // Every exception from the try, including cancellation, becomes an IOException
                // whose InnerException holds the cause.
                throw new IOException($"{nameof(BondDeletionService)}.{nameof(DeleteBondAsync)}(). Deleting bond did not complete within {timeout} ms.", ex);
            }
            finally
            {
                // Null-conditional because the connection may never have been established.
                peripheral?.DisconnectAndDispose();
            }
        }
    }
}
