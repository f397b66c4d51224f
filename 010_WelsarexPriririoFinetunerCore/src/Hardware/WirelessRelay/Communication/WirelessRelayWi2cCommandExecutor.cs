/*
 * Sends a batch of wi2c master commands through the relay communicator to one RF transceiver.
 * First, each command packet is stamped with the next packet id from the shared session counter
 * and with the session's device key and random. The batch is then cut into slices no larger than
 * the per-transfer block limit, and each slice is sent as one transfer. Responses are matched to
 * commands by position, and each acknowledgement's id and byte count are checked against its
 * command. Any failure throws, so true comes back only when every slice passed.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Welsarex.Priririo.Finetuner.Core.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;

    public class WirelessRelayWi2cCommandExecutor : IWi2cCommandExecutor
    {
        #region Private Members

        /// <summary>
        /// Shared with the session owner; Execute increments its packet id counter, so ids keep
        /// rising across calls on the same session.
        /// </summary>
        private readonly Wi2cSessionData wi2cSessionData;
        private readonly WirelessRelayRfTransceiver targetRfTransceiver;
        private readonly IWirelessRelayCommunicator wirelessRelayCommunicator;

        #endregion

        #region Contructors
        public WirelessRelayWi2cCommandExecutor(IWirelessRelayCommunicator wirelessRelayCommunicator, WirelessRelayRfTransceiver targetRfTransceiver, Wi2cSessionData wi2cSessionData)
        {
            this.wirelessRelayCommunicator = wirelessRelayCommunicator;
            this.wi2cSessionData = wi2cSessionData;
            this.targetRfTransceiver = targetRfTransceiver;
        }
        #endregion
        #region Methods

        public bool Execute(IEnumerable<Wi2cMasterCommand> wi2cCommands, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The input sequence is enumerated again further down, so it must yield the same
            // command objects both times, or the stamped ids and keys are lost.
            foreach (var wi2cCommand in wi2cCommands)
            {
                // Each packet needs a unique id.
                var bwPacket = wi2cCommand.CommandPacket;
                // Pre-increment: with the counter at 5, three commands get ids 6, 7 and 8, and the
                // counter is left at 8.
                bwPacket.PacketId = ++this.wi2cSessionData.Wi2CPacketId;
                wi2cCommand.CommandPacket.I2cSlaveAesKey = this.wi2cSessionData.DeviceKey;
                wi2cCommand.CommandPacket.Random = this.wi2cSessionData.Random;
            }

            // Each slice is an array of at most the per-transfer limit. Earlier slices are already
            // sent when a later one fails.
            foreach (var command in wi2cCommands.ToArray().Slices(WirelessRelayConstants.WirelessRelayMaximumWi2CTransmissionBlocksPerTransfer, false))
            {
                var commandResponse = wirelessRelayCommunicator.SendWi2cPacket(
                    targetRfTransceiver,
                    command.Select(wi2cCmd => wi2cCmd.CommandPacket).ToList(),
                    cancellationToken,
                    WirelessRelayConstants.BleTransactionTimeout);

                if (!commandResponse.SuccessfullyExecuted)
                {
                    // A transport exception is rethrown as is; without one, the communicator's
                    // error code becomes the message.
                    throw commandResponse.Exception ?? new InvalidOperationException(commandResponse.ErrorCode.ToString());
                }
                
                var response = commandResponse.Response;
                var wi2CResponses = response.Wi2cResponses;
                // The position matching below needs exactly one response per command in the slice.
                if (wi2CResponses.Count != command.Length)
                {
                    throw new InvalidOperationException($"Failure : Wi2C device can only ack {command.Length} wi2c commands. Got {wi2CResponses.Count} wi2c responses. check transport type.");
                }

                for (var i = 0; i < wi2CResponses.Count; i++)
                {
                    // A fresh acknowledgement packet per response, given the session key and
                    // random before it parses the raw bytes.
                    var masterAckPacket = new Wi2cMasterAcknowledgementPacket()
                    {
                        I2cSlaveAesKey = wi2cSessionData.DeviceKey,
                        Random = wi2cSessionData.Random
                    };
                    try
                    {
                        masterAckPacket.SetFromByteArray(wi2CResponses[i]);
                        // Only transmitter and receiver commands get id and count checks; any
                        // other packet type only has to parse.
                        switch (command[i].CommandPacket)
                        {
                            case Wi2cMasterTransmitterCommandPacket masterTranPacket:
                                if (masterTranPacket.PacketId != masterAckPacket.PacketId)
                                {
                                    throw new InvalidOperationException("Failed : Packet id / Sequence Id mismatch");
                                }

                                if (masterTranPacket.NumberOfBytesToWrite != masterAckPacket.NumberOfAcknowledgementsOrBytesRead)
                                {
                                    throw new InvalidOperationException($"Failed : Number of bytes transmitted mismatch");
                                }

                                break;
                            case Wi2cMasterReceiverCommandPacket masterRecPac:
                                if (masterRecPac.PacketId != masterAckPacket.PacketId)
                                {
                                    throw new InvalidOperationException("Failed : Packet id / Sequence Id mismatch");
                                }

                                if (masterRecPac.NumberOfBytesToRead != masterAckPacket.NumberOfAcknowledgementsOrBytesRead)
                                {
                                    throw new InvalidOperationException($"Failed : Number of bytes transmitted mismatch");
                                }

                                break;
                        }

                        
                        // Stored only after the checks pass, so a command that failed keeps no
                        // acknowledgement from this call.
                        command[i].AcknowledgementPacket = masterAckPacket;
                    }
                    catch (Exception e)
                    {
                        // Logged and rethrown with the original stack; the remaining responses and
                        // slices are then skipped.
                        PortableLogger.Instance.Debug(GetType().Name, " (wi2C Response error) " + e.Message);
                        throw;
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
