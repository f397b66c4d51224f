using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Encryption;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    /// <summary>
    /// The AudioLink relay over its connection (SPP or external accessory): Open connects,
    /// authenticates with the key of its serial number and reads its settings; then the data
    /// models, remote control commands and Wi2c sessions to the processor of each side go through it.
    /// </summary>
    public class WirelessRelay : BaseHardware, IWirelessRelay, IAutoRefresh
    {
        private readonly IService _serviceHost;
        private IConnection _connection;
        private IWirelessRelayCommunicator _communicator;
        /// <summary>
        /// Null while closed; GetProcessorId then gives null and GetTransceiver gives Both.
        /// </summary>
        private WirelessRelaySettingsResponsePayload _settings;
        private ConnectionState _connectionState = ConnectionState.Disconnected;
        private int _autoRefreshInterval;
        private Timer _autoRefreshTimer;

        public WirelessRelay(IService serviceHost)
            : base(WirelessRelayConstants.WirelessRelayQualifiedName)
        {
            _serviceHost = serviceHost ?? throw new ArgumentNullException(nameof(serviceHost));
        }

        public event EventHandler<DataChangedEventArgs> DataChanged;

        public string PhysicalAddress { get; private set; }

        public ConnectionState ConnectionState
        {
            get => _connectionState;
            private set
            {
                // PropertyChanged is raised only on a real change, so repeated Close calls stay
                // silent.
                if (_connectionState == value)
                    return;
                _connectionState = value;
                OnPropertyChanged(nameof(ConnectionState));
            }
        }

        /// <summary>
        /// The data models ReadData fills; WriteData takes only the streaming one.
        /// </summary>
        public IEnumerable<Type> SupportedTypes => new[]
        {
            typeof(IWirelessRelayDeviceInformation), typeof(IWirelessRelayStateInformation),
            typeof(IWirelessRelayProcessorsInformation), typeof(WirelessRelayStreamingInformation)
        };

        /// <summary>
        /// Milliseconds between announcements that the state may have changed (DataChanged for
        /// IWirelessRelayStateInformation); 0 stops them.
        /// </summary>
        public int AutoRefreshInterval
        {
            get => _autoRefreshInterval;
            set
            {
                _autoRefreshInterval = value;
                // The previous timer is disposed before a new one is made, so the old interval
                // stops.
                _autoRefreshTimer?.Dispose();
                // Zero or less means no timer; 1000 fires first after one second and then every
                // second. The callback runs on a thread-pool thread, asks the relay nothing and
                // announces only while connected.
                _autoRefreshTimer = value > 0
                    ? new Timer(_ => { if (ConnectionState == ConnectionState.Connected) DataChanged?.Invoke(this, new DataChangedEventArgs(typeof(IWirelessRelayStateInformation))); }, null, value, value)
                    : null;
            }
        }

        public async Task Open(IEndpoint endpoint, AuthDeviceType authDeviceType, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (endpoint == null)
                throw new ArgumentNullException(nameof(endpoint));

            // Any earlier connection is closed first, so Open can be called again on the same
            // instance.
            Close();
            ConnectionState = ConnectionState.Connecting;
            try
            {
                // A descriptor of any other type counts as a failure to open the underlying
                // connection.
                var descriptor = new WirelessRelayConnectionFactory(_serviceHost).Create(endpoint) as ConnectionDescriptor
                                 ?? throw new WirelessRelayOpenException(WirelessRelayOpenFailureErrorCode.FailedToOpenUnderlyingConnection);
                try
                {
                    await descriptor.OpenConnectionTask(cancellationToken);
                }
                catch (Exception e)
                {
                    // The connection is not in _connection yet, so Close would miss it and it is
                    // disposed here.
                    descriptor.Connection?.Dispose();
                    throw new WirelessRelayOpenException(WirelessRelayOpenFailureErrorCode.FailedToOpenUnderlyingConnection, e);
                }

                // From here this instance owns the connection, and the outer catch releases it
                // through Close.
                _connection = descriptor.Connection;
                _communicator = new WirelessRelayCommunicator(_connection);
                PhysicalAddress = endpoint.UniqueAddress;

                // The serial number has to come first because the key is looked up by it.
                var serialNumber = Expect(_communicator.GetSerialNumber(cancellationToken), WirelessRelayOpenFailureErrorCode.FailedToCommunicate).SerialNumber;

                byte[] key;
                try
                {
                    // Any exception from the key lookup, cancellation included, becomes
                    // FailedToRetrieveKey.
                    key = await _serviceHost.FindServices<IWirelessRelayKeyGenerator>().GetWirelessRelayKey(serialNumber, cancellationToken, authDeviceType);
                }
                catch (Exception e)
                {
                    throw new WirelessRelayOpenException(WirelessRelayOpenFailureErrorCode.FailedToRetrieveKey, e);
                }

                var challenge = Expect(_communicator.AuthenticateChallengeRequest(authDeviceType, cancellationToken), WirelessRelayOpenFailureErrorCode.FailedToAuthenticate);
                // When the relay reports authentication as not possible, no answer is sent and
                // opening goes on to the settings.
                if (challenge.AuthenticationPossible)
                {
                    // The answer is the challenge encrypted with the relay key.
                    var hash = new Aes128Ecb { Key = key }.Encrypt(challenge.AuthenticationRandomNumber);
                    // A reply that arrives but reports failure still ends the open with
                    // FailedToAuthenticate.
                    if (!Expect(_communicator.Authenticate(hash, cancellationToken), WirelessRelayOpenFailureErrorCode.FailedToAuthenticate).AuthenticationSuccessful)
                        throw new WirelessRelayOpenException(WirelessRelayOpenFailureErrorCode.FailedToAuthenticate);
                }

                // Settings are read before Connected is set, so transceiver and id lookups have
                // data once the state changes.
                _settings = Expect(_communicator.GetSettings(cancellationToken), WirelessRelayOpenFailureErrorCode.FailedToRetrieveDeviceInformation);
                ConnectionState = ConnectionState.Connected;
            }
            catch (Exception)
            {
                // Any failure, cancellation included, leaves the instance Disconnected with
                // nothing held; the exception is rethrown unchanged.
                Close();
                throw;
            }
        }

        /// <summary>
        /// Also works when already closed. The auto-refresh timer keeps running but announces
        /// nothing while disconnected; Dispose stops it.
        /// </summary>
        public void Close()
        {
            // The communicator goes before the connection it uses.
            _communicator?.Dispose();
            _communicator = null;
            _connection?.Close();
            _connection?.Dispose();
            _connection = null;
            _settings = null;
            ConnectionState = ConnectionState.Disconnected;
        }

        public int? GetProcessorId(ProcessorSide side)
        {
            switch (side)
            {
                case ProcessorSide.Left:
                    // An id comes back only for a paired side, and is null before Open or after
                    // Close.
                    return _settings?.LeftProcessorPaired == true ? _settings.LeftProcessorId : (int?)null;
                case ProcessorSide.Right:
                    return _settings?.RightProcessorPaired == true ? _settings.RightProcessorId : (int?)null;
                default:
                    // Any other side value has no processor id.
                    return null;
            }
        }

        /// <summary>
        /// Failures from the relay are stored in command.InnerException instead of being thrown;
        /// the result is what command.SuccessfullyExecuted makes of that.
        /// </summary>
        public bool SendRemoteControlCommand(ProcessorSide side, RemoteControlCommandBase command, CancellationToken cancellationToken = default(CancellationToken), int timeout = WirelessRelayConstants.DefaultRemoteControlCommandTimeout)
        {
            try
            {
                var response = Communicator.SendRemoteControlCommand(GetTransceiver(side), command.RemoteControlCommand, true, false, cancellationToken, timeout);
                if (!response.SuccessfullyExecuted || response.Response == null)
                    throw response.Exception ?? new InvalidOperationException(response.ErrorCode.ToString());

                var payload = response.Response;
                // The response fields are copied even when the return code below counts as a
                // failure.
                command.ReturnCode = payload.ReturnCode;
                command.EepromWriteOk = payload.EepromWriteOk;
                command.I2Creq = payload.I2Creq;
                command.AudPri = payload.AudPri;
                command.AsicStatus = payload.AsicStatus;
                switch (payload.ReturnCode)
                {
                    // These codes, end of range and same as last included, count as carried out;
                    // any other code sets an InnerException named after it.
                    case RemoteControlCommandReturnCode.FunctionAccepted:
                    case RemoteControlCommandReturnCode.FunctionNotPossibleEndOfRange:
                    case RemoteControlCommandReturnCode.FunctionNotPossibleSameAsLast:
                    case RemoteControlCommandReturnCode.FunctionAcceptedAsicNotUpdated:
                    case RemoteControlCommandReturnCode.AuxiliarySwitchOperatedAsicNotUpdated:
                    case RemoteControlCommandReturnCode.AsicUpdated:
                        command.InnerException = null;
                        break;
                    default:
                        command.InnerException = new InvalidOperationException(payload.ReturnCode.ToString());
                        break;
                }
            }
            catch (Exception e)
            {
                command.InnerException = e;
            }

            return command.SuccessfullyExecuted;
        }

        public Task<IMedicalDevice> GetProcessorData(ProcessorSide processorSide, byte[] processorKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Checked before the task starts, so an unpaired side, or a relay never opened, throws
            // at the call itself.
            var processorId = GetProcessorId(processorSide) ?? throw new InvalidOperationException($"No processor is paired on side {processorSide}.");
            var processorFactory = _serviceHost.FindService<IProcessorFactory>() ?? throw new InvalidOperationException($"{nameof(IProcessorFactory)} is required.");
            // Every session the reader needs is opened through CreateWi2cSession with this side
            // and key.
            var reader = new FinetunerProcessorReader(new SessionCreator(this, processorSide, processorKey), processorFactory);

            // The read runs on the thread pool; cancelling before it starts cancels the task.
            return Task.Run(() => (IMedicalDevice)reader.Read(processorId, cancellationToken), cancellationToken);
        }

        public IProcessorI2cSession CreateWi2cSession(ProcessorSide side, byte[] processorKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Taken once, so the stop action uses this communicator even if the relay is later
            // closed or reopened.
            var communicator = Communicator;
            var transceiver = GetTransceiver(side);
            WirelessRelayCommunicatorResponse<StartWi2cSessionResponsePayload> response = null;
            // Up to DefaultMaximumStartWi2CSessionRetries attempts in all, stopping at the first
            // answer that carries a payload.
            for (var attempt = 0; attempt < WirelessRelayConstants.DefaultMaximumStartWi2CSessionRetries; attempt++)
            {
                response = communicator.StartWi2cSession(transceiver, cancellationToken);
                if (response.SuccessfullyExecuted && response.Response != null)
                    break;
            }

            // With a limit of zero, response stays null and an InvalidOperationException is
            // thrown; otherwise the last attempt's exception is passed on when there is one.
            if (response?.SuccessfullyExecuted != true || response.Response == null)
                throw response?.Exception ?? new InvalidOperationException($"Wi2c session could not be started: {response?.ErrorCode}");

            // The processor key and this session's random number go together into handling each
            // Wi2c packet.
            var sessionData = new Wi2cSessionData { DeviceKey = processorKey, Random = response.Response.Random };
            var executor = new Wi2cSequenceExecutor(new WirelessRelayWi2cCommandExecutor(communicator, transceiver, sessionData));

            // Stopping goes to the same transceiver that was chosen at start.
            return new WirelessRelayWi2cSession(executor, () => communicator.StopWi2cSession(transceiver));
        }

        public async Task<bool> ReadData(IData model, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // The relay is queried on the thread pool; each matching model makes its own request.
            return await Task.Run(() =>
            {
                var communicator = Communicator;
                foreach (var information in model.FindServices<IWirelessRelayDeviceInformation>())
                {
                    // A failure throws WirelessRelayOpenException with FailedToCommunicate, as in
                    // Open.
                    var serial = Expect(communicator.GetSerialNumber(cancellationToken), WirelessRelayOpenFailureErrorCode.FailedToCommunicate);
                    information.SerialNumber = serial.SerialNumber.AsHexString(string.Empty);
                    information.HardwareRevision = serial.HardwareRevision.ToString();
                    // Major 1, minor 4, build 12 gives "1.4.12".
                    information.FirmwareRevision = $"{serial.StmFirmwareRevisionMajor}.{serial.StmFirmwareRevisionsMinor}.{serial.StmFirmwareBuildNumber}";
                }

                foreach (var information in model.FindServices<IWirelessRelayStateInformation>())
                {
                    var response = communicator.GetState(cancellationToken);
                    var state = Expect(response, WirelessRelayOpenFailureErrorCode.FailedToCommunicate);
                    information.BatteryLevel = state.BatteryLevel;
                    information.ChargingState = state.ChargingState;
                    // The streaming and controller states come from the response header, not the
                    // payload.
                    information.AudioStreaming = response.AudioStreaming;
                    information.WirelessRelayState = response.StateMainController;
                    // A side on transceiver B reads NRF B; every other assignment, Both included,
                    // reads NRF A.
                    information.LeftProcessorNrfState = GetTransceiver(ProcessorSide.Left) == WirelessRelayRfTransceiver.B ? response.StateNrfB : response.StateNrfA;
                    information.RightProcessorNrfState = GetTransceiver(ProcessorSide.Right) == WirelessRelayRfTransceiver.B ? response.StateNrfB : response.StateNrfA;
                }

                var processors = model.FindServices<IWirelessRelayProcessorsInformation>().ToList();
                var streaming = model.FindServices<WirelessRelayStreamingInformation>().ToList();
                // One settings request serves all processor and streaming models and also
                // refreshes the cache that transceiver lookups use.
                if (processors.Count + streaming.Count > 0)
                {
                    _settings = Expect(communicator.GetSettings(cancellationToken), WirelessRelayOpenFailureErrorCode.FailedToCommunicate);
                }

                // The lists are non-empty only when the request above ran, so _settings has just
                // been set here.
                foreach (var information in processors)
                {
                    information.LeftProcessorPaired = _settings.LeftProcessorPaired;
                    information.LeftProcessorId = _settings.LeftProcessorId;
                    information.LeftProcessorAssignedRfTransceiver = _settings.LeftProcessorAssignedRfTransceiver;
                    information.RightProcessorPaired = _settings.RightProcessorPaired;
                    information.RightProcessorId = _settings.RightProcessorId;
                    information.RightProcessorAssignedRfTransceiver = _settings.RightProcessorAssignedRfTransceiver;
                }

                foreach (var information in streaming)
                {
                    var settings = _settings.StreamingSettings;
                    information.HfpMixExt = settings.HfpMixExt;
                    information.HfpSideConfiguration = settings.HfpSideConfiguration;
                    information.AnalogMixExt = settings.AnalogMixExt;
                    information.AnalogSideConfiguration = settings.AnalogSideConfiguration;
                    information.MicMixExt = settings.MicMixExt;
                    information.MicSideConfiguration = settings.MicSideConfiguration;
                }

                // Either returns true or throws; false never comes from this lambda.
                return true;
            }, cancellationToken);
        }

        /// <summary>
        /// Only the streaming settings can be written; false for a model without them.
        /// </summary>
        public async Task<bool> WriteData(IData model, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var information = model.FindService<WirelessRelayStreamingInformation>();
            if (information == null)
                return false;

            var settings = new WirelessRelayStreamingSettings
            {
                HfpMixExt = information.HfpMixExt,
                HfpSideConfiguration = information.HfpSideConfiguration,
                AnalogMixExt = information.AnalogMixExt,
                AnalogSideConfiguration = information.AnalogSideConfiguration,
                MicMixExt = information.MicMixExt,
                MicSideConfiguration = information.MicSideConfiguration
            };

            // The relay answers with its full settings, which replace the cache, so the paired ids
            // and transceivers are refreshed too.
            var response = await Task.Run(() => Communicator.SetStreamingConfiguration(settings, cancellationToken), cancellationToken);
            // An answer without success or payload gives false and leaves the cache as it was.
            if (!response.SuccessfullyExecuted || response.Response == null)
                return false;

            _settings = response.Response;
            // Announced only after the relay has confirmed the write.
            DataChanged?.Invoke(this, new DataChangedEventArgs(typeof(WirelessRelayStreamingInformation)));
            return true;
        }

        public void Dispose()
        {
            // The timer is stopped before closing, so no announcement follows the close.
            _autoRefreshTimer?.Dispose();
            _autoRefreshTimer = null;
            Close();
        }

        /// <summary>
        /// Every relay call goes through here, so use before Open or after Close throws
        /// InvalidOperationException.
        /// </summary>
        private IWirelessRelayCommunicator Communicator => _communicator ?? throw new InvalidOperationException("The wireless relay is not open.");

        /// <summary>
        /// The transceiver the relay assigned to the processor of that side; Both when not known.
        /// </summary>
        private WirelessRelayRfTransceiver GetTransceiver(ProcessorSide side)
        {
            var transceiver = side == ProcessorSide.Left ? _settings?.LeftProcessorAssignedRfTransceiver
                            : side == ProcessorSide.Right ? _settings?.RightProcessorAssignedRfTransceiver : null;

            // NotSet, a side other than left or right, and no cached settings all give Both.
            return transceiver == null || transceiver == WirelessRelayRfTransceiver.NotSet ? WirelessRelayRfTransceiver.Both : transceiver.Value;
        }

        /// <summary>
        /// Turns a failed or payload-less response into WirelessRelayOpenException with the given
        /// code, keeping the underlying exception when there is one.
        /// </summary>
        private static T Expect<T>(WirelessRelayCommunicatorResponse<T> response, WirelessRelayOpenFailureErrorCode errorCode) where T : Common.Packet.BasePacket
        {
            if (response.SuccessfullyExecuted && response.Response != null)
                return response.Response;

            throw new WirelessRelayOpenException(errorCode, response.Exception ?? new InvalidOperationException(response.ErrorCode.ToString()));
        }

        /// <summary>
        /// Binds side and key so the processor reader can open Wi2c sessions on demand.
        /// </summary>
        private sealed class SessionCreator : IProcessorI2cSessionCreator
        {
            private readonly WirelessRelay _relay;
            private readonly ProcessorSide _side;
            private readonly byte[] _key;

            public SessionCreator(WirelessRelay relay, ProcessorSide side, byte[] key)
            {
                _relay = relay;
                _side = side;
                _key = key;
            }

            /// <summary>
            /// Each call starts a new session on the relay.
            /// </summary>
            public IProcessorI2cSession Create(CancellationToken cancellationToken = default(CancellationToken)) => _relay.CreateWi2cSession(_side, _key, cancellationToken);
        }
    }
}
