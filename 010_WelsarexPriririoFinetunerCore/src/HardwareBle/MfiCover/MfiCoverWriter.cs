/*
 * Writes pairing settings to the left and right parts of a Bluetooth LE accessory, then checks
 * them by reading them back. WriteConfiguration creates one random 6-byte value for both sides.
 * For each side present it runs WriteAsync, waits 3 s, and runs WriteShortDurationAsync, passing
 * each step to Retry.DoAsync. WriteAsync connects and writes the partner's hearing aid id, the
 * shared value, the name and the side byte, then sends a restart command. WriteShortDurationAsync
 * reconnects and compares each stored value with the expected one, and both methods disconnect in
 * a finally block.
 */
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    public class MfiCoverWriter : IMfiCoverWriter
    {
        private readonly IBluetoothLe _bluetoothLe;
        /// <summary>
        /// Source of the random passkey bytes, shared by every call on this instance.
        /// </summary>
        private readonly RNGCryptoServiceProvider _cryptEng = new RNGCryptoServiceProvider();

        private const int _ConnectTimeoutMs = 3000;
        /// <summary>
        /// Used only for the first device-name read in WriteAsync; every other characteristic read
        /// or write uses the caller's timeout.
        /// </summary>
        private const int _ReadTimeoutMs = 20000;

        public MfiCoverWriter(IBluetoothLe bluetoothLe)
        {
            _bluetoothLe = bluetoothLe;
        }

        /// <summary>
        /// The left side is written and verified before the right side starts. progress fires after
        /// each successful step, so it runs twice per side present: four times when HasLeft and
        /// HasRight are both true, never when neither is. timeout applies to each single
        /// characteristic operation, not to the whole method.
        /// </summary>
        public async Task WriteConfiguration(
            MfiCoverConfiguration config,
            int timeout = 5_000,
            CancellationToken cancellationToken = default,
            Action progress = null)
        {
            // This is checked first, so a disabled adapter fails before a passkey is created or
            // any connection is opened.
            if (!_bluetoothLe.Central.IsEnabled())
            {
                throw new BluetoothLeAdapterException();
            }

            // Both sides are written these same 6 bytes, and both verification passes compare
            // against this same array.
            var bytes = CreatePasskey();

            // The left side is given the right side's id as its partner id; the right-side
            // functions below swap the two ids.
            async Task receive()
            {
                await WriteAsync(
                    config.LeftUuid,
                    config.DeviceName, 
                    Side.Left, 
                    config.LeftDeviceId,
                    config.RightDeviceId,
                    bytes, 
                    timeout,
                    cancellationToken);
            }

            // Verification pass for the left side, with the same arguments as receive.
            async Task receivedReceiver()
            {
                await WriteShortDurationAsync(
                    config.LeftUuid,
                    config.DeviceName, 
                    Side.Left, 
                    config.LeftDeviceId, 
                    config.RightDeviceId,
                    bytes, 
                    timeout,
                    cancellationToken);
            }

            async Task receivedTransmitter()
            {
                await WriteAsync(
                    config.RightUuid,
                    config.DeviceName, 
                    Side.Right, 
                    config.RightDeviceId,
                    config.LeftDeviceId, 
                    bytes, 
                    timeout,
                    cancellationToken);
            }

            async Task receivedTransmitterWithShortDuration()
            {
                await WriteShortDurationAsync(
                    config.RightUuid,
                    config.DeviceName, 
                    Side.Right, 
                    config.RightDeviceId,
                    config.LeftDeviceId, 
                    bytes,
                    timeout,
                    cancellationToken);
            }

            // The write and the verification are passed to Retry.DoAsync separately, so they run
            // as independent units.
            if (config.HasLeft)
            {
                await Welsarex.Priririo.Finetuner.Core.Common.Retry.DoAsync(receive);
                progress?.Invoke();
                // This is a 3 s pause between write and read-back. Cancelling the token during the
                // pause ends the method with a cancellation exception instead of verifying.
                await Task.Delay(3_000, cancellationToken);

                await Welsarex.Priririo.Finetuner.Core.Common.Retry.DoAsync(receivedReceiver);
                progress?.Invoke();
            }

            if (config.HasRight)
            {
                await Welsarex.Priririo.Finetuner.Core.Common.Retry.DoAsync(receivedTransmitter);
                progress?.Invoke();
                await Task.Delay(3_000, cancellationToken);

                await Welsarex.Priririo.Finetuner.Core.Common.Retry.DoAsync(receivedTransmitterWithShortDuration);
                progress?.Invoke();
            }
        }

        /// <summary>
        /// Connects at high priority and writes, in this order, the partner id, the passkey, the
        /// name and the side byte, then asks the accessory to restart. Any failure other than the
        /// restart write is rethrown as an IOException with the original as inner exception.
        /// </summary>
        private async Task WriteAsync(
            Uuid peripheralUuid, 
            string deviceName, 
            Side side, 
            MfiCoverDeviceId deviceId,
            MfiCoverDeviceId deviceIdToSetInOtherPart, 
            byte[] bytes,
            int timeout,
            CancellationToken cancellationToken)
        {
            IPeripheral peripheral = null;

            try
            {
                try
                {
                    peripheral = await peripheralUuid.CreateConnectionAsync(_bluetoothLe, ConnectionPriority.High, cancellationToken);

                    var deviceNameChar = peripheral.GetCharacteristic(MfiCoverConstants.DeviceNameCharacteristic);
                    var leftRightChar = peripheral.GetCharacteristic(MfiCoverConstants.LeftRightCharacteristic);
                    var otherHearingAidIdChar = peripheral.GetCharacteristic(MfiCoverConstants.OtherHearingAidIdCharacteristic);
                    var hiSyncHearingDeviceIdChar = peripheral.GetCharacteristic(MfiCoverConstants.HiSyncHearingDeviceIdCharacteristic);
                    var restartAccessoryChar = peripheral.GetCharacteristic(MfiCoverConstants.RestartAccessoryCharacteristic);

                    // Reads the current name with the fixed 20 s timeout before anything is
                    // written; the value read is not kept.
                    await deviceNameChar.ReadDataAsync(_ReadTimeoutMs, cancellationToken);

                    await otherHearingAidIdChar.WriteDataAsync(deviceIdToSetInOtherPart.HearingAidId, WriteType.WithResponse, timeout, cancellationToken);
                    await hiSyncHearingDeviceIdChar.WriteDataAsync(bytes, WriteType.WithResponse, timeout, cancellationToken);

                    await deviceNameChar.WriteDataAsync(Encoding.UTF8.GetBytes(deviceName), WriteType.WithResponse, timeout, cancellationToken);
                    // GetSideB encodes the side: Left becomes 0x00 and Right becomes 0x01.
                    await leftRightChar.WriteDataAsync(new byte[] { GetSideB(side) }, WriteType.WithResponse, timeout, cancellationToken);

                    // The restart command is sent without response, and any exception from it is
                    // caught here, so the method still succeeds when this write fails.
                    try
                    {
                        await restartAccessoryChar.WriteDataAsync(new byte[] { 0x01 }, WriteType.WithoutResponse, timeout, cancellationToken);
                    }
                    catch
                    {

                    }
                }
                catch (Exception e)
                {
                    throw new IOException("Error al escribir de forma rapida", e);
                }
            }
            finally
            {
                // Runs on success and on failure; the peripheral is null when the connection
                // itself failed.
                peripheral?.DisconnectAndDispose();
            }
        }

        /// <summary>
        /// Reconnects and checks, in order, the name, the side byte, the partner id and the
        /// passkey. The first mismatch throws, and every exception, mismatches included, is
        /// rethrown as an IOException.
        /// </summary>
        private async Task WriteShortDurationAsync(
            Uuid peripheralUuid,
            string deviceName, 
            Side side, 
            MfiCoverDeviceId deviceId, 
            MfiCoverDeviceId deviceIdToSetInOtherPart, 
            byte[] bytes,
            int timeout,
            CancellationToken cancellationToken)
        {
            IPeripheral peripheral = null;

            try
            {
                try
                {
                    peripheral = await peripheralUuid.CreateConnectionAsync(_bluetoothLe, ConnectionPriority.High, cancellationToken);

                    var deviceNameChar = peripheral.GetCharacteristic(MfiCoverConstants.DeviceNameCharacteristic);
                    var leftRightChar = peripheral.GetCharacteristic(MfiCoverConstants.LeftRightCharacteristic);
                    var otherHearingAidIdChar = peripheral.GetCharacteristic(MfiCoverConstants.OtherHearingAidIdCharacteristic);
                    var hiSyncHearingDeviceIdChar = peripheral.GetCharacteristic(MfiCoverConstants.HiSyncHearingDeviceIdCharacteristic);

                    var deviceNameBytes = await deviceNameChar.ReadDataAsync(timeout, cancellationToken);
                 
                    var actualName = Encoding.UTF8.GetString(deviceNameBytes);

                    // This is an exact, case-sensitive comparison of the decoded UTF-8 name, so
                    // "Left Aid" against "left aid" fails.
                    if (actualName != deviceName)
                    {
                        throw new Exception("El nombre de los audifonos no coincide con el esperado.");
                    }

                    var sideBytes = await leftRightChar.ReadDataAsync(timeout, cancellationToken);
                    // Only the first byte counts. 0x00 maps to Left and 0x01 to Right; any other
                    // value throws in GetSide, and an empty reply throws on indexing. All of these
                    // end up as an IOException.
                    var actualSide = GetSide(sideBytes[0]);

                    if (actualSide != side)
                    {
                        throw new Exception("La posición de los audifonos no coincide con el esperado.");
                    }

                    // A null partner id skips only this check; the name, side and passkey checks
                    // still run.
                    if (deviceIdToSetInOtherPart != null)
                    {
                        var idOfOther = await otherHearingAidIdChar.ReadDataAsync(timeout, cancellationToken);

                        // The comparison is byte by byte and includes length, so a 5-byte reply
                        // never equals a 6-byte id.
                        if (!idOfOther.SequenceEqual(deviceIdToSetInOtherPart.HearingAidId))
                        {
                            throw new Exception("El id del otro audifono (Se deberia cargar) no coincide con el escrito. Esperado: " + BitConverter.ToString(deviceIdToSetInOtherPart.HearingAidId) + " .Actual: " + BitConverter.ToString(idOfOther) + ".");
                        }
                    }

                    var idInCharacteristic = await hiSyncHearingDeviceIdChar.ReadDataAsync(timeout, cancellationToken);
                    // Confirms that the shared passkey written earlier is stored. On a mismatch,
                    // both values are printed as hex pairs such as 01-A2-FF.
                    if (!bytes.SequenceEqual(idInCharacteristic))
                    {
                        throw new Exception("El id del audifono en la caracteristica no coincide con el escrito. Esperado: " + BitConverter.ToString(bytes) + " .Actual: " + BitConverter.ToString(idInCharacteristic) + ".");
                    }
                }
                catch (Exception e)
                {
                    throw new IOException("Error al leer la caracteristicas.", e);
                }
            }
            finally
            {
                peripheral?.DisconnectAndDispose();
            }
        }

        /// <summary>
        /// Six fresh bytes from the cryptographic generator, so each WriteConfiguration call gets
        /// its own passkey.
        /// </summary>
        private byte[] CreatePasskey()
        {
            var bytes = new byte[6];
            _cryptEng.GetBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// Maps Side to the one-byte value of the side characteristic; any value other than Left or
        /// Right throws.
        /// </summary>
        private byte GetSideB(Side side)
        {
            if (side == Side.Left)
            {
                return 0x00;
            }
            else if (side == Side.Right)
            {
                return 0x01;
            }

            throw new Exception("Not supported " + side);
        }

        /// <summary>
        /// The inverse of GetSideB for a byte read back: 0x01 gives Right, while 0x02 throws with
        /// "Not supported 2".
        /// </summary>
        private Side GetSide(byte side)
        {
            if (side == 0)
            {
                return Side.Left;
            }
            else if (side == 0x01)
            {
                return Side.Right;
            }

            throw new Exception("Not supported " + side);
        }
    }
}
