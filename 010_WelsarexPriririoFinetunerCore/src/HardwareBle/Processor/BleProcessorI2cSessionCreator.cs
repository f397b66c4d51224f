/*
 * Opens a Wi2c session to a processor over a BLE peripheral. Create looks up the command,
 * response, session, random-number, packet-id and processor-id characteristics, turns on
 * notifications for responses, and then retries a session handshake. When the device accepts, it
 * reads the random number, the starting packet id and the processor id, gets the processor key
 * from the key generators, and builds a session around a buffered command executor. The method
 * blocks on each device read and on the key lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    public class BleProcessorI2cSessionCreator : IProcessorI2cSessionCreator
    {
        private const int HandShakeInterval = 1500;
        private const int MaxHandShakeTimeout = 3500;
        private const int MaxTries = 3;

        private readonly IPeripheral _peripheral;
        private readonly IEnumerable<IProcessorKeyGenerator> _keyGeneratorServices;
        private readonly int _dataTransferChunkSize;

        public BleProcessorI2cSessionCreator(IPeripheral peripheral, IEnumerable<IProcessorKeyGenerator> keyGeneratorServices, int dataTransferChunkSize = 10)
        {
            _peripheral = peripheral ?? throw new ArgumentNullException(nameof(peripheral));
            _keyGeneratorServices = keyGeneratorServices ?? throw new ArgumentNullException(nameof(keyGeneratorServices));
            _dataTransferChunkSize = dataTransferChunkSize;
        }

        public IProcessorI2cSession Create(CancellationToken cancellationToken = default(CancellationToken))
        {
            //Discover the characteristics
            var wi2cCharacteristic = _peripheral.GetCharacteristic(DradedorGattConstants.FdtControlPointCharacteristicCommand);
            var wi2cResponseCharacteristic = _peripheral.GetCharacteristic(DradedorGattConstants.FdtControlPointCharacteristicResponse);

            //Init the response notification
            wi2cResponseCharacteristic.ChangeNotification(true, FdtCommon.ResponsePacketSize, cancellationToken);
            
            var wi2cSessionCharacteristic = _peripheral.GetCharacteristic(DradedorGattConstants.Wi2CSessionCharacteristic);
            var wi2cRandomCharacteristic = _peripheral.GetCharacteristic(DradedorGattConstants.Wi2CRandomNumberCharacteristic);
            var wi2cPidCharacteristic = _peripheral.GetCharacteristic(DradedorGattConstants.Wi2CPidCharacteristic);

            var handshakeSuccess = false;

            // The loop counts elapsed time in steps of HandShakeInterval up to
            // MaxHandShakeTimeout: the values 0, 1500 and 3000 run and 4500 stops, which gives
            // three attempts.
            for (var handshakeTry = 0; handshakeTry < MaxHandShakeTimeout; handshakeTry += HandShakeInterval)
            {
                try
                {
                    // Writes the session-init command and reads back the result; a first byte of 0
                    // means the device refused, which is thrown and swallowed so the loop tries
                    // again.
                    wi2cSessionCharacteristic.WriteData(new byte[] { FdtCommon.SessionInitCommandId }, WriteType.WithResponse, Constants.Timeout, cancellationToken);

                    if (wi2cSessionCharacteristic.ReadData(Constants.Timeout, cancellationToken)[0] == 0)
                    {
                        throw new InvalidOperationException("Cant estabilish session with device");
                    }

                    handshakeSuccess = true;
                    break;
                }
                catch (Exception e)
                {
                    // ignored
                }

                // The delay also follows the last failed attempt, so three failures add 4500 ms of
                // waiting on top of the device timeouts before the exception below.
                if(!handshakeSuccess)
                    Task.Delay(HandShakeInterval, cancellationToken).Wait(cancellationToken);
            }

            if (!handshakeSuccess)
                throw new InvalidOperationException("Cant estabilish session with device");

            // These are read only after a successful handshake, and both go into the session data
            // that is stamped on every command.
            var deviceRandomNumber = wi2cRandomCharacteristic.ReadData(Constants.Timeout, cancellationToken);
            var deviceWi2CPackedId = wi2cPidCharacteristic.ReadData(Constants.Timeout, cancellationToken);

            //Get device pid
            var pid = _peripheral.GetCharacteristic(DradedorGattConstants.ProcessorIdCharacteristic).ReadData(Constants.Timeout, cancellationToken);
            // The bytes are reversed before conversion, and the cast to int keeps only the low 32
            // bits of the 64-bit result.
            var deviceId = (int) ByteDataConverter.GetInt64FromBytes(pid.Reverse().ToArray(), Endianness.LittleEndian, 8);

            //Get key
            var i2CKey = _keyGeneratorServices.GetProcessorKey(deviceId).WithCancellation(cancellationToken).WithTimeout(12000).Result;

            // The key lookup above blocks on Result with a 12000 timeout. The chain is built from
            // the inside out, and the 4-byte packet id read from the device becomes the starting
            // value that the executor raises by 4 for each command. The callback passed to the
            // session writes a single zero byte to the session characteristic; it ignores errors
            // and does not use the creation token.
            var i2cSession = new WirelessRelayWi2cSession(new Wi2cSequenceExecutor(new BleWi2cBufferedCommandExecutor(new Wi2cSessionData
            {
                DeviceKey = i2CKey, Random = deviceRandomNumber, Wi2CPacketId = ByteDataConverter.GetInt64FromBytes(deviceWi2CPackedId, Endianness.LittleEndian, 4)
            }, wi2cCharacteristic, wi2cResponseCharacteristic, _dataTransferChunkSize)), () =>
            {
                try
                {
                    wi2cSessionCharacteristic.WriteData(new byte[1], WriteType.WithResponse, Constants.Timeout, default(CancellationToken));
                }
                catch (Exception)
                {
                }
            });

            return i2cSession;
        }
    }
}
