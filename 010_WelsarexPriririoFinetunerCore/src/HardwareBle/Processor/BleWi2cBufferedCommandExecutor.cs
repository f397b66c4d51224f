/*
 * Sends Wi2c command packets over a BLE write characteristic in batches and matches notifications
 * from a read characteristic back to them. Execute stamps each command in a batch with the next
 * packet id, the device key and the random value from the shared session data. It registers a
 * completion source under that id, writes the whole batch without waiting, then waits for each
 * result in send order and decodes it. The notification handler completes those sources either by
 * packet id or, for 4-byte ACK/NAK replies, by the lowest pending id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Common;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    public class BleWi2cBufferedCommandExecutor : IWi2cCommandExecutor
    {
        /// <summary>
        /// Packet timeout in milliseconds.
        /// </summary>
        public const int Timeout = 5000;

        private readonly Wi2cSessionData _wi2cSessionData;
        private readonly ICharacteristic _writeCharacteristic;
        private readonly ICharacteristic _readCharacteristic;
        private readonly int _chunkSize;

        private readonly ManualResetEvent _packetResult = new ManualResetEvent(false);
        /// <summary>
        /// Keyed by packet id and holds only the current batch, because each batch clears it before
        /// registering its own commands.
        /// </summary>
        private readonly ConcurrentDictionary<long, TaskCompletionSource<byte[]>> _results = new ConcurrentDictionary<long, TaskCompletionSource<byte[]>>();

        private readonly ManualResetEvent _sessionEnd = new ManualResetEvent(false);
        
        public BleWi2cBufferedCommandExecutor(Wi2cSessionData wi2cSessionData, ICharacteristic writeCharacteristic, ICharacteristic readCharacteristic, int chunkSize = 4)
        {
            _wi2cSessionData = wi2cSessionData;
            _writeCharacteristic = writeCharacteristic;
            _readCharacteristic = readCharacteristic;
            _chunkSize = chunkSize;
            // Detaching before attaching keeps this instance subscribed only once.
            readCharacteristic.NotificationReceived -= ReadCharacteristicOnNotificationReceived;
            readCharacteristic.NotificationReceived += ReadCharacteristicOnNotificationReceived;
        }

        public bool Execute(IEnumerable<Wi2cMasterCommand> wi2cCommands, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Each pass takes up to _chunkSize commands, so 10 commands with a chunk size of 4
                // go out in batches of 4, 4 and 2. The sequence is enumerated again for each
                // batch, so it must yield the same command objects every time.
                while (wi2cCommands.Any())
                {
                    var commandsBatch = wi2cCommands.Take(_chunkSize);
                    wi2cCommands = wi2cCommands.Skip(_chunkSize);
                    _results.Clear();

                    foreach (var wi2cMasterCommand in commandsBatch )
                    {
                        // Packet ids live in the shared session data and grow by 4 per command:
                        // with a starting id of 100, a batch of three gets 104, 108 and 112, and
                        // the next batch continues from 112.
                        wi2cMasterCommand.CommandPacket.PacketId = _wi2cSessionData.Wi2CPacketId += 4;
                        wi2cMasterCommand.CommandPacket.I2cSlaveAesKey = _wi2cSessionData.DeviceKey;
                        wi2cMasterCommand.CommandPacket.Random = _wi2cSessionData.Random;

                        var taskCompletionSource = new TaskCompletionSource<byte[]>();
                        _results.AddOrUpdate(wi2cMasterCommand.CommandPacket.PacketId, taskCompletionSource, (l, source) => taskCompletionSource);

                        var packet = new byte[Constants.MaxByteSize + 11];
                        // The first 4 bytes of the serialized packet are skipped, and the next
                        // MaxByteSize + 11 bytes are sent.
                        Buffer.BlockCopy(wi2cMasterCommand.CommandPacket.AsByteArray, 4, packet,  0, Constants.MaxByteSize + 11);
                        
                        _sessionEnd.Reset();
                        _writeCharacteristic.WriteData(packet, WriteType.WithoutResponse, Constants.Timeout, cancellationToken);
                    }

                    foreach (var wi2cMasterCommand in commandsBatch)
                    {
                        if (!_results.TryGetValue(wi2cMasterCommand.CommandPacket.PacketId, out var result))
                            throw new Exception("PacketId missing");

                        // Each result is awaited for FdtCommon.AckPacketSize * 5 milliseconds; a
                        // missing reply raises TimeoutException and abandons the rest of the call.
                        if (!result.Task.Wait(FdtCommon.AckPacketSize * 5))
                            throw new TimeoutException("Ack timeout");

                        var response = result.Task.Result;
                        var ackPacketBytes = new byte[Constants.MaxByteSize + 11 + 6]; // + command header length

                        // A 4-byte reply whose first byte matches none of the known codes falls
                        // through to the length check below and is rejected there.
                        if (response.Length == 4)// ACK or NAK single byte response
                        {
                            var errorCode = response[0];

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

                        if (response.Length != 27)
                        {
                            // ACK has fixed length of 26 byte. Every other packet is interpreted as InsufficientData.
                            throw new InvalidOperationException("Invalid data length received");
                        }

                        // The 27 reply bytes go after a 4-byte gap, which mirrors the 4 bytes
                        // skipped when sending, and they are decoded with the same key and random
                        // value as the command.
                        Buffer.BlockCopy(response, 0, ackPacketBytes, 4, 27);
                        var wi2cMasterAcknowledgementPacket = new Wi2cMasterAcknowledgementPacket
                        {
                            I2cSlaveAesKey = _wi2cSessionData.DeviceKey,
                            Random = _wi2cSessionData.Random
                        };

                        wi2cMasterAcknowledgementPacket.SetFromByteArray(ackPacketBytes);

                        wi2cMasterCommand.AcknowledgementPacket = wi2cMasterAcknowledgementPacket;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                throw;
            }
        }
        
        private void ReadCharacteristicOnNotificationReceived(object sender, NotificationReceivedEventArgs e)
        {
            // An ACK or NAK carries no packet id; it answers the oldest command still waiting.
            if (e.Data.Length == 4)
            {
                // Ids only grow within a batch, so the lowest pending id is the oldest command
                // still waiting; if nothing is pending, Value is null and the reply is dropped.
                _results.Where(r => !r.Value.Task.IsCompleted).OrderBy(r => r.Key).FirstOrDefault().Value?.TrySetResult(e.Data);
                return;
            }

            // The first 15 bytes are reversed and the packet id is read from the first 4 bytes of
            // the reversed copy, which are the last 4 of those 15.
            var rev = new byte[15];
            Buffer.BlockCopy(e.Data, 0, rev, 0, rev.Length);
            rev = rev.Reverse().ToArray();

            // BitConverter uses the machine's byte order; on a little-endian machine this reads
            // bytes 11 to 14 of the notification with byte 11 as the most significant.
            var packetId = BitConverter.ToUInt32(rev, 0);
            // Replies whose id does not belong to the current batch are ignored.
            if (!_results.TryGetValue(packetId, out var _))
            {
                return;
            }
            
            _results[packetId].SetResult(e.Data);
        }
    }
}
