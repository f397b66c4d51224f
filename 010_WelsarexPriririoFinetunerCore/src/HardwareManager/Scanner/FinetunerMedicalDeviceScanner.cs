/*
 * Finds hearing processors over Bluetooth LE and through wireless relays, connects to each one,
 * reads its identity data and reports every step to the caller as progress messages. StartScanning
 * runs TaskStartScanning on a background task, which first handles BLE processors and then relay
 * endpoints, each path depending on the chosen ScanningCommunicationInterface. Devices named by
 * serialized descriptors from an earlier scan are merged in: BLE processors are looked up through
 * the UUIDs that earlier scans stored in IProcessorBleHandleStorage, and relay endpoints restrict
 * the live relay list. The read devices reach the caller only through
 * FinetunerMedicalDeviceScannerMessage reports, because StartScanning keeps the task as a plain
 * Task and never reads its result. StopScanning cancels and waits for the running task, and
 * Dispose calls it.
 */
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Welsarex.Priririo.Finetuner.Core.HardwareBle;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
    /// <summary>
    /// Owns at most one running discovery task, created by StartScanning and ended by StopScanning,
    /// together with the CancellationTokenSource that stops it. All services come from the IService
    /// host given to the constructor and are looked up again at the point of use, apart from the
    /// relay factory and the key generators.
    /// </summary>
    public class FinetunerMedicalDeviceScanner : IFinetunerMedicalDeviceScanner, IDisposable
    {
        /// <summary>
        /// Connection timeout given to BleProcessorI2cSessionCreator when the BLE platform is not
        /// Android.
        /// </summary>
        private const int TimeOutProcessorConnectionMsec = 3500;
        /// <summary>
        /// Shorter connection timeout that CreateProcessor uses when the BLE platform reports
        /// Android.
        /// </summary>
        private const int TimeOutProcessorConnection4SiMsec = 2000;
        /// <summary>
        /// Time limit for getting a processor key in Process; the key request fails after 15
        /// seconds even without cancellation.
        /// </summary>
        private const int TimeOutDiscoveryMsec = 15000;
        /// <summary>
        /// Used both as the number of BLE connection attempts and as the number of attempts to
        /// create a processor on a connection, so one processor can see up to 3 connects and then
        /// up to 2 more reconnects.
        /// </summary>
        private const int NumberOfProcessorConnectionTries = 3;
        private const int RssiThresholdForAmbulatory = -100;
        private readonly IService _serviceHost;
        private readonly IEnumerable<IProcessorKeyGenerator> _processorKeyGenerators;
        private readonly IWirelessRelayFactory _wirelessRelayFactory;
        /// <summary>
        /// Replaced on each StartScanning and disposed by StopScanning; the discovery task reads
        /// its token.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// The background scan; StopScanning waits on it, so a new scan never overlaps the one
        /// before it.
        /// </summary>
        private Task _discoveryTask;
        private bool _disposed;

        /// <summary>
        /// Fails fast when the host lacks what the scan needs: at least one communication
        /// interface, a wireless relay factory and at least one processor key generator, each
        /// missing case throwing ArgumentException.
        /// </summary>
        public FinetunerMedicalDeviceScanner(IService serviceHost)
        {
            _serviceHost = serviceHost ?? throw new ArgumentNullException(nameof(serviceHost));

            // Only checked for presence here; TaskStartScanning queries the interfaces again each
            // time it needs them.
            IEnumerable<ICommunicationInterface> communicationInterfaces = serviceHost.FindServices<ICommunicationInterface>();

            if (!communicationInterfaces.Any())
            {
                throw new ArgumentException($"{nameof(serviceHost)} neither provides Bluetooth-LE nor Bluetooth services.");
            }

            _wirelessRelayFactory = serviceHost.FindService<IWirelessRelayFactory>();

            if (_wirelessRelayFactory == null)
            {
                throw new ArgumentException($"{nameof(serviceHost)} does not provide a wireless relay factory.");
            }

            // The same key generators feed both the BLE session creator in CreateProcessor and the
            // relay key lookup in Process.
            _processorKeyGenerators = serviceHost.FindServices<IProcessorKeyGenerator>();

            if (!_processorKeyGenerators.Any())
            {
                throw new ArgumentException($"{nameof(serviceHost)} does not provide a processor key generator.");
            }
        }

        /// <summary>
        /// Returns at once; the scan runs on the thread pool and speaks only through progress. With
        /// the default arguments both the BLE and the wired or relay paths run, and a null
        /// deviceDescriptors means no earlier devices are merged in.
        /// </summary>
        public void StartScanning(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            ScanningCommunicationInterface scanningCommunicationInterface = ScanningCommunicationInterface.All,
            IEnumerable<string> deviceDescriptors = null)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            // Ends any scan still running and waits for it, so two discovery tasks never share the
            // progress sink or the token source.
            StopScanning();
            _cancellationTokenSource = new CancellationTokenSource();
            // The task result, the list of relay processors, is not exposed here; callers must
            // collect devices from FoundAndInitializedDevice messages.
            _discoveryTask = Task.Run(
                () => TaskStartScanning(
                    progress,
                    scanningCommunicationInterface,
                    deviceDescriptors,
                    _cancellationTokenSource.Token));
        }

        /// <summary>
        /// Cancel, wait and dispose are each guarded on their own, so a failure in one step never
        /// skips the next. Task.Wait rethrows a faulted or cancelled task as AggregateException,
        /// which is absorbed here. The fields keep their old values, so a later call meets a
        /// disposed token source, and the catch blocks absorb that as well.
        /// </summary>
        public void StopScanning()
        {
            try
            {
                _cancellationTokenSource?.Cancel();
            }
            catch (Exception)
            {
            }

            try
            {
                _discoveryTask?.Wait();
            }
            catch (Exception)
            {
            }

            try
            {
                _cancellationTokenSource?.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Drives one full scan. It reports StartScan, then the Bluetooth state, then the BLE path,
        /// then the wired or relay path, and reports FinishScan in the finally block however the
        /// scan ends. Any exception, including one from a BLE read, is logged at debug level and
        /// ends the remaining steps without reaching the caller. Only relay processors are added to
        /// the returned list; BLE processors appear only in progress messages.
        /// </summary>
        private async Task<IEnumerable<MedicalDeviceDiscoveredInformation>> TaskStartScanning(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            ScanningCommunicationInterface scanningCommunicationInterface = ScanningCommunicationInterface.All,
            IEnumerable<string> deviceDescriptors = null,
            CancellationToken cancellationToken = default)
        {
            var deviceDiscoveredInformations = new List<MedicalDeviceDiscoveredInformation>();
            
            try
            {
                try
                {
                    // The first message of every scan; FinishScan is always the last.
                    ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.StartScan);

                    var bluetoothOn = _serviceHost.FindServices<ICommunicationInterface>().IsBluetoothOn();
                    ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.BluetoothStatus, bluetoothOn);

                    // With Bluetooth off, FinishScan is sent here and then again by the finally
                    // block, so in this case the caller gets it twice before the scan stops.
                    if (!bluetoothOn)
                    {
                        ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.FinishScan);
                        throw new InvalidOperationException("Bluetooth is off or bluetooth permissions have been denied.");
                    }

                    // Running total of devices across both paths, so the second report includes
                    // the first; for example 2 BLE processors and 1 relay give reports of 2 and
                    // then 3.
                    int numberOfDevicesFoundAtBegin = 0;

                    if (scanningCommunicationInterface == ScanningCommunicationInterface.All
                        || scanningCommunicationInterface == ScanningCommunicationInterface.ProcessorBle)
                    {
                        // Live discovery, lasting up to 10 seconds, or an empty list when the host
                        // has no IBluetoothLe.
                        IList<BleProcessorDiscovered> bleProcessors =
                            await TaskStartProcessorBleScanning(cancellationToken);

                        IList<BleProcessorDiscovered> persistedBleProcessors = FindPersistedBleProcessors(deviceDescriptors);
                        // Union drops duplicates by the equality of BleProcessorDiscovered, so a
                        // processor that is both advertising and persisted is handled once.
                        var bleProcessorsCombined = bleProcessors.Union(persistedBleProcessors).ToList();

                        numberOfDevicesFoundAtBegin += bleProcessorsCombined.Count;

                        ReportProgress(
                            progress,
                            FinetunerMedicalDeviceScannerStatus.NumberOfDevicesFoundAtBegin,
                            numberOfDevicesFoundAtBegin);

                        if (bleProcessorsCombined.Count > 0)
                        {
                            await TaskInitializeBleProcessors(progress, bleProcessorsCombined, cancellationToken);
                        }
                    }

                    if (scanningCommunicationInterface == ScanningCommunicationInterface.All
                        || scanningCommunicationInterface == ScanningCommunicationInterface.ProcessorWiredOrRelay)
                    {
                        // Asks every communication interface for the relays it can reach now.
                        IList<IEndpoint> endpoints =
                            (await _serviceHost.FindServices<ICommunicationInterface>().GetAvailableWirelessRelays(cancellationToken))
                            .ToList();

                        IList<IEndpoint> persistedEnpoints = FindPersistedWirelessRelayEndpoints(deviceDescriptors);

                        // With no persisted relays, every live relay is scanned; otherwise only
                        // live relays matching a persisted one by
                        // WirelessRelayEndpointEqualityComparer remain, so a persisted relay that
                        // is not reachable now is dropped.
                        endpoints = persistedEnpoints.Count <= 0
                                   ? endpoints
                                   : endpoints.Intersect(persistedEnpoints, new WirelessRelayEndpointEqualityComparer()).ToList();

                        numberOfDevicesFoundAtBegin += endpoints.Count;
                        ReportProgress(
                            progress,
                            FinetunerMedicalDeviceScannerStatus.NumberOfDevicesFoundAtBegin,
                            numberOfDevicesFoundAtBegin);

                        if (endpoints.Count > 0)
                        {
                            deviceDiscoveredInformations.AddRange(
                                await TaskInitializeWirelessRelayEndpoints(progress, endpoints, cancellationToken));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every failure in the scan ends up here and is only logged at debug level;
                    // the caller learns of it only because FinishScan arrives early.
                    PortableLogger.Instance.Debug(this.GetType().Name, ex.Message + @"
" + ex.StackTrace);
                }
            }
            finally
            {
                ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.FinishScan);
            }

            return deviceDiscoveredInformations;
        }

        /// <summary>
        /// Turns serialized descriptors back into BLE processors that can be connected without
        /// advertising. An entry is kept only if it is a Bluetooth processor descriptor and the
        /// handle storage holds a UUID for its Id, which TaskInitializeBleProcessors saves after
        /// each successful read. Null input or no storage service gives an empty list.
        /// </summary>
        private IList<BleProcessorDiscovered> FindPersistedBleProcessors(IEnumerable<string> deviceDescriptors)
        {
            var bleProcessors = new List<BleProcessorDiscovered>();

            if (deviceDescriptors == null)
            {
                return bleProcessors;
            }

            IProcessorBleHandleStorage handleStorage = _serviceHost.FindService<IProcessorBleHandleStorage>();

            if (handleStorage == null)
            {
                return bleProcessors;
            }

            // Each descriptor is handled on its own; one that fails to deserialize is skipped and
            // the others are still read.
            foreach (string deviceDescriptorSerialized in deviceDescriptors)
            {
                try
                {
                    MedicalDeviceDescriptor descriptor =
                        MedicalDeviceDescriptor.Deserialize(deviceDescriptorSerialized);

                    BluetoothProcessorDescriptor descriptorBleProcessor;

                    if (!descriptor.IsBluetoothProcessorDescriptor(out descriptorBleProcessor))
                    {
                        continue;
                    }

                    // A null UUID means this processor was never read over BLE on this host, so
                    // there is nothing to connect to.
                    Uuid uuid = handleStorage.Get(descriptorBleProcessor.Id);

                    if (uuid is null)
                    {
                        continue;
                    }

                    bleProcessors.Add(
                        new BleProcessorDiscovered(
                            uuid,
                            descriptorBleProcessor.Type,
                            descriptorBleProcessor.Side));
                }
                catch (Exception)
                {
                }
            }

            return bleProcessors;
        }

        /// <summary>
        /// Runs a BLE discovery of 10000 ms; without an IBluetoothLe service it returns an empty
        /// list at once instead of failing.
        /// </summary>
        private Task<IList<BleProcessorDiscovered>> TaskStartProcessorBleScanning(
            CancellationToken cancellationToken = default)
        {
            IBluetoothLe service = _serviceHost.FindService<IBluetoothLe>();

            if (service == null)
            {
                return
                    Task.FromResult<IList<BleProcessorDiscovered>>(new List<BleProcessorDiscovered>());
            }

            var discoverer =
                new BleProcessorDiscoverer(
                    service);

            return
                discoverer.DiscoverAsync(
                    (int)TimeSpan.FromSeconds(10).TotalMilliseconds,
                    cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Connects to each BLE processor in turn, creates an IProcessor for it, reads its device
        /// information and enabled remote control commands, saves its UUID, and reports the result.
        /// The message order for each device is DeviceFound, then DeviceConnected and
        /// UpdatingDevice, then a result, then DeviceInitialized; a device that fails to connect
        /// gets Error and no DeviceInitialized. Without a BLE central the method returns without
        /// reporting anything.
        /// </summary>
        private async Task TaskInitializeBleProcessors(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            IEnumerable<BleProcessorDiscovered> bleProcessors,
            CancellationToken cancellationToken)
        {
            IBluetoothLe service = _serviceHost.FindService<IBluetoothLe>();

            if (service?.Central == null)
            {
                return;
            }

            using (IEnumerator<BleProcessorDiscovered> enumerator = bleProcessors.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    BleProcessorDiscovered bleProcessor = enumerator.Current;
                    // The UUID string is the Id in every progress message for this processor; BLE
                    // processors have no parent device.
                    var medicalDevicescoveryInformation = new MedicalDeviceDiscoveryInformation
                                                          {
                                                              Id = bleProcessor.Uuid.ToString(),
                                                              DeviceType = MedicalDeviceType.Processor,
                                                              Side = bleProcessor.ProcessorSide,
                                                              ParentDeviceId = string.Empty
                                                          };

                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.DeviceFound,
                        medicalDevicescoveryInformation);

                    // Holds the last peripheral so that ReconnectAsync can dispose it before the
                    // next attempt and so that it can be disconnected later.
                    IPeripheral connectedPeripheral = null;
                    bool retVal = false;

                    // Up to NumberOfProcessorConnectionTries attempts; any exception moves to the
                    // next attempt, and cancellation is raised by ReconnectAsync as an exception
                    // like any other.
                    for (int connectionTry = 0; connectionTry < NumberOfProcessorConnectionTries; connectionTry += 1)
                    {
                        try
                        {
                            connectedPeripheral =
                                await
                                    ReconnectAsync(
                                        service,
                                        connectedPeripheral,
                                        bleProcessor.Uuid,
                                        cancellationToken);

                            retVal = true;
                            break;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (!retVal)
                    {
                        ReportProgress(
                            progress,
                            FinetunerMedicalDeviceScannerStatus.Error,
                            medicalDevicescoveryInformation,
                            MedicalDeviceFailedToConnectError.NoConnection);

                        // When no connection was made, the last attempt's peripheral is released
                        // and the scan moves on to the next processor.
                        await connectedPeripheral.DisconnectAndDisposeAsync();
                        continue;
                    }

                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.DeviceConnected,
                        medicalDevicescoveryInformation);

                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.UpdatingDevice,
                        medicalDevicescoveryInformation);

                    IProcessor processor = null;

                    // The first try uses the connection already open; each later try reconnects
                    // first, so a broken link from a failed creation is not reused. A null
                    // processor also counts as a failed try.
                    for (int createProcessorTry = 0; createProcessorTry < NumberOfProcessorConnectionTries; createProcessorTry += 1)
                    {
                        try
                        {
                            if (createProcessorTry > 0)
                            {
                                connectedPeripheral =
                                    await
                                        ReconnectAsync(
                                            service,
                                            connectedPeripheral,
                                            bleProcessor.Uuid,
                                            cancellationToken);
                            }

                            // CreateProcessor blocks on BLE reads, so it runs on the thread pool
                            // to keep this async method from blocking its caller.
                            processor =
                                await Task.Run(
                                    () => CreateProcessor(service, connectedPeripheral, cancellationToken),
                                    cancellationToken);

                            if (processor != null)
                            {
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (processor != null)
                    {
                        var dataContainer = new DataContainer();

                        dataContainer.Add(new ProcessorDeviceInformation());
                        dataContainer.Add(new ProcessorEnabledRemoteControlCommands());

                        // A failed read releases the peripheral and rethrows, which leaves this
                        // method and reaches the handler in TaskStartScanning, so the remaining
                        // BLE processors and the relay path are skipped.
                        try
                        {
                            ((IDataExchange)processor).ReadData(dataContainer, cancellationToken)
                              .Wait(cancellationToken);
                        }
                        catch (Exception)
                        {
                            await connectedPeripheral.DisconnectAndDisposeAsync();
                            throw;
                        }

                        IProcessorDeviceInformation pdi = dataContainer.FindService<IProcessorDeviceInformation>();
                        IProcessorEnabledRemoteControlCommands probonoPecs =
                            dataContainer.FindService<IProcessorEnabledRemoteControlCommands>();

                        // Saving the processor Id to UUID mapping is what lets
                        // FindPersistedBleProcessors reconnect to this processor in a later scan;
                        // without a storage service the mapping is not kept.
                        IProcessorBleHandleStorage handleStorage = _serviceHost.FindService<IProcessorBleHandleStorage>();

                        handleStorage?.Save(pdi.Id, bleProcessor.Uuid);

                        // The descriptor pairs the processor's own Id and type with the side found
                        // in discovery; its serialized form is what callers pass back as
                        // deviceDescriptors.
                        var descriptor = new BluetoothProcessorDescriptor(
                            pdi.Id,
                            medicalDevicescoveryInformation.Side,
                            pdi.Type);

                        var deviceProcessor = new MedicalDeviceDiscoveredInformation
                                              {
                                                  Device = processor,
                                                  Descriptor = descriptor.Get().Serialize()
                                              };

                        // A processor whose flag IsExternalControlModuleUsedForUserControls is
                        // false is read but reported as ReadError with
                        // ExternalControlModuleNotUsedForUserControls, so it is not offered as a
                        // found device.
                        if (probonoPecs.IsExternalControlModuleUsedForUserControls)
                        {
                            ReportProgress(
                                progress,
                                FinetunerMedicalDeviceScannerStatus.FoundAndInitializedDevice,
                                medicalDevicescoveryInformation,
                                deviceProcessor);
                        }
                        else
                        {
                            ReportProgress(
                                progress,
                                FinetunerMedicalDeviceScannerStatus.ReadError,
                                medicalDevicescoveryInformation,
                                MedicalDeviceFailedToReadError.ExternalControlModuleNotUsedForUserControls);
                        }
                    }
                    else
                    {
                        // No processor could be created in any of the tries.
                        ReportProgress(
                            progress,
                            FinetunerMedicalDeviceScannerStatus.ReadError,
                            medicalDevicescoveryInformation,
                            MedicalDeviceFailedToReadError.NoData);
                    }

                    // The peripheral is closed after reading, both on success and on a read error;
                    // DeviceInitialized ends this processor's messages.
                    await connectedPeripheral.DisconnectAndDisposeAsync();
                    ReportProgress(progress, FinetunerMedicalDeviceScannerStatus.DeviceInitialized, medicalDevicescoveryInformation);
                }
            }
        }

        /// <summary>
        /// Releases the old peripheral, which is null on the first attempt, and then opens a fresh
        /// connection to the UUID with high connection priority.
        /// </summary>
        private async Task<IPeripheral> ReconnectAsync(
            IBluetoothLe service,
            IPeripheral peripheral,
            Uuid uuid,
            CancellationToken cancellationToken = default)
        {
            await peripheral.DisconnectAndDisposeAsync();

            return await PeripheralExtensions.CreateConnectionAsync(
                       uuid,
                       service,
                       ConnectionPriority.High,
                       cancellationToken);
        }

        /// <summary>
        /// Turns persisted relay processor descriptors into endpoints built from the first relay
        /// Bluetooth name and the relay's stored Bluetooth address. Entries of other device codes,
        /// and entries that fail to parse, are skipped.
        /// </summary>
        private IList<IEndpoint> FindPersistedWirelessRelayEndpoints(IEnumerable<string> deviceDescriptors)
        {
            var endpoints = new List<IEndpoint>();

            if (deviceDescriptors == null)
            {
                return endpoints;
            }

            foreach (string deviceDescriptorSerialized in deviceDescriptors)
            {
                try
                {
                    var descriptor =
                        MedicalDeviceDescriptor.Deserialize(deviceDescriptorSerialized);

                    if (descriptor.DeviceCode != DeviceCode.WirelessRelayProcessor)
                    {
                        continue;
                    }

                    var wrrDescriptor = new WirelessRelayProcessorDeviceDescriptor(descriptor);

                    endpoints.Add(
                        new Endpoint(
                            WirelessRelayConstants.BluetoothNames.First(),
                            wrrDescriptor.WirelessRelayBluetoothAddress));
                }
                catch (Exception)
                {
                }
            }

            return endpoints;
        }

        /// <summary>
        /// Handles each relay endpoint in turn: it opens the relay, reads the relay itself, finds
        /// the processors on the left and right sides and reads each processor that answers. Only
        /// processors read with success are returned, each with an empty Descriptor; their
        /// serialized descriptors go out only in progress messages. A new relay is created for each
        /// endpoint and disposed when that endpoint is done.
        /// </summary>
        private async Task<IEnumerable<MedicalDeviceDiscoveredInformation>> TaskInitializeWirelessRelayEndpoints(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            IEnumerable<IEndpoint> endpoints,
            CancellationToken cancellationToken = default)
        {
            var discoveryInformations = new List<MedicalDeviceDiscoveredInformation>();

            foreach (IEndpoint endpoint in endpoints)
            {
                // Relay Ids are the endpoint's unique address; the type stays Unknown because the
                // endpoint is not yet identified.
                var medicalDevicescoveryInformation = new MedicalDeviceDiscoveryInformation
                                                      {
                                                          Id = endpoint.UniqueAddress,
                                                          DeviceType = MedicalDeviceType.Unknown,
                                                          Side = Side.NotProcessor,
                                                          ParentDeviceId = string.Empty
                                                      };

                // Cancellation is only checked between endpoints; a requested cancel stops the
                // loop and returns the processors already collected.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                var wirelessRelay = _wirelessRelayFactory.Create(_serviceHost);

                // The finally block also runs on every continue below, so the relay is disposed
                // whether the endpoint succeeds or fails.
                try
                {
                    bool failedToOpen = false;

                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.DeviceFound,
                        medicalDevicescoveryInformation);

                    try
                    {
                        await
                            wirelessRelay.Open(
                                endpoint,
                                AuthDeviceType.Probono,
                                cancellationToken);
                    }
                    catch (AggregateException ae)
                    {
                        // Open may fail with an AggregateException; each flattened inner exception
                        // is logged at error level, while other exceptions are logged at debug
                        // level, and both cases report NoConnection.
                        foreach (var ex in ae.Flatten().InnerExceptions)
                        {
                            PortableLogger.Instance.Error(this.GetType().Name, ex.Message + @"
" + ex.StackTrace);
                        }

                        ReportProgress(
                            progress,
                            FinetunerMedicalDeviceScannerStatus.Error,
                            medicalDevicescoveryInformation,
                            MedicalDeviceFailedToConnectError.NoConnection);
                        failedToOpen = true;
                    }
                    catch (Exception ex)
                    {
                        ReportProgress(
                            progress,
                            FinetunerMedicalDeviceScannerStatus.Error,
                            medicalDevicescoveryInformation,
                            MedicalDeviceFailedToConnectError.NoConnection);
                        PortableLogger.Instance.Debug(this.GetType().Name, ex.Message + @"
" + ex.StackTrace);
                        failedToOpen = true;
                    }

                    if (failedToOpen)
                    {
                        continue;
                    }

                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.DeviceConnected,
                        medicalDevicescoveryInformation);

                    // A null result means the relay data could not be read, and ReadWirelessRelay
                    // has already reported ReadError.
                    IMedicalDevice wirelessRelayDevice = await ReadWirelessRelay(
                                                             progress,
                                                             wirelessRelay,
                                                             medicalDevicescoveryInformation,
                                                             cancellationToken);

                    if (wirelessRelayDevice == null)
                    {
                        ReportProgress(
                            progress,
                            FinetunerMedicalDeviceScannerStatus.DeviceInitialized,
                            medicalDevicescoveryInformation);
                        continue;
                    }

                    // Both sides are checked, and their processors found and connected, before
                    // either processor is read; a side with no processor gives null and is
                    // skipped.
                    MedicalDeviceDiscoveryInformation medicalDevicescoveryInformationLeftProcessor = InitializeWrr(
                        progress,
                        wirelessRelay,
                        ProcessorSide.Left,
                        out int processorIdLeftProcessor,
                        cancellationToken);

                    MedicalDeviceDiscoveryInformation medicalDevicescoveryInformationRightProcessor = InitializeWrr(
                        progress,
                        wirelessRelay,
                        ProcessorSide.Right,
                        out int processorIdRightProcessor,
                        cancellationToken);

                    // processorIdLeftProcessor only holds a real value when InitializeWrr returned
                    // a result, which is why the call depends on that check.
                    if (medicalDevicescoveryInformationLeftProcessor != null)
                    {
                        IMedicalDevice device = await Process(
                                                    progress,
                                                    wirelessRelay,
                                                    processorIdLeftProcessor,
                                                    medicalDevicescoveryInformationLeftProcessor,
                                                    cancellationToken);

                        if (device != null)
                        {
                            discoveryInformations.Add(
                                new MedicalDeviceDiscoveredInformation
                                {
                                    Descriptor = string.Empty,
                                    Device = device
                                });
                        }

                    }

                    if (medicalDevicescoveryInformationRightProcessor != null)
                    {
                        IMedicalDevice device = await Process(
                                                    progress,
                                                    wirelessRelay,
                                                    processorIdRightProcessor,
                                                    medicalDevicescoveryInformationRightProcessor,
                                                    cancellationToken);

                        if (device != null)
                        {
                            discoveryInformations.Add(
                                new MedicalDeviceDiscoveredInformation
                                {
                                    Descriptor = string.Empty,
                                    Device = device
                                });
                        }
                    }

                    // The relay's DeviceInitialized comes after both of its processors have
                    // finished.
                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.DeviceInitialized,
                        medicalDevicescoveryInformation);
                }
                finally
                {
                    wirelessRelay?.Dispose();
                }
            }

            return discoveryInformations;
        }

        /// <summary>
        /// Reads device, state and processor information from the open relay. It then writes them
        /// into a WirelessRelayCached, and that object, not the live relay the caller later
        /// disposes, is reported as found and returned. A read failure reports ReadError with
        /// NoData and returns null.
        /// </summary>
        private static async Task<IMedicalDevice> ReadWirelessRelay(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            IWirelessRelay wirelessRelay,
            MedicalDeviceDiscoveryInformation medicalDevicescoveryInformation,
            CancellationToken cancellationToken)
        {
            var dataContainer = new DataContainer();

            dataContainer.Add(new WirelessRelayDeviceInformation());
            dataContainer.Add(new WirelessRelayStateInformation());
            dataContainer.Add(new WirelessRelayProcessorsInformation());

            ReportProgress(
                progress,
                FinetunerMedicalDeviceScannerStatus.UpdatingDevice,
                medicalDevicescoveryInformation);

            try
            {
                await ((IDataExchange)wirelessRelay).ReadData(dataContainer, cancellationToken);
            }
            catch (Exception ex)
            {
                ReportProgress(
                    progress,
                    FinetunerMedicalDeviceScannerStatus.ReadError,
                    medicalDevicescoveryInformation,
                    MedicalDeviceFailedToReadError.NoData);

                PortableLogger.Instance.Debug("Ex.ReadInterface", ex.Message + @"
" + ex.StackTrace);

                return null;
            }

            // The two constructor arguments are used exactly as given; the reported relay holds
            // only what WriteData copies into it.
            var cachedWirelessRelay = new WirelessRelayCached("WIRGEN 1.0", "");

            await cachedWirelessRelay.WriteData(dataContainer, cancellationToken);

            var block =
                new MedicalDeviceDiscoveredInformation
                {
                    Device = cachedWirelessRelay,
                    Descriptor = string.Empty
                };

            ReportProgress(
                progress,
                FinetunerMedicalDeviceScannerStatus.FoundAndInitializedDevice,
                medicalDevicescoveryInformation,
                block);

            return cachedWirelessRelay;
        }

        /// <summary>
        /// Sets up one relay side. A side with no processor returns null with processorId left at
        /// 0. Otherwise it reports the processor as found, sends a ReadStorage remote control
        /// command through the relay and returns the processor's discovery information if the
        /// command succeeds. A failed command reports Error and returns null, so the caller never
        /// reads that side.
        /// </summary>
        private static MedicalDeviceDiscoveryInformation InitializeWrr(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            IWirelessRelay wirelessRelay,
            ProcessorSide side,
            out int processorId,
            CancellationToken cancellationToken)
        {
            processorId = 0;

            int? processorIdL = wirelessRelay.GetProcessorId(side);

            if (!processorIdL.HasValue)
            {
                return null;
            }

            processorId = processorIdL.Value;

            // The Id is the processor id as three little-endian bytes in hex, so for example
            // 0x0A0B0C is written from the bytes 0C 0B 0A; the relay's physical address is given
            // as parent.
            var medicalDevicescoveryInformation = new MedicalDeviceDiscoveryInformation
                                                  {
                                                      Id = ByteDataConverter.GetBytes(processorId, Endianness.LittleEndian, 3).AsHexString(),
                                                      DeviceType = MedicalDeviceType.Processor,
                                                      Side = side.ToSide(),
                                                      ParentDeviceId = wirelessRelay.PhysicalAddress
                                                  };

            ReportProgress(
                progress,
                FinetunerMedicalDeviceScannerStatus.DeviceFound,
                medicalDevicescoveryInformation);

            var pecs = new RemoteControlCommandBase
            {
                RemoteControlCommand = RemoteControlCommand.ReadStorage
            };

            // The command object gets its ReturnCode filled in, which is used below to tell why
            // the command failed.
            if (!wirelessRelay.SendRemoteControlCommand(
                    side,
                    pecs,
                    cancellationToken))
            {
                // These two storage return codes are reported as WirelessRelayIsOccupied; any
                // other failure counts as NoConnection.
                if (pecs.ReturnCode == RemoteControlCommandReturnCode.CommandIllegalInSelectedStorageArea
                    || pecs.ReturnCode == RemoteControlCommandReturnCode.CommandIllegalInStorageState)
                {
                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.Error,
                        medicalDevicescoveryInformation,
                        MedicalDeviceFailedToConnectError.WirelessRelayIsOccupied);
                }
                else
                {
                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.Error,
                        medicalDevicescoveryInformation,
                        MedicalDeviceFailedToConnectError.NoConnection);
                }

                return null;
            }

            ReportProgress(
                progress,
                FinetunerMedicalDeviceScannerStatus.DeviceConnected,
                medicalDevicescoveryInformation);

            return medicalDevicescoveryInformation;
        }

        /// <summary>
        /// Reads one processor behind a relay. It gets the processor key, fetches the device
        /// through the relay with that key, reads device, patient, remote control and side
        /// information, and reports the serialized descriptor. Every path reports DeviceInitialized
        /// exactly once; a failure also reports ReadError with a reason and returns null.
        /// </summary>
        private async Task<IMedicalDevice> Process(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            IWirelessRelay wirelessRelay,
            int processorId,
            MedicalDeviceDiscoveryInformation medicalDevicescoveryInformation,
            CancellationToken cancellationToken)
        {
            IMedicalDevice device = null;
            // Turns the Side set by InitializeWrr back into a ProcessorSide, the reverse of the
            // side.ToSide() call there.
            ProcessorSide processorSide = medicalDevicescoveryInformation.Side.ToProcessorSide();

            ReportProgress(
                progress,
                FinetunerMedicalDeviceScannerStatus.UpdatingDevice,
                medicalDevicescoveryInformation);

            byte[] processorKey;

            try
            {
                // The key request stops on cancellation or after TimeOutDiscoveryMsec, whichever
                // comes first; either case is reported as ProcessorNoAnswerToKeyRequest.
                processorKey = await _processorKeyGenerators.GetProcessorKey(processorId)
                                                            .WithCancellation(cancellationToken)
                                                            .WithTimeout(TimeOutDiscoveryMsec);
            }
            catch (Exception ex)
            {
                ReportProgress(
                    progress,
                    FinetunerMedicalDeviceScannerStatus.ReadError,
                    medicalDevicescoveryInformation,
                    MedicalDeviceFailedToReadError.ProcessorNoAnswerToKeyRequest);

                ReportProgress(
                    progress,
                    FinetunerMedicalDeviceScannerStatus.DeviceInitialized,
                    medicalDevicescoveryInformation);

                PortableLogger.Instance.Error(GetType().Name, "Failed to get processor key: " + ex.Message);

                return null;
            }

            try
            {
                // An exception here is only logged, and device stays null, which gives the NoData
                // report below.
                device = await wirelessRelay.GetProcessorData(processorSide, processorKey, cancellationToken);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error("Ex.GetProcessorData", ex.Message + @"
" + ex.StackTrace);
            }

            if (device == null)
            {
                ReportProgress(
                    progress,
                    FinetunerMedicalDeviceScannerStatus.ReadError,
                    medicalDevicescoveryInformation,
                    MedicalDeviceFailedToReadError.NoData);
            }
            else
            {
                var dataContainer = new DataContainer();

                dataContainer.Add(new ProcessorDeviceInformation());
                dataContainer.Add(new ProcessorPatientInformation());
                dataContainer.Add(new ProcessorEnabledRemoteControlCommands());
                dataContainer.Add(new ProcessorSideInformation());

                try
                {
                    await ((IDataExchange)device).ReadData(dataContainer, cancellationToken);
                }
                catch (Exception ex)
                {
                    PortableLogger.Instance.Error("Ex.ReadData", ex.Message + @"
" + ex.StackTrace);

                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.ReadError,
                        medicalDevicescoveryInformation,
                        MedicalDeviceFailedToReadError.NoData);

                    ReportProgress(
                        progress,
                        FinetunerMedicalDeviceScannerStatus.DeviceInitialized,
                        medicalDevicescoveryInformation);

                    return null;
                }

                ProcessorType processorType = dataContainer.FindService<IProcessorDeviceInformation>().Type;

                // Relay descriptors carry the processor id and relay address that
                // FindPersistedWirelessRelayEndpoints later reads back to rebuild the endpoint.
                var descriptor = new WirelessRelayProcessorDeviceDescriptor(
                    processorId,
                    wirelessRelay.PhysicalAddress,
                    processorSide.ToSide(),
                    processorType,
                    false);

                ReportProgress(
                    progress,
                    FinetunerMedicalDeviceScannerStatus.FoundAndInitializedDevice,
                    medicalDevicescoveryInformation,
                    new MedicalDeviceDiscoveredInformation
                    {
                        Device = device,
                        Descriptor = descriptor.Get().Serialize()
                    });
            }

            ReportProgress(
                progress,
                FinetunerMedicalDeviceScannerStatus.DeviceInitialized,
                medicalDevicescoveryInformation);

            return device;
        }

        /// <summary>
        /// Reads the processor id from the GATT characteristic and builds an IProcessor through
        /// FinetunerProcessorReader. The reader uses an I2C session over the peripheral with a
        /// connection timeout that depends on the platform. This method blocks and is called on the
        /// thread pool by TaskInitializeBleProcessors.
        /// </summary>
        private IProcessor CreateProcessor(
            IBluetoothLe service,
            IPeripheral connectedPeripheral,
            CancellationToken cancellationToken = default)
        {
            // The bytes are reversed before a three-byte little-endian decode, so the
            // characteristic is read most significant byte first: bytes 01 02 03 become 03 02 01
            // and decode to 0x010203. The read waits at most 40 ms.
            int encodedProcessorId =
                (int)ByteDataConverter.GetInt64FromBytes(
                    connectedPeripheral.GetCharacteristic(DradedorGattConstants.ProcessorIdCharacteristic)
                                       .ReadData(TimeSpan.FromMilliseconds(40), cancellationToken)
                                       .Reverse()
                                       .ToArray(),
                    Endianness.LittleEndian,
                    3);

            try
            {
                var processorReader =
                    new FinetunerProcessorReader(
                        new BleProcessorI2cSessionCreator(
                            connectedPeripheral,
                            _processorKeyGenerators,
                            service.RunningPlatform == RunningPlatform.Android
                                ? TimeOutProcessorConnection4SiMsec
                                : TimeOutProcessorConnectionMsec),
                        _serviceHost.FindService<IProcessorFactory>());

                return processorReader.Read(encodedProcessorId, cancellationToken);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Wraps a status and its parameters in one message. A null progress sends nothing, and an
        /// exception from the progress handler is logged rather than thrown, so a failing
        /// subscriber cannot abort the scan. The parameters differ by status, for example a
        /// discovery information, an error reason or a discovered device.
        /// </summary>
        public static void ReportProgress(
            IProgress<FinetunerMedicalDeviceScannerMessage> progress,
            FinetunerMedicalDeviceScannerStatus status,
            params object[] parameters)
        {
            try
            {
                progress?.Report(
                    new FinetunerMedicalDeviceScannerMessage { Status = status, Parameters = parameters });
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Debug(
                    "Ex.ReportProgress",
                    ex.Message + @"
" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs its body only once. The finalizer path, where disposing is false, only sets the
        /// flag, while an explicit Dispose also stops any running scan.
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

            StopScanning();
        }

        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Only marks the instance disposed; the finalizer never waits on the discovery task.
        /// </summary>
        ~FinetunerMedicalDeviceScanner()
        {
            try
            {
                Dispose(false);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, $"Error disposing of {GetType().FullName}: {ex.Message}");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
