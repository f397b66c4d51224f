/*
 * Sends remote-control commands to a BLE peripheral through one characteristic and waits for the
 * matching indication. SendRemoteControlCommand connects when no connected peripheral is held and
 * sends a two-byte command. It then maps the return code decoded from the indication onto the
 * command's success flag or inner exception. The peripheral and the characteristic are cached
 * fields shared by connect, send and dispose. Disconnect clears both, and the characteristic is
 * looked up and its indications switched on lazily on first use, so a new connection gets a fresh
 * characteristic.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    public class AudioControlPointCommandExecutor : IProcessorRemoteControl, IDisposable
    {
        private readonly Uuid _peripheralUuid;

        private readonly IBluetoothLe _bluetoothLe;

        private ICharacteristic _audioControlPointCharacteristic;

        private IPeripheral _peripheral;

        /// <summary>
        /// Placed in bits 5 to 7 of the first command byte and incremented after each send. The
        /// byte cast keeps only its low three bits there: 1 gives 0x20, and 8 gives 0x00.
        /// </summary>
        private byte _sequenceNumber = 1;

        private bool _disposed;

        /// <summary>
        /// A peripheral passed here is used as long as it reports connected. Otherwise, or when it
        /// is null, the first command opens a new connection from the UUID.
        /// </summary>
        public AudioControlPointCommandExecutor(IBluetoothLe bluetoothLe, Uuid peripheralUuid, IPeripheral alreadyConnectedPeripheral = null)
        {
            _bluetoothLe = bluetoothLe;
            _peripheralUuid = peripheralUuid;

            _peripheral = alreadyConnectedPeripheral;
        }

        #region RemoteControl

        /// <summary>
        /// Returns the command's SuccessfullyExecuted flag. Connection, send, timeout and decoding
        /// failures are caught and stored in InnerException instead of being thrown.
        /// </summary>
        public bool SendRemoteControlCommand(
            RemoteControlCommandBase command,
            int timeout,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                if (_peripheral?.IsConnected != true)
                {
                    Connect(cancellationToken);
                }

                // Wait blocks on the async send, so its failures arrive wrapped in an
                // AggregateException, which is caught below. The boolean result is not used; the
                // outcome is read from ReturnCode.
                SendCommandAsync(command, timeout, cancellationToken).Wait();

                switch (command.ReturnCode)
                {
                    // Valid sent command and wirelessRelay can interpret -> success checkbit TRUE
                    case RemoteControlCommandReturnCode.FunctionAccepted:
                    case RemoteControlCommandReturnCode.FunctionNotPossibleEndOfRange:
                    case RemoteControlCommandReturnCode.FunctionNotPossibleSameAsLast:
                    case RemoteControlCommandReturnCode.FunctionAcceptedAsicNotUpdated:
                    case RemoteControlCommandReturnCode.AuxiliarySwitchOperatedAsicNotUpdated:
                    case RemoteControlCommandReturnCode.AsicUpdated:
                        command.SuccessfullyExecuted = true;
                        break;

                    // Valid sent command but wirelessRelay can NOT interpret -> success checkbit FALSE
                    case RemoteControlCommandReturnCode.FunctionNotEnabled:
                    case RemoteControlCommandReturnCode.FunctionNotPossible:
                    case RemoteControlCommandReturnCode.FunctionNotPossibleBusOccupied:
                    case RemoteControlCommandReturnCode.FunctionNotPossibleUserControlsDisabled:
                    case RemoteControlCommandReturnCode.RemoteControlFunctionsPermanentlyDisabled:
                    case RemoteControlCommandReturnCode.NotDefined:
                        command.InnerException = new InvalidOperationException(
                            command.ReturnCode.ToString());
                        break;
                    default:
                        // An unlisted return code throws here, but the general catch below turns
                        // it into the command's InnerException.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (AggregateException e)
            {
                command.InnerException = e;
            }
            catch (Exception e)
            {
                command.InnerException = e;
            }

            return command.SuccessfullyExecuted;
        }

        /// <summary>
        /// Disconnect first releases any old peripheral and clears the cached characteristic.
        /// Because of that, EnableIndicationCharacteristicChanged looks the characteristic up again
        /// on the new connection instead of returning early with the stale one.
        /// </summary>
        private void Connect(CancellationToken cancellationToken)
        {
            Disconnect();

            // Set high connection priority for fast response during commands
            _peripheral = PeripheralExtensions.CreateConnection(
                _peripheralUuid,
                _bluetoothLe,
                Communication.BluetoothLe.ConnectionPriority.High,
                cancellationToken);

            EnableIndicationCharacteristicChanged(cancellationToken);
        }

        /// <summary>
        /// Each step has its own try, so one failure does not stop the rest. The fields are nulled
        /// at the end even if the calls threw.
        /// </summary>
        private void Disconnect()
        {
            if (_peripheral == null)
            {
                return;
            }

            try
            {
                _peripheral.Disconnect();
            }
            catch (Exception)
            {
            }

            try
            {
                _audioControlPointCharacteristic?.Dispose();
            }
            catch (Exception)
            {
            }

            try
            {
                _peripheral.Dispose();
            }
            catch (Exception)
            {
            }

            _audioControlPointCharacteristic = null;
            _peripheral = null;
        }

        private async Task<bool> SendCommandAsync(
            RemoteControlCommandBase remoteControlCommand,
            int timeout,
            CancellationToken ct)
        {
            // Initialize indication handler
            var taskCompletionSource = new TaskCompletionSource<bool>();

            // Runs on each indication while it is subscribed. Opcode 0x2E goes on to decoding.
            // Opcodes 0x2E plus 4 to 7 fail with a numbered error. Any other opcode is decoded
            // only if the packet is exactly 30 bytes. The TrySet calls keep the first outcome if
            // more indications arrive.
            void IndicationReceived(object sender, NotificationReceivedEventArgs args)
            {
                byte[] indicationData = args.Data;
                if (indicationData.Length < 1)
                {
                    taskCompletionSource.TrySetException(new InvalidOperationException("Invalid answer length"));
                    return;
                }

                switch (indicationData[0])
                {
                    case 0x2E:
                        break;
                    case 0x2E + 4:
                        taskCompletionSource.TrySetException(new InvalidOperationException("Audio control point error response 4"));
                        return;
                    case 0x2E + 5:
                        taskCompletionSource.TrySetException(new InvalidOperationException("Audio control point error response 5"));
                        return;
                    case 0x2E + 6:
                        taskCompletionSource.TrySetException(new InvalidOperationException("Audio control point error response 6"));
                        return;
                    case 0x2E + 7:
                        taskCompletionSource.TrySetException(new InvalidOperationException("Audio control point error response 7"));
                        return;
                    default:
                        if (indicationData.Length != 30)
                        {
                            taskCompletionSource.TrySetException(new InvalidOperationException(
                                string.Format("Unexpected indication opcode {0}", indicationData[0])));
                            return;
                        }

                        break;
                }

                // Decoding needs 30 bytes: byte 1 holds the flags and the return code, and bytes 2
                // to 29 hold the 28-byte status. A shorter 0x2E packet makes the indexing or
                // BlockCopy throw, which fails the task rather than escaping the event handler.
                try
                {
                    remoteControlCommand.I2Creq = indicationData[1].GetBitValue(2);
                    remoteControlCommand.EepromWriteOk = indicationData[1].GetBitValue(7);
                    // The mask is binary 1111000 (0x78), so bits 3 to 6 become a value from 0 to
                    // 15. For example, byte 0x2C masks to 0x28 and shifts to 5.
                    remoteControlCommand.ReturnCode = (RemoteControlCommandReturnCode)(byte)((indicationData[1] & Convert.ToByte("001111000", 2)) >> 3);
                    remoteControlCommand.AsicStatus = new byte[28];
                    Buffer.BlockCopy(indicationData, 2, remoteControlCommand.AsicStatus, 0, 28);
                }
                catch (Exception e)
                {
                    taskCompletionSource.TrySetException(e);
                    return;
                }

                taskCompletionSource.TrySetResult(true);
            }

            // Send Command
            EnableIndicationCharacteristicChanged(ct);
            // Subscribing before the write keeps a fast answer from being missed. The finally
            // removes the handler, so a later command's indications cannot complete this command's
            // task.
            _audioControlPointCharacteristic.NotificationReceived += IndicationReceived;
            try
            {
                var commandData = new byte[2];
                commandData[0] = 0;
                commandData[0] = (byte)(commandData[0] | ((byte)_sequenceNumber << 5));
                _sequenceNumber = (byte)(_sequenceNumber + 1);
                commandData[1] = (byte)remoteControlCommand.RemoteControlCommand;

                // A completed write only confirms delivery. The command's result arrives as an
                // indication, which is awaited next under the same timeout and token.
                await _audioControlPointCharacteristic.WriteDataAsync(commandData, WriteType.WithRespone, timeout, ct);

                // Wait for response or timeout
                return await taskCompletionSource.Task.WithTimeout(timeout).WithCancellation(ct);
            }
            finally
            {
                _audioControlPointCharacteristic.NotificationReceived -= IndicationReceived;
            }
        }

        /// <summary>
        /// Returns at once when the characteristic is cached. Otherwise it needs a connected
        /// peripheral with discovered services. On any failure it tears the whole connection down
        /// and throws, so the next command reconnects from scratch.
        /// </summary>
        private void EnableIndicationCharacteristicChanged(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_audioControlPointCharacteristic != null)
            {
                return;
            }

            try
            {
                _audioControlPointCharacteristic = _peripheral.GetCharacteristic(DradedorGattConstants.AudioControlPointCharacteristic);
                _audioControlPointCharacteristic.ChangeNotification(true, 10000, cancellationToken);
            }
            catch (Exception)
            {
                Disconnect();
                throw new InvalidOperationException($"{nameof(_audioControlPointCharacteristic)} could not be initialized");
            }
        }

        #endregion

        #region IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The _disposed flag makes repeat calls no-ops. A call with false marks the object
        /// disposed without releasing the connection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (!disposing)
            {
                return;
            }

            Disconnect();
        }

        #endregion
    }
}
