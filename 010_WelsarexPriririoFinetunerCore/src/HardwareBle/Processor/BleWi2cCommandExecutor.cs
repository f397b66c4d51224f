/*
 * Sends Wi2c command packets one at a time over a BLE write characteristic and waits for each
 * reply from a read characteristic's notifications before sending the next. Execute first stamps
 * every command with its packet id, device key and random value from the shared session data. For
 * each command it then writes the packet, waits on an event that the notification handler sets,
 * and either checks the reply as an ACK/NAK or decodes it into the command's acknowledgement
 * packet. The handler keeps only the latest notification, so only one command can be outstanding
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Arendi.BleLibrary.Common;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    public class BleWi2cCommandExecutor : IWi2cCommandExecutor
    {
        private readonly Wi2cSessionData _wi2cSessionData;
        /// <summary>
        /// Holds the latest notification payload, written by the handler and read by Execute once
        /// the event is signalled; it is cleared before each write so that a stale reply is not
        /// taken as the new one.
        /// </summary>
        private byte[] _data;
        private readonly ManualResetEvent _packetResult = new ManualResetEvent(false);
        private readonly ICharacteristic _writeCharacteristic;
        private readonly ICharacteristic _readCharacteristic;

        public BleWi2cCommandExecutor(Wi2cSessionData wi2cSessionData, ICharacteristic writeCharacteristic, ICharacteristic readCharacteristic)
        {
            _wi2cSessionData = wi2cSessionData;
            _writeCharacteristic = writeCharacteristic;
            _readCharacteristic = readCharacteristic;

            InitNotificationReceived();
        }

        public bool Execute(IEnumerable<Wi2cMasterCommand> wi2cCommands, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both buffers are reused for every command in the call.
            var packet = new byte[Constants.MaxByteSize + 11];
            var ackPacketBytes = new byte[Constants.MaxByteSize + 11 + 6]; // + command header length

            // The sequence is enumerated twice, so it must yield the same command objects both
            // times for the ids stamped here to be the ones sent; with a starting id of 100, three
            // commands get 104, 108 and 112.
            foreach (var wi2cMasterCommand in wi2cCommands)
            {
                wi2cMasterCommand.CommandPacket.PacketId = _wi2cSessionData.Wi2CPacketId += 4;
                wi2cMasterCommand.CommandPacket.I2cSlaveAesKey = _wi2cSessionData.DeviceKey;
                wi2cMasterCommand.CommandPacket.Random = _wi2cSessionData.Random;
            }

            foreach (var wi2cMasterCommand in wi2cCommands)
            {
                try
                {
                    Buffer.BlockCopy(wi2cMasterCommand.CommandPacket.AsByteArray, 4, packet,  0, Constants.MaxByteSize + 11);
                   
                    _data = null;
                    // The event is reset before the write so that a signal left over from an
                    // earlier command cannot release the wait below.
                    _packetResult.Reset();
                    _writeCharacteristic.WriteData(packet, WriteType.WithResponse, Constants.Timeout, cancellationToken);

                    // Waits Constants.Timeout for a notification: no signal raises IOException,
                    // and a signal with no data makes the call return false.
                    if (!_packetResult.WaitOne(Constants.Timeout))
                        throw new IOException("No response received");
                    if (_data == null)
                        return false;

                    // A 4-byte reply with an unknown first byte falls through to the length check
                    // below and is rejected.
                    if (_data.Length == 4)// ACK or NAK single byte response
                    {
                        byte errorCode = _data[0];

                        // Note: this order of if statements is based on the likelihood their respective conditions happen
                        if (errorCode == ProcessorConstants.AckSuccessResponse)
                        {
                            // AcK success
                            continue;
                        }
                        else if (errorCode == ProcessorConstants.NakEcho)
                        {
                            //KPI
                            throw new InvalidOperationException("Wi2c nak echo");
                        }
                        else if (errorCode == ProcessorConstants.NakFailed)
                        {
                            //KPI
                            throw new InvalidOperationException("Wi2c nak failed");
                        }
                        else if (errorCode == ProcessorConstants.NakInvalidProtocol)
                        {
                            throw new InvalidOperationException("Wi2c nak invalid protocol");
                        }
                    }

                    if (_data.Length != 27)
                    {
                        // ACK has fixed length of 26 byte. Every other packet is interpreted as InsufficientData.
                        throw new InvalidOperationException("Invalid data length received");
                    }

                    // The reply goes after a 4-byte gap, which mirrors the 4 bytes skipped when
                    // the command was serialized, and it is decoded with the session key and
                    // random value.
                    Buffer.BlockCopy(_data, 0, ackPacketBytes, 4, 27);
                    var wi2cMasterAcknowledgementPacket = new Wi2cMasterAcknowledgementPacket
                    {
                        I2cSlaveAesKey = _wi2cSessionData.DeviceKey,
                        Random = _wi2cSessionData.Random
                    };

                    wi2cMasterAcknowledgementPacket.SetFromByteArray(ackPacketBytes);

                    wi2cMasterCommand.AcknowledgementPacket = wi2cMasterAcknowledgementPacket;
                }
                catch (Exception e)
                {
                    throw;
                }
                
            }

            return true;
        }

        private void InitNotificationReceived()
        {
            _readCharacteristic.NotificationReceived -= ReadCharacteristicOnNotificationReceived;
            _readCharacteristic.NotificationReceived += ReadCharacteristicOnNotificationReceived;
        }

        private void ReadCharacteristicOnNotificationReceived(object sender, NotificationReceivedEventArgs e)
        {
            _data = e.Data;
            _packetResult.Set();
        }
    }
}
