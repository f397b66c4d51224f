/*
 * Writes a one-byte mix-mode flag to a device's MixModeCharacteristic. It checks that the central
 * adapter is enabled, connects by Uuid, writes 1 to enable or 0 to disable with response, and then
 * disconnects and disposes the peripheral. A disabled adapter throws BluetoothLeAdapterException
 * before any connection is made. Failures during connect or write, cancellation included, are
 * rethrown as IOException.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
	public class MfiMixEnabler : IMfiMixEnabler
	{
		private readonly IBluetoothLe bluetoothLe;

		public MfiMixEnabler(IBluetoothLe bluetoothLe)
		{
			this.bluetoothLe = bluetoothLe;
		}

		public async Task EnableMix(Uuid uuid, bool enable, int timeout = 5000, CancellationToken cancellationToken = default)
		{
			if (bluetoothLe.Central.IsEnabled() == false) throw new BluetoothLeAdapterException();

			IPeripheral peripheral = null;
			try
			{
				peripheral = await uuid.CreateConnectionAsync(bluetoothLe, ConnectionPriority.NonGrouped, cancellationToken);

				// A fresh one-byte array is zero, so disabling writes the value 0.
				var byteArray = new byte[sizeof(byte)];
				if (enable)
				{
					byteArray = new byte[] { 1 };
				}

				await peripheral
				   .GetCharacteristic(MfiCoverConstants.MixModeCharacteristic)
				   .WriteDataAsync(byteArray, WriteType.WithResponse, timeout, cancellationToken);
			}
			catch (Exception exception)
			{
				throw new IOException("Could not write state of mix mode to device", exception);
			}
			finally
			{
				// The peripheral stays null when the connection attempt throws, so disposal is
				// skipped in that case.
				peripheral?.DisconnectAndDispose();
			}
		}
	}
}
