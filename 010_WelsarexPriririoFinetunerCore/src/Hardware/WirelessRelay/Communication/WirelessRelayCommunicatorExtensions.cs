/*
 * Builds typed request and response calls on top of IWirelessRelayCommunicator. Each public
 * extension method builds one command payload, wraps it into a WirelessRelayCommandPacket and
 * hands it to SendPacketAndHandleResponse. That helper sends the packet, waits for the reply and
 * copies the reply's payload, error code, controller and transceiver states and streaming flag
 * into a WirelessRelayCommunicatorResponse<T>. Failures during the send or wait are stored on the
 * result's Exception instead of propagating, so callers check SuccessfullyExecuted. Relay-level
 * commands are wrapped without a transceiver, while remote-control and WI2C commands name the
 * target RF transceiver. The WI2C methods follow start, then send, then stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public static class WirelessRelayCommunicatorExtensions
    {
        /// <summary>
        /// Default wait passed to SendPacketWaitForResponse for system commands, in the
        /// milliseconds unit the other methods document. Remote control defaults to 1000 instead,
        /// and WI2C start and send default to 3000.
        /// </summary>
        private const int SystemCommandTimeout = 1500;

        /// <summary>
        /// Get the serial number from the connected Wireless Relay.
        /// </summary>
        /// <param name="communicator">The connected communicator.</param>
        /// <param name="timeout">Optional timeout.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static WirelessRelayCommunicatorResponse<SerialNumberResponsePayload> GetSerialNumber(this IWirelessRelayCommunicator communicator,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            // Commands for the relay itself use the parameterless encapsulation. cancellationToken
            // comes before timeout in every signature here, so a caller who wants a custom timeout
            // must either name it or also pass a token.
            WirelessRelayCommandPacket commandPacket = new GetSerialNumberCommandPayload().EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<SerialNumberResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// Returns the challenge payload for the given device type. Authenticate below sends a hash
        /// value, but nothing in this class ties the two calls together or checks their order.
        /// </summary>
        public static WirelessRelayCommunicatorResponse<AuthenticationChallengeResponsePayload> AuthenticateChallengeRequest(this IWirelessRelayCommunicator communicator, AuthDeviceType deviceType,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            WirelessRelayCommandPacket commandPacket = new AuthenticationChallengeRequestCommandPayload(deviceType).EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<AuthenticationChallengeResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// The hashValue array goes to the payload constructor as is; its length and content are
        /// not checked here.
        /// </summary>
        public static WirelessRelayCommunicatorResponse<AuthenticationResponsePayload> Authenticate(this IWirelessRelayCommunicator communicator, byte[] hashValue, CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            WirelessRelayCommandPacket commandPacket = new AuthenticationCommandPayload(hashValue).EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<AuthenticationResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// Retrieve state of the Wireless Relay.
        /// </summary>
        /// <param name="communicator">The connected communicator.</param>
        /// <param name="timeout">Optional timeout.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static WirelessRelayCommunicatorResponse<WirelessRelayStateResponsePayload> GetState(this IWirelessRelayCommunicator communicator,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            WirelessRelayCommandPacket commandPacket = new GetWirelessRelayStateCommandPayload().EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<WirelessRelayStateResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// Retrieve current settings applied to the Wireless Relay.
        /// </summary>
        /// <param name="communicator">The connected communicator.</param>
        /// <param name="timeout">Optional timeout.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static WirelessRelayCommunicatorResponse<WirelessRelaySettingsResponsePayload> GetSettings(this IWirelessRelayCommunicator communicator,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            WirelessRelayCommandPacket commandPacket = new GetWirelessRelaySettingsCommandPayload().EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<WirelessRelaySettingsResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// Remote control data
        /// </summary>
        /// <param name="communicator">The communicator</param>
        /// <param name="targetRfTransceiver">The target transceiver</param>
        /// <param name="command">The remote control command</param>
        /// <param name="longResponse">True if long response requested</param>
        /// <param name="ledSuppress">True to block status LED at sides</param>
        /// <param name="timeout">The optional timeout in milliseconds.</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        public static WirelessRelayCommunicatorResponse<RemoteControlResponsePayload> SendRemoteControlCommand(this IWirelessRelayCommunicator communicator,
            WirelessRelayRfTransceiver targetRfTransceiver, RemoteControlCommand command, bool longResponse = true, bool ledSuppress = false,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = 1000)
        {
            // The payload carries the command together with the longResponse and ledSuppress
            // flags. The transceiver overload of the encapsulation addresses the packet to the
            // chosen RF transceiver.
            WirelessRelayCommandPacket commandPacket =
                new SendRemoteControlCommandPayload(command, longResponse, ledSuppress).EncapsulateToWirelessRelayCommandPacket(targetRfTransceiver);

            return SendPacketAndHandleResponse<RemoteControlResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// Starts an WI2C session.
        /// </summary>
        /// <param name="communicator">The communicator.</param>
        /// <param name="targetRfTransceiver">The target transceiver.</param>
        /// <param name="timeout">The optional timeout in milliseconds.</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <exception cref="WirelessRelayException">If communication failed.</exception>
        public static WirelessRelayCommunicatorResponse<StartWi2cSessionResponsePayload> StartWi2cSession(this IWirelessRelayCommunicator communicator,
            WirelessRelayRfTransceiver targetRfTransceiver, CancellationToken cancellationToken = default(CancellationToken), int timeout = 3000)
        {
            // The doc of SendWi2cPacket expects a session started here on the same transceiver.
            // The default wait of 3000 is twice the system-command default.
            WirelessRelayCommandPacket commandPacket = new StartWi2cSessionCommandPayload().EncapsulateToWirelessRelayCommandPacket(targetRfTransceiver);

            return SendPacketAndHandleResponse<StartWi2cSessionResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// Sends one or more WI2C commands to the already started session.
        /// </summary>
        /// <param name="communicator">The communicator.</param>
        /// <param name="wi2cPackets">The WI2C commands.</param>
        /// <param name="targetRfTransceiver">The target transceiver.</param>
        /// <param name="timeout">The optional timeout in milliseconds.</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <exception cref="WirelessRelayException">If communication failed.</exception>
        public static WirelessRelayCommunicatorResponse<Wi2cPacketResponsePayload> SendWi2cPacket(this IWirelessRelayCommunicator communicator,
            WirelessRelayRfTransceiver targetRfTransceiver, List<BaseWi2CPacket> wi2cPackets,
            CancellationToken cancellationToken = default(CancellationToken), int timeout = 3000)
        {
            // Each WI2C packet is serialized with AsByteArray and the arrays keep the list's
            // order, so the commands are packed in the order given. A null list makes Select throw
            // ArgumentNullException here, outside the helper's try block, so that exception
            // reaches the caller instead of the result's Exception.
            WirelessRelayCommandPacket commandPacket =
                new SendWi2cPacketCommandPayload(wi2cPackets.Select(packet => packet.AsByteArray).ToList()).EncapsulateToWirelessRelayCommandPacket(targetRfTransceiver);

            return SendPacketAndHandleResponse<Wi2cPacketResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        ///  Stops an Wi2c session.
        /// </summary>
        /// <param name="communicator">The communicator.</param>
        /// <param name="targetRfTransceiver">The target transceiver.</param>
        /// <param name="timeout">The optional timeout in milliseconds.</param>
        /// <param name="cancellationToken">Optional cancellation token.</param>
        /// <exception cref="WirelessRelayException">If communication failed.</exception>
        public static WirelessRelayCommunicatorResponse<WirelessRelayStateResponsePayload> StopWi2cSession(this IWirelessRelayCommunicator communicator,
            WirelessRelayRfTransceiver targetRfTransceiver, CancellationToken cancellationToken = default(CancellationToken), int timeout = SystemCommandTimeout)
        {
            // Closes the session opened by StartWi2cSession. The reply is read as a relay state
            // payload, not a WI2C payload, and the shorter system-command timeout applies.
            WirelessRelayCommandPacket commandPacket = new StopWi2cSessionCommandPayload().EncapsulateToWirelessRelayCommandPacket(targetRfTransceiver);
            return SendPacketAndHandleResponse<WirelessRelayStateResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// The reply is read as a state payload, the same type StopWi2cSession and GetState use.
        /// </summary>
        public static WirelessRelayCommunicatorResponse<WirelessRelayStateResponsePayload> SetMixExtFlag(this IWirelessRelayCommunicator communicator, bool mixExtFlag,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            WirelessRelayCommandPacket commandPacket = new SetMixExtFlagCommandPayload(mixExtFlag).EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<WirelessRelayStateResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// This setter and SetStreamingConfiguration read the reply as a settings payload, the type
        /// GetSettings returns.
        /// </summary>
        public static WirelessRelayCommunicatorResponse<WirelessRelaySettingsResponsePayload> SetProcessorId(this IWirelessRelayCommunicator communicator, int processorId, AudioProcessorSide side,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            WirelessRelayCommandPacket commandPacket = new SetAudioProcessorIdPayload(processorId, side).EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<WirelessRelaySettingsResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// The settings object goes to the payload constructor whole; nothing is validated here.
        /// </summary>
        public static WirelessRelayCommunicatorResponse<WirelessRelaySettingsResponsePayload> SetStreamingConfiguration(this IWirelessRelayCommunicator communicator,
            WirelessRelayStreamingSettings streamingSettings,
            CancellationToken cancellationToken = default (CancellationToken), int timeout = SystemCommandTimeout)
        {
            WirelessRelayCommandPacket commandPacket = new SetStreamingConfigurationCommandPayload(streamingSettings).EncapsulateToWirelessRelayCommandPacket();
            return SendPacketAndHandleResponse<WirelessRelaySettingsResponsePayload>(communicator, commandPacket, timeout, cancellationToken);
        }

        /// <summary>
        /// Generic send the command to the wireless relay and create the response.
        /// </summary>
        /// <typeparam name="T">The payload type</typeparam>
        /// <param name="communicator">the target communicator</param>
        /// <param name="commandPacket">the sent command packet</param>
        /// <param name="timeout">waiting time period</param>
        /// <param name="cancellationToken">cancel token</param>
        /// <returns>the created wireless relay response which is type of T</returns>
        private static WirelessRelayCommunicatorResponse<T> SendPacketAndHandleResponse<T>(IWirelessRelayCommunicator communicator, WirelessRelayCommandPacket commandPacket,
            int timeout, CancellationToken cancellationToken) where T : BasePacket
        {
            // The result is created before the try, so it can be returned whether or not the
            // exchange fails. Fields that are never assigned keep their default values.
            WirelessRelayCommunicatorResponse<T> communicatorResponse = new WirelessRelayCommunicatorResponse<T>();

            try
            {
                // An already-cancelled token stops the call here, before anything is sent. The
                // OperationCanceledException is caught below and stored like any other failure.
                cancellationToken.ThrowIfCancellationRequested();

                // Sends and waits using the given timeout and token. Any exception raised here
                // skips all of the assignments below, so the result then carries only Exception.
                WirelessRelayResponsePacket responsePacket = communicator.SendPacketWaitForResponse(commandPacket, timeout, cancellationToken);

                // FindPayloadType picks the payload of type T out of the response packet. The
                // header fields below are copied after it, so Response and ErrorCode can be
                // checked separately.
                communicatorResponse.Response = responsePacket.FindPayloadType<T>();
                // SuccessfullyExecuted later compares this code against NoError. The state fields
                // below are copied even when the code reports an error.
                communicatorResponse.ErrorCode = responsePacket.ErrorCode;
                communicatorResponse.StateMainController = responsePacket.State;
                communicatorResponse.StateNrfA = responsePacket.StateNrfA;
                communicatorResponse.StateNrfB = responsePacket.StateNrfB;
                communicatorResponse.AudioStreaming = responsePacket.AudioStreaming;
            }
            catch (Exception exception)
            {
                // Every exception type is caught, including cancellation, so a failure in sending,
                // waiting or reading the reply never escapes to the caller. If the failure happens
                // partway through, fields already assigned keep their values.
                communicatorResponse.Exception = exception;
            }

            return communicatorResponse;
        }
    }
}
