/*
 * Connects left and right processors described by descriptor strings, either through a wireless
 * relay or directly over Bluetooth LE, and reads their logging data. SetActiveMedicalDevices first
 * resets whatever is active. It then validates the descriptors and picks the relay or Bluetooth
 * path, keeping the relay, both processors and any Bluetooth command executors in fields until the
 * next reset or Dispose. DeviceEvent is raised for each connect and disconnect. The async wrappers
 * and the logging-data entry point go through a shared action queue, and one cancellation token,
 * cancelled on Dispose, is passed to relay opening, connections, discovery and that queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.DescriptorValidation;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager
{
    /// <inheritdoc cref="IFinetunerMedicalDeviceManager" />
    public class FinetunerMedicalDeviceManager : IFinetunerMedicalDeviceManager
    {
        /// <inheritdoc />
        public event EventHandler<FinetunerDeviceManagerEvent> DeviceEvent;

        /// <summary>
        /// Relay used for the relay path; disposed and set back to null by
        /// ResetActiveMedicalDevices, and also assigned by the relay logging-data path.
        /// </summary>
        private IWirelessRelay wirelessRelay = null;
        private readonly IWirelessRelayFactory wirelessRelayFactory;

        /// <summary>
        /// Active processor per side; stays null when no descriptor was given for that side or, on
        /// the relay path, when the relay reports a different id.
        /// </summary>
        private IProcessor processorLeft = null;
        private IProcessor processorRight = null;
        private readonly IProcessorFactory processorFactory;

        /// <summary>
        /// These three optional services may be null; callers use null-conditional access on them.
        /// </summary>
        private readonly IProcessorBleHandleStorage processorBleHandleStorage;
        private readonly IEnumerable<IProcessorKeyGenerator> processorKeyGenerators;
        private readonly IProcessorDescriptiveDataKeyStore processorDescriptiveDataKeyStore;
        /// <summary>
        /// Bluetooth command executors created by SetProcessorRemoteControl;
        /// ResetActiveMedicalDevices disposes them all and empties the list.
        /// </summary>
        private readonly IList<IDisposable> disposables = new List<IDisposable>();

        private readonly IBluetoothLe bluetoothLe;

        private readonly IService serviceHost;
        /// <summary>
        /// Cancelled only by Dispose, which aborts relay opening, Bluetooth connections, discovery
        /// and queued actions that received its token.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly AsyncQueue actionQueue = new AsyncQueue(1, 1);
        /// <summary>
        /// True while FindPeripheralBySideAndProcessorId is probing discovered peripherals;
        /// ResetActiveMedicalDevicesAsync does nothing while it is set.
        /// </summary>
        private bool isSearching;
        private bool disposed = false;

        /// <summary>
        /// FinetunerMedicalDeviceManager constructor.
        /// </summary>
        public FinetunerMedicalDeviceManager(IService serviceHost)
        {
            // The communication interface, processor factory, relay factory and key generators are
            // required; the key store, handle storage and Bluetooth LE service may be absent.
            this.serviceHost = serviceHost ?? throw new ArgumentNullException(nameof(serviceHost));

            // Fails when no communication interface is registered, because the relay endpoint
            // search and the Bluetooth state check both query these interfaces.
            if (!serviceHost.FindServices<ICommunicationInterface>().Any())
                throw new ArgumentException(@"Collection must not be empty (no communication service found).");

            processorFactory = serviceHost.FindService<IProcessorFactory>() ??
                   throw new ArgumentException(@"Service must be resolvable (no factory registered).");

            wirelessRelayFactory = serviceHost.FindService<IWirelessRelayFactory>() ??
                              throw new ArgumentException(@"Service must be resolvable (no relay factory registered).");

            // Only a null result throws here; an empty set of key generators is accepted.
            processorKeyGenerators = serviceHost.FindServices<IProcessorKeyGenerator>() ??
                                  throw new ArgumentException(@"Service must be resolvable (no key generator registered).");

            processorDescriptiveDataKeyStore = serviceHost.FindService<IProcessorDescriptiveDataKeyStore>();

            processorBleHandleStorage = serviceHost.FindService<IProcessorBleHandleStorage>();

            bluetoothLe = serviceHost.FindService<IBluetoothLe>();
        }

        /// <inheritdoc />
        public void SetActiveMedicalDevices(IEnumerable<string> medicalDeviceDescriptors)
        {
            // Calls after Dispose throw ObjectDisposedException instead of touching released
            // resources.
            ThrowIfDisposed();

            // Resetting first raises Disconnected for the old processors and frees them before any
            // new connection is made, even when the new descriptors then fail validation.
            ResetActiveMedicalDevices();

            // The validator yields the hardware configuration plus the parsed descriptors; element
            // 0 is used as the left side and element 1 as the right, and either may be null
            // because the setup methods check each side.
            var validationResult = MedicalDeviceDescriptorValidator.ValidateDescriptors(medicalDeviceDescriptors);
            switch (validationResult.HardwareConfiguration)
            {
                case HardwareConfiguration.WirelessRelay:
                    // A relay alone, with no processors on it, is rejected.
                    throw new NotSupportedException("A wireless relay outside of a configuration with wireless relay processors is not supported at the moment.");
                case HardwareConfiguration.WirelessRelayProcessors:
                    SetupWirelessRelayWithProcessors(validationResult.MedicalDeviceDescriptors.ElementAt(0), validationResult.MedicalDeviceDescriptors.ElementAt(1));
                    break;
                case HardwareConfiguration.BluetoothProcessors:
                    SetupProcessorsOverBluetoothLe(validationResult.MedicalDeviceDescriptors.ElementAt(0), validationResult.MedicalDeviceDescriptors.ElementAt(1));
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected MedicalDeviceConfiguration value.");
            }
        }

        public Task SetActiveMedicalDevicesAsync(IEnumerable<string> medicalDeviceDescriptors)
        {
            // Runs the synchronous setup through the action queue with the manager's token, so it
            // is cancelled once the manager is disposed.
            return actionQueue.EnqueueTask(() => SetActiveMedicalDevices(medicalDeviceDescriptors), cts.Token);
        }

        /// <inheritdoc />
        public void ResetActiveMedicalDevices()
        {
            PortableLogger.Instance.Debug(nameof(FinetunerMedicalDeviceManager), "Resetting");
            // Each processor gets its Disconnected event before it is disposed, so handlers still
            // receive the live instance; the processor is disposed only if it exposes an
            // IDisposable service.
            if (processorLeft != null)
            {
                PortableLogger.Instance.Debug(nameof(FinetunerMedicalDeviceManager), "Resetting processor left");

                DeviceEvent?.Invoke(this, new FinetunerDeviceManagerEvent(processorLeft, Side.Left, DeviceState.Disconnected));

                processorLeft.FindService<IDisposable>()?.Dispose();
                processorLeft = null;
            }

            if (processorRight != null)
            {
                PortableLogger.Instance.Debug(nameof(FinetunerMedicalDeviceManager), "Resetting processor right");

                DeviceEvent?.Invoke(this, new FinetunerDeviceManagerEvent(processorRight, Side.Right, DeviceState.Disconnected));

                processorRight.FindService<IDisposable>()?.Dispose();
                processorRight = null;
            }

            // The relay is disposed after the processors that may have sent commands through it.
            if (wirelessRelay != null)
            {
                PortableLogger.Instance.Debug(nameof(FinetunerMedicalDeviceManager), "Resetting wireless relay");
                wirelessRelay.Dispose();
                wirelessRelay = null;
            }

            if (disposables != null)
            {
                // Bluetooth command executors are disposed and the list is cleared, so a later
                // reset does not dispose them a second time.
                foreach (var disposable in disposables)
                {
                    disposable.Dispose();
                }

                disposables.Clear();
            }

            PortableLogger.Instance.Debug(nameof(FinetunerMedicalDeviceManager), "Reset");
        }

        public Task ResetActiveMedicalDevicesAsync()
        {
            // While a Bluetooth search is running, the reset request is dropped rather than
            // deferred, and the returned task is already complete.
            return !isSearching
                ? actionQueue.EnqueueTask(ResetActiveMedicalDevices, cts.Token)
                : Task.CompletedTask;
        }

        private void SetupWirelessRelayWithProcessors(
            MedicalDeviceDescriptor medicalDeviceDescriptorLeft,
            MedicalDeviceDescriptor medicalDeviceDescriptorRight)
        {
            // Throws before any relay is created when Bluetooth is off.
            ValidatePreconditions();

            var processorDescriptorLeft = medicalDeviceDescriptorLeft == null ? null : new WirelessRelayProcessorDeviceDescriptor(medicalDeviceDescriptorLeft);
            var processorDescriptorRight = medicalDeviceDescriptorRight == null ? null : new WirelessRelayProcessorDeviceDescriptor(medicalDeviceDescriptorRight);

            // Throws NotFound when no endpoint matches the relay address in the descriptors, so
            // nothing is created or announced in that case.
            var endpoint = FindWirelessRelayEndpointByMedicalDeviceDescriptors(processorDescriptorLeft, processorDescriptorRight);

            wirelessRelay = wirelessRelayFactory.Create(serviceHost);
            // The relay is announced as Connected before Open; if Open fails, the relay stays in
            // the field and the next reset disposes it.
            DeviceEvent?.Invoke(this, new FinetunerDeviceManagerEvent(wirelessRelay, Side.Both, DeviceState.Connected));

            try
            {
                // Task.Wait surfaces failures wrapped in an AggregateException, or an
                // OperationCanceledException when the token is cancelled; either is logged and
                // rethrown.
                wirelessRelay.Open(endpoint, AuthDeviceType.Finetuner, cts.Token).Wait(cts.Token);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, ex.Message + @" Stacktrace: " + ex.StackTrace);
                throw;
            }

            // A side is created and announced only when the relay reports a processor id equal to
            // the descriptor id; a missing or different id leaves that side null with no event.
            if (processorDescriptorLeft != null && ValidateProcessorIds(processorDescriptorLeft.Id, wirelessRelay.GetProcessorId(ProcessorSide.Left)))
            {
                processorLeft = CreateProcessor(processorDescriptorLeft);
                DeviceEvent?.Invoke(this, new FinetunerDeviceManagerEvent(processorLeft, Side.Left, DeviceState.Connected));
            }

            if (processorDescriptorRight == null || !ValidateProcessorIds(processorDescriptorRight.Id, wirelessRelay.GetProcessorId(ProcessorSide.Right))) return;

            processorRight = CreateProcessor(processorDescriptorRight);
            DeviceEvent?.Invoke(this, new FinetunerDeviceManagerEvent(processorRight, Side.Right, DeviceState.Connected));
        }

        private IProcessor CreateProcessor(WirelessRelayProcessorDeviceDescriptor processorDescriptor)
        {
            var processor = processorFactory.Create(processorDescriptor.Type, processorDescriptor.Id);
            // The processor's commands go through the relay channel for the descriptor's side
            // rather than over a direct Bluetooth link.
            processor.RemoteControl = wirelessRelay.GetProcessorRemoteControlInterface(processorDescriptor.Side.ToProcessorSide());

            return processor;
        }

        private void SetupProcessorsOverBluetoothLe(
            MedicalDeviceDescriptor medicalDeviceDescriptorLeft,
            MedicalDeviceDescriptor medicalDeviceDescriptorRight)
        {
            // Without a Bluetooth LE service this path returns silently, so no processors are set
            // and no events are raised.
            if (bluetoothLe == null)
                return;

            ValidatePreconditions();

            var processorDescriptorLeft = medicalDeviceDescriptorLeft == null ? null : new BluetoothProcessorDescriptor(medicalDeviceDescriptorLeft);
            var processorDescriptorRight = medicalDeviceDescriptorRight == null ? null : new BluetoothProcessorDescriptor(medicalDeviceDescriptorRight);

            if (processorDescriptorLeft != null)
            {
                // The processor is stored and announced even when the state is NotFound or
                // ConnectionLost; the event carries that state so listeners can tell the
                // difference.
                var deviceState = SetupBluetoothLeProcessor(processorDescriptorLeft, out var processor, out _);
                processorLeft = processor;
                DeviceEvent?.Invoke(this, new FinetunerDeviceManagerEvent(processorLeft, Side.Left, deviceState));
            }

            if (processorDescriptorRight == null) return;

            var deviceState2 = SetupBluetoothLeProcessor(processorDescriptorRight, out var processor2, out _);
            processorRight = processor2;
            DeviceEvent?.Invoke(this, new FinetunerDeviceManagerEvent(processorRight, Side.Right, deviceState2));
        }

        /// <summary>
        /// Tries the stored handle for the processor id first, then falls back to scanning. It
        /// returns Connected on either success, ConnectionLost if a stored handle existed but both
        /// attempts failed, and NotFound if there was no stored handle and the scan failed. For
        /// example, with a stored handle whose connection throws and a scan that finds no matching
        /// id, the result is ConnectionLost. The processor object is always created; setExecutor
        /// false is used by the logging path, which needs only the connected peripheral.
        /// </summary>
        private DeviceState SetupBluetoothLeProcessor(BluetoothProcessorDescriptor descriptor, out Processor processor, out IPeripheral peripheral, bool setExecutor = true)
        {
            peripheral = null;
            processor = processorFactory.Create(descriptor.Type, descriptor.Id);

            var uuidFetchedFromStorage = true;
            // Missing handle storage is treated the same as having no stored handle.
            var uuid = processorBleHandleStorage?.Get(descriptor.Id);
            if (uuid == null)
            {
                uuidFetchedFromStorage = false;
            }

            if (uuidFetchedFromStorage && ConnectToPeripheral(uuid, out var connectedPeripheral))
            {
                if (setExecutor)
                {
                    // On a connected peripheral, a command executor is attached so the processor
                    // talks to that peripheral directly.
                    SetProcessorRemoteControl(processor, uuid, connectedPeripheral);
                }

                peripheral = connectedPeripheral;
                return DeviceState.Connected;
            }

            // Scanning after a failed stored connection overwrites the stored handle with the
            // newly discovered one, so the next setup tries that handle first.
            if (FindPeripheralBySideAndProcessorId(descriptor.Side, descriptor.Id, out var discoveredHandle, out var discoveredPeripheral))
            {
                processorBleHandleStorage?.Save(descriptor.Id, discoveredHandle);

                uuid = discoveredHandle;
                if (setExecutor)
                {
                    SetProcessorRemoteControl(processor, uuid, discoveredPeripheral);
                }

                peripheral = discoveredPeripheral;
                return DeviceState.Connected;
            }

            return uuidFetchedFromStorage ? DeviceState.ConnectionLost : DeviceState.NotFound;
        }

        private void SetProcessorRemoteControl(Processor processor, Uuid uuid, IPeripheral peripheral = null)
        {
            // The executor is recorded in disposables so ResetActiveMedicalDevices releases it
            // along with the processors.
            var remoteControl = new AudioControlPointCommandExecutor(bluetoothLe, uuid, peripheral);
            disposables.Add(remoteControl);
            processor.RemoteControl = remoteControl;
        }

        /// <summary>
        /// Any connection failure is swallowed and reported as false, which makes the caller fall
        /// back to scanning.
        /// </summary>
        private bool ConnectToPeripheral(Uuid peripheralList, out IPeripheral peripheral)
        {
            peripheral = null;

            try
            {
                peripheral = peripheralList.CreateConnection(bluetoothLe, ConnectionPriority.High, cts.Token);
                return true;
            }
            catch (Exception)
            {
                // ignore; fall back to scanning
            }

            peripheral?.DisconnectAndDispose();

            return false;
        }

        /// <summary>
        /// Discovers processors and connects to each one on the requested side. It reads each one's
        /// id characteristic and stops at the first id equal to the requested one. The matching
        /// peripheral is returned still connected and the caller owns it; each non-matching one is
        /// disconnected before moving on. Any exception, including cancellation, ends the whole
        /// search with false.
        /// </summary>
        private bool FindPeripheralBySideAndProcessorId(Side side, int id, out Uuid uuid, out IPeripheral peripheral)
        {
            var discoverer = new BleProcessorDiscoverer(bluetoothLe);
            var discoveredProcessors = discoverer.Discover(5, 30000, cts.Token);

            uuid = null;
            peripheral = null;

            try
            {
                // Every discovered processor on the requested side is tried in turn until one
                // with a matching id is found.
                foreach (var processor in discoveredProcessors.Where(p => p.ProcessorSide == side))
                {
                    peripheral = processor.Uuid.CreateConnection(bluetoothLe, ConnectionPriority.High, cts.Token);
                    // Set only after a connection exists, and cleared in finally however the loop
                    // ends, so a reset is suppressed just while a discovered device is being
                    // probed.
                    isSearching = true;

                    var data = peripheral.GetCharacteristic(DradedorGattConstants.ProcessorIdCharacteristic).ReadData(8, cts.Token);
                    // The bytes read are reversed and then decoded as big-endian, and the result
                    // is narrowed to int so it can be compared with the descriptor id.
                    var deviceId = (int)ByteDataConverter.GetInt64FromBytes(data.Reverse().ToArray(), Endianness.Big, 3);
                    if (deviceId == id)
                    {
                        uuid = peripheral.Uuid;

                        return true;
                    }

                    peripheral.DisconnectAndDispose();
                    peripheral = null;
                }
            }
            catch (Exception)
            {
                // ignore and return false
            }
            finally
            {
                isSearching = false;
            }

            // Disconnects the peripheral that was being probed when an exception ended the search.
            peripheral?.DisconnectAndDispose();

            return false;
        }

        /// <inheritdoc cref="IFinetunerMedicalDeviceManager" />
        /// <exception cref="FinetunerMedicalDeviceManagerRequestException">Thrown when a problem with the medical device occurs.</exception>
        public async Task<IEnumerable<GetProcessorsLoggingDataResponse>> GetProcessorsLoggingData(IEnumerable<string> processorDeviceDescriptors, CancellationToken cancellationToken = default)
        {
            // Awaiting the queued reset closes active connections before logging sessions open
            // their own; if a search is running, the reset is skipped.
            await ResetActiveMedicalDevicesAsync();
            var validationResult = MedicalDeviceDescriptorValidator.ValidateDescriptors(processorDeviceDescriptors);
            switch (validationResult.HardwareConfiguration)
            {
                case HardwareConfiguration.WirelessRelay:
                    throw new NotSupportedException("A wireless relay is not supported at the moment.");
                case HardwareConfiguration.WirelessRelayProcessors:
                    return await GetProcessorsLoggingData(validationResult.MedicalDeviceDescriptors.ElementAt(0),
                        validationResult.MedicalDeviceDescriptors.ElementAt(1), cancellationToken);
                case HardwareConfiguration.BluetoothProcessors:
                    return await GetProcessorsLoggingDataOverBluetoothLe(validationResult.MedicalDeviceDescriptors.ElementAt(0),
                        validationResult.MedicalDeviceDescriptors.ElementAt(1), cancellationToken);
                default:
                    throw new ArgumentOutOfRangeException("Unexpected hardware configuration value.");
            }
        }

        /// <inheritdoc cref="IFinetunerMedicalDeviceManager" />
        /// <exception cref="FinetunerMedicalDeviceManagerRequestException">Thrown when a problem with the medical device occurs.</exception>
        private async Task<IEnumerable<GetProcessorsLoggingDataResponse>> GetProcessorsLoggingData(MedicalDeviceDescriptor medicalDeviceDescriptorLeft,
            MedicalDeviceDescriptor medicalDeviceDescriptorRight, CancellationToken cancellationToken = default)
        {
            // Reads both sides through one relay. The using block disposes that relay when the
            // reads finish, and a failure to open the relay propagates rather than being stored in
            // a response.
            ValidatePreconditions();

            var processorDescriptorLeft =
                medicalDeviceDescriptorLeft == null
                    ? null
                    : new WirelessRelayProcessorDeviceDescriptor(medicalDeviceDescriptorLeft);

            var processorDescriptorRight =
                medicalDeviceDescriptorRight == null
                    ? null
                    : new WirelessRelayProcessorDeviceDescriptor(medicalDeviceDescriptorRight);

            var endpoint = FindWirelessRelayEndpointByMedicalDeviceDescriptors(processorDescriptorLeft,
                processorDescriptorRight);

            var value = new List<GetProcessorsLoggingDataResponse>();

            using (wirelessRelay = wirelessRelayFactory.Create(serviceHost))
            {
                await wirelessRelay.Open(endpoint, AuthDeviceType.Finetuner, cancellationToken);

                if (processorDescriptorLeft != null)
                {
                    // The sides are read one after the other, each on a thread-pool thread, so
                    // results are listed left first.
                    var descriptor = await Task.Run(() => GetProcessorsLoggingDataProcessor(wirelessRelay,
                                processorDescriptorLeft,
                                medicalDeviceDescriptorLeft.Serialize(), cancellationToken));
                    value.Add(descriptor);
                }

                if (processorDescriptorRight != null)
                {
                    var descriptor = await Task.Run(() => GetProcessorsLoggingDataProcessor(wirelessRelay,
                                processorDescriptorRight,
                                medicalDeviceDescriptorRight.Serialize(), cancellationToken));
                    value.Add(descriptor);
                }
            }

            return value;
        }

        /// <summary>
        /// Always returns a response carrying the descriptor string; any failure (id mismatch,
        /// unsupported type, key or session error) is stored in its Exception instead of being
        /// thrown.
        /// </summary>
        private GetProcessorsLoggingDataResponse GetProcessorsLoggingDataProcessor(IWirelessRelay wirelessRelay,
          WirelessRelayProcessorDeviceDescriptor descriptor, string descriptorString,
          CancellationToken cancellationToken = default)
        {
            var processorResponse = new GetProcessorsLoggingDataResponse { ProcessorDescriptor = descriptorString };
            try
            {
                var processorSide = descriptor.Side.ToProcessorSide();
                var processorIdToBeUsed = wirelessRelay.GetProcessorId(processorSide);

                // Throwing mode turns a missing or mismatched relay processor id into a request
                // exception, which ends up in the response.
                ValidateProcessorIds(descriptor.Id, processorIdToBeUsed, true);
                if (!ValidateProcessorType(descriptor.Type))
                {
                    throw new NotSupportedException($@"The specified processor type: {descriptor.Type} is not supported.");
                }

                // Blocking on the key task wraps a key failure in an AggregateException, which is
                // then stored in the response.
                var key = processorKeyGenerators.GetProcessorKey(descriptor.Id).Result;

                using (var processorI2cSession = wirelessRelay.CreateWi2cSession(processorSide, key, cancellationToken))
                {
                    var (data, dataRaw) = processorI2cSession.GetLoggingData(processorDescriptiveDataKeyStore, cancellationToken);
                    processorResponse.Data = data;
                    processorResponse.DataRaw = dataRaw;
                }
            }
            catch (Exception ex)
            {
                processorResponse.Exception = ex;
            }
            return processorResponse;
        }

        /// <inheritdoc cref="IFinetunerMedicalDeviceManager" />
        /// <exception cref="FinetunerMedicalDeviceManagerRequestException">Thrown when a problem with the medical device occurs.</exception>
        private async Task<IEnumerable<GetProcessorsLoggingDataResponse>> GetProcessorsLoggingDataOverBluetoothLe(MedicalDeviceDescriptor medicalDeviceDescriptorLeft,
            MedicalDeviceDescriptor medicalDeviceDescriptorRight, CancellationToken cancellationToken = default)
        {
            ValidatePreconditions();

            var processorDescriptorLeft =
                medicalDeviceDescriptorLeft == null
                    ? null
                    : new BluetoothProcessorDescriptor(medicalDeviceDescriptorLeft);

            var processorDescriptorRight =
                medicalDeviceDescriptorRight == null
                    ? null
                    : new BluetoothProcessorDescriptor(medicalDeviceDescriptorRight);

            // Responses are added in left-then-right order before their tasks finish, and each
            // task fills in its own response object.
            var value = new List<GetProcessorsLoggingDataResponse>();

            var tasks = new List<Task>();

            if (processorDescriptorLeft != null)
            {
                var responseLeft = new GetProcessorsLoggingDataResponse { ProcessorDescriptor = medicalDeviceDescriptorLeft.Serialize() };
                // Both sides run concurrently on the thread pool, each opening its own Bluetooth
                // connection.
                var leftTask = Task.Run(() => GetProcessorsLoggingDataOverBluetoothLeProcessor(responseLeft, processorDescriptorLeft, cancellationToken));
                tasks.Add(leftTask);

                value.Add(responseLeft);
            }

            if (processorDescriptorRight != null)
            {
                var responseRight = new GetProcessorsLoggingDataResponse { ProcessorDescriptor = medicalDeviceDescriptorRight.Serialize() };
                var rightTask = Task.Run(() => GetProcessorsLoggingDataOverBluetoothLeProcessor(responseRight, processorDescriptorRight, cancellationToken));
                tasks.Add(rightTask);

                value.Add(responseRight);
            }

            // The per-side method stores failures on its response instead of throwing, so the
            // caller inspects each response's Exception.
            await Task.WhenAll(tasks);

            return value;
        }

        private void GetProcessorsLoggingDataOverBluetoothLeProcessor(GetProcessorsLoggingDataResponse processorResponse,
          BluetoothProcessorDescriptor descriptor, CancellationToken cancellationToken)
        {
            try
            {
                // A token cancelled before the work starts is recorded as an
                // OperationCanceledException on the response, without any connection attempt.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                // Only the peripheral is needed here; the processor created by setup is discarded
                // and no executor is attached.
                var deviceState = SetupBluetoothLeProcessor(descriptor, out _, out var peripheral, setExecutor: false);

                // Connected falls through to the session; the two failure states become request
                // exceptions with matching error codes.
                switch (deviceState)
                {
                    case DeviceState.NotFound:
                        throw new FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError.NotFound, $"Processor could not be found.");
                    case DeviceState.ConnectionLost:
                        throw new FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError.ConnectionLost, $"Processor has been found but the connection cannot be established.");
                }

                try
                {
                    // The session creator takes a different numeric argument on iOS than on other
                    // platforms.
                    var createSession =
                    new BleProcessorI2cSessionCreator(
                        peripheral,
                        processorKeyGenerators,
                        bluetoothLe.RunningPlatform == RunningPlatform.iOS ? 21 : 95
                    ).Create(cancellationToken);

                    try
                    {
                        var (data, dataRaw) = createSession
                            .GetLoggingData(processorDescriptiveDataKeyStore, cancellationToken);
                        processorResponse.Data = data;
                        processorResponse.DataRaw = dataRaw;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                finally
                {
                    // The peripheral connected by setup is released whether or not session
                    // creation or reading succeeded.
                    peripheral?.DisconnectAndDispose();
                }
            }
            catch (Exception ex)
            {
                processorResponse.Exception = ex;
            }
        }

        private void ValidatePreconditions()
        {
            // When the Bluetooth LE service exists, its central must be powered on; otherwise the
            // communication interfaces decide whether Bluetooth is on.
            if (bluetoothLe != null)
            {
                if (bluetoothLe.Central.BluetoothState != CentralState.PoweredOn)
                {
                    throw new FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError.InternalError, @"Bluetooth is currently not activated.");
                }

                return;
            }

            if (serviceHost.FindServices<ICommunicationInterface>().IsBluetoothOn())
            {
                return;
            }

            throw new FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError.InternalError, @"Bluetooth is currently not activated.");
        }

        private IEndpoint FindWirelessRelayEndpointByMedicalDeviceDescriptors(
            WirelessRelayProcessorDeviceDescriptor processorDescriptorLeft,
            WirelessRelayProcessorDeviceDescriptor processorDescriptorRight)
        {
            // Blocks until every communication interface has returned the endpoints whose names
            // match the relay names, using the manager's token.
            var foundEndpoints = serviceHost.FindServices<ICommunicationInterface>()
                .GetAvailableEndpointsAsync(WirelessRelayConstants.BluetoothNames, cts.Token)
                .Result;
            // The relay address comes from the left descriptor, or from the right one when the
            // left is missing or has no address.
            var bluetoothAddress = processorDescriptorLeft?.WirelessRelayBluetoothAddress ?? processorDescriptorRight?.WirelessRelayBluetoothAddress;
            // Addresses are compared case-insensitively; a null address matches nothing and leads
            // to NotFound.
            var wirelessRelayEndpoint =
                foundEndpoints.FirstOrDefault(kn => bluetoothAddress != null ? (kn.UniqueAddress.ToLower().Equals(bluetoothAddress.ToLower())) : false);
            if (wirelessRelayEndpoint == null)
            {
                throw new FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError
                    .NotFound, @"Wireless relay cannot be found. Device probably under another account.");
            }

            PortableLogger.Instance.Debug(GetType().Name, wirelessRelayEndpoint.ToString());
            return wirelessRelayEndpoint;
        }

        /// <summary>
        /// Compares the requested id with the id the relay reports. With requested 1234: an actual
        /// null gives RequestNotSupported, or false; 1235 gives InvalidRequest, or false; 1234
        /// gives true. Errors throw only when throwExceptionOnError is set.
        /// </summary>
        private static bool ValidateProcessorIds(int requestedProcessorId, int? actualProcessorId,
            bool throwExceptionOnError = false)
        {
            if (!actualProcessorId.HasValue)
            {
                if (throwExceptionOnError)
                {
                    throw new FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError.RequestNotSupported, @"The processor is not present on the wireless relay. Is the wireless relay already charged for this processor?");
                }

                return false;
            }

            if (requestedProcessorId != actualProcessorId.Value)
            {
                if (throwExceptionOnError)
                {
                    throw new FinetunerMedicalDeviceManagerRequestException(FinetunerMedicalDeviceManagerRequestError.InvalidRequest, @"The processor ids don't match. Is the wireless relay already charged for this processor?");
                }

                return false;
            }

            return true;
        }

        private static bool ValidateProcessorType(ProcessorType processorType)
        {
            // Only these two processor types may open a relay logging session; any other type is
            // rejected.
            return processorType is ProcessorType.DradedorRondo || processorType is ProcessorType.DradedorSonnet;
        }

        #region IDisposable pattern
        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set before any cleanup, so repeated or re-entrant calls return
            // immediately.
            if (disposed)
                return;

            disposed = true;

            // On the finalizer path, managed objects are not touched; only the flag is set.
            if (!disposing)
                return;

            // Free any other managed objects here.
            cts.Cancel();
            // Cancelling first aborts in-flight and queued operations that use the token before
            // the reset disposes the processors, the relay and the executors.
            ResetActiveMedicalDevices();
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// Finalizer for FinetunerMedicalDeviceManager. <inheritdoc />
        /// </summary>
        ~FinetunerMedicalDeviceManager()
        {
            // Exceptions are logged rather than allowed to escape the finalizer thread.
            try
            {
                Dispose(false);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(this.GetType().Name, @"Destructor Call: Object.Finalise() for " + this.GetType().FullName + @" throws exception: " + ex.Message);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            // Full cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable pattern
    }
}
