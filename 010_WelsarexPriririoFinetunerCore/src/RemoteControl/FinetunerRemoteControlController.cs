/*
 * Keeps a left and a right processor remote-control view model, a combined two-sided view model, a
 * configuration view model and a wireless relay model in step with the devices an injected device
 * manager reports. A caller first passes processor data and a configuration to
 * SetActiveProcessorsAsync. That method refills the view models, clears the activity flags and
 * then asks the device manager to activate the matching descriptors. From then on the device
 * manager's DeviceEvent drives setup and teardown for each side, hooks the change events of the
 * relay and of each processor, and sets auto-refresh intervals. Connection states copied into the
 * side view models feed AreBothProcessorsConnected, and the per-side active flags feed
 * AreBothProcessorsActive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Model;
using Welsarex.Priririo.Finetuner.Core.HardwareManager;
using Welsarex.Priririo.Finetuner.Core.Model;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl
{
    /// <summary>
    /// The controller acts as its own remote-control view model. Each setter returns early when the
    /// value is unchanged, so OnPropertyChanged is raised only for real changes.
    /// </summary>
    public class FinetunerRemoteControlController : BaseModel, IFinetunerRemoteControlController
    {
        /// <summary>
        /// Returns the controller itself, so the controller interface and the view model interface
        /// share one set of state and notifications.
        /// </summary>
        public IFinetunerRemoteControlViewModel RemoteControlViewModel
        {
            get { return this; }
        }
    
        public IWirelessRelayModel WirelessRelayModel
        {
            get { return m_WirelessRelayModel; }
        }

        public IProcessorRemoteControlViewModel ProcessorLeftViewModel
        {
            get { return m_ProcessorLeftViewModel; }
        }

        public IProcessorRemoteControlViewModel ProcessorRightViewModel
        {
            get { return m_ProcessorRightViewModel; }
        }

        public IProcessorRemoteControlCombinedViewModel ProcessorCombinedControlViewModel
        {
            get { return m_ProcessorCombinedViewModel; }
        }

        public IConfigurationViewModel ConfigurationViewModel
        {
            get { return m_ConfigurationViewModel; }
        }

        /// <summary>
        /// SetupLeftProcessor sets this to true, and TeardownLeftProcessor and
        /// SetActiveProcessorsAsync set it to false. Each change also announces
        /// AreBothProcessorsActive, because that property is computed from this one and raises
        /// nothing itself.
        /// </summary>
        public bool IsLeftProcessorActive
        {
            get { return m_IsLeftProcessorActive; }
            set
            {
                if (m_IsLeftProcessorActive == value)
                {
                    return;
                }

                m_IsLeftProcessorActive = value;
                OnPropertyChanged("IsLeftProcessorActive");
                OnPropertyChanged("AreBothProcessorsActive");
            }
        }

        /// <summary>
        /// Mirrors IsLeftProcessorActive for the right side and sends the same extra notification
        /// for the computed AreBothProcessorsActive.
        /// </summary>
        public bool IsRightProcessorActive
        {
            get { return m_IsRightProcessorActive; }
            set
            {
                if (m_IsRightProcessorActive == value)
                {
                    return;
                }

                m_IsRightProcessorActive = value;
                OnPropertyChanged("IsRightProcessorActive");
                OnPropertyChanged("AreBothProcessorsActive");
            }
        }

        /// <summary>
        /// Computed on every read and not stored. It is announced only by the two side setters, so
        /// any new code that changes either side's flag must raise this name as well.
        /// </summary>
        public bool AreBothProcessorsActive
        {
            get { return IsLeftProcessorActive && IsRightProcessorActive; }
        }

        /// <summary>
        /// Device events can only raise this to true (through |=), and only
        /// SetActiveProcessorsAsync resets it to false. Once any processor in the current set
        /// reports Disabled, the flag stays true even if that processor later connects.
        /// </summary>
        public bool IsDisabledProcessorPresent
        {
            get { return m_IsDisabledProcessorPresent; }
            set
            {
                if (m_IsDisabledProcessorPresent == value)
                {
                    return;
                }

                m_IsDisabledProcessorPresent = value;
                OnPropertyChanged("IsDisabledProcessorPresent");
            }
        }

        /// <summary>
        /// Follows the same latching rule as IsDisabledProcessorPresent, but for processors
        /// reported as Unpaired.
        /// </summary>
        public bool IsUnpairedProcessorPresent
        {
            get { return m_IsUnpairedProcessorPresent; }
            set
            {
                if (m_IsUnpairedProcessorPresent == value)
                {
                    return;
                }

                m_IsUnpairedProcessorPresent = value;
                OnPropertyChanged("IsUnpairedProcessorPresent");
            }
        }
        
        /// <summary>
        /// Only ChangeAreBothProcessorsConnected writes this, recomputing it from the connection
        /// states of the two side view models.
        /// </summary>
        public bool AreBothProcessorsConnected
        {
            get { return m_AreBothProcessorsConnected; }
            set
            {
                if (m_AreBothProcessorsConnected == value)
                {
                    return;
                }

                m_AreBothProcessorsConnected = value;
                OnPropertyChanged("AreBothProcessorsConnected");
            }
        }

        /// <summary>
        /// Created once and then updated in place by the relay handlers, so bindings to this
        /// instance remain valid when a relay reconnects.
        /// </summary>
        private readonly IWirelessRelayModel m_WirelessRelayModel = new WirelessRelayModel();

        private readonly
            ProcessorRemoteControlViewModel m_ProcessorLeftViewModel;

        private readonly
            ProcessorRemoteControlViewModel m_ProcessorRightViewModel;

        private readonly
            ProcessorRemoteControlCombinedViewModel m_ProcessorCombinedViewModel;
        
        /// <summary>
        /// ConfigurationToViewModel refills this on each SetActiveProcessorsAsync call. The same
        /// instance is also handed to the combined view model.
        /// </summary>
        private readonly ConfigurationViewModel m_ConfigurationViewModel = new ConfigurationViewModel();

        private bool m_IsLeftProcessorActive;

        private bool m_IsRightProcessorActive;

        private bool m_IsDisabledProcessorPresent;
        
        private bool m_IsUnpairedProcessorPresent;
        
        private bool m_AreBothProcessorsConnected;

        /// <summary>
        /// One execution manager instance is shared by the left, right and combined view models.
        /// </summary>
        private readonly RelayCommandExecutionManager m_SynchronousExecutionManager =
            new RelayCommandExecutionManager();

        private readonly IFinetunerMedicalDeviceManager m_DeviceManager;

        /// <summary>
        /// Interval given to a processor's auto-refresh service when that processor connects.
        /// SetActiveProcessorsAsync stores it and DeviceManagerOnDeviceEvent reads it later, so it
        /// stays 0 until the first activation call.
        /// </summary>
        private int m_ProcessorAutoRefreshInterval;

        /// <summary>
        /// Builds the view models in dependency order, because the combined view model takes the
        /// finished left and right view models and the configuration view model. A null device
        /// manager throws ArgumentNullException. analyticsService may be null and is passed on
        /// unchanged.
        /// </summary>
        public FinetunerRemoteControlController(
            IFinetunerMedicalDeviceManager deviceManager,
            IAnalyticsService analyticsService = null)
        {
            m_DeviceManager = deviceManager ?? throw new ArgumentNullException(nameof(deviceManager));
            
            m_ProcessorLeftViewModel = new ProcessorRemoteControlViewModel(ProcessorSide.Left, analyticsService, m_SynchronousExecutionManager);
            m_ProcessorRightViewModel = new ProcessorRemoteControlViewModel(ProcessorSide.Right, analyticsService, m_SynchronousExecutionManager);
            m_ProcessorCombinedViewModel = new ProcessorRemoteControlCombinedViewModel(m_ProcessorLeftViewModel, m_ProcessorRightViewModel, m_ConfigurationViewModel, m_SynchronousExecutionManager, analyticsService);
            
            // Removing the handler before adding it leaves exactly one subscription from this
            // instance; Dispose removes it again.
            deviceManager.DeviceEvent -= DeviceManagerOnDeviceEvent;
            deviceManager.DeviceEvent += DeviceManagerOnDeviceEvent;
        }

        /// <summary>
        /// Mapping, view model resets and flag clearing all happen before the device manager is
        /// asked to activate anything, so the previous set's state is gone before the call that
        /// starts activation. processors is enumerated three times (two FirstOrDefault calls and
        /// the final Select). configuration is read without a null check.
        /// </summary>
        public Task SetActiveProcessorsAsync(IEnumerable<ProcessorData> processors, Configuration configuration, int processorAutoRefreshInterval = 3000)
        {
            m_ProcessorAutoRefreshInterval = processorAutoRefreshInterval;

            // Only the first entry for each side is mapped, and a missing side gives null, which
            // leaves that side's view model disabled and empty. Every descriptor in processors is
            // still passed to the device manager, including extra entries for the same side.
            var left = processors.FirstOrDefault(x => x.Side == Side.Left);
            var right = processors.FirstOrDefault(x => x.Side == Side.Right);
            
            ProcessorLeftDataToProcessorRemoteControlViewModel(m_ProcessorLeftViewModel, left);
            ProcessorLeftDataToProcessorRemoteControlViewModel(m_ProcessorRightViewModel, right);

            ConfigurationToViewModel(configuration);
            
            ProcessorDataToProcessorRemoteControlCombinedViewModel(m_ProcessorCombinedViewModel, left, right);

            m_ProcessorLeftViewModel.ResetModel();
            m_ProcessorRightViewModel.ResetModel();
            
            IsLeftProcessorActive = false;
            IsRightProcessorActive = false;
            IsDisabledProcessorPresent = false;
            IsUnpairedProcessorPresent = false;
            
            return m_DeviceManager.SetActiveMedicalDevicesAsync(processors.Select(x => x.Descriptor));
        }

        /// <summary>
        /// Only delegates to the device manager. Here, view models and flags are left as they are.
        /// </summary>
        public Task UnsetActiveProcessorsAsync()
        {
            return m_DeviceManager.ResetActiveMedicalDevicesAsync();
        }

        #region Remote Control Processor VM Mapping

        /// <summary>
        /// Maps one processor's data into whichever view model is passed, so it serves both sides.
        /// The three control flags are cleared and both collections emptied first, so null data
        /// leaves the view model disabled and empty instead of keeping the previous processor's
        /// entries. Inputs are added as given, and each program becomes a new ProgramViewModel
        /// holding its number and name.
        /// </summary>
        private void ProcessorLeftDataToProcessorRemoteControlViewModel(ProcessorRemoteControlViewModel viewModel, ProcessorData data)
        {
            viewModel.IsVolumeControlEnabled = false;
            viewModel.IsSensitivityControlEnabled = false;
            viewModel.IsResetToDefaultsControlEnabled = false;
            
            viewModel.Inputs.Clear();
            viewModel.Programs.Clear();

            if (data == null)
            {
                return;
            }
            
            viewModel.IsVolumeControlEnabled = data.IsVolumeEnabled;
            viewModel.IsSensitivityControlEnabled = data.IsSensitivityEnabled;
            viewModel.IsResetToDefaultsControlEnabled = data.IsResetDefaultsEnabled;
            
            foreach (var input in data.AvailableInputs)
            {
                viewModel.Inputs.Add(input);
            }
            
            foreach (var program in data.AvailablePrograms)
            {
                viewModel.Programs.Add(new ProgramViewModel{Number = program.Number, Name = program.Name});
            }
        }

        #endregion
        #region Remote Control Processor Combined VM Mapping

        /// <summary>
        /// Each sync flag is true only when both sides exist and both allow the control. For
        /// example, left volume enabled with the right side missing gives false.
        /// </summary>
        private void ProcessorDataToProcessorRemoteControlCombinedViewModel(ProcessorRemoteControlCombinedViewModel viewModel, ProcessorData left, ProcessorData right)
        {
            viewModel.IsVolumeSyncControlEnabled = left != null && left.IsVolumeEnabled && right != null && right.IsVolumeEnabled;
            viewModel.IsSensitivitySyncControlEnabled = left != null && left.IsSensitivityEnabled && right != null && right.IsSensitivityEnabled;
            viewModel.IsRestoreDefaultsSyncControlEnabled = left != null && left.IsResetDefaultsEnabled && right != null && right.IsResetDefaultsEnabled;
            
            
            viewModel.Programs.Clear();
            viewModel.Inputs.Clear();

            // Programs are offered for syncing only when both sides list the same programs.
            // Otherwise nothing is added. Entries from a previous call are cleared above.
            var programsToSync = left != null && right != null
                                              && IsEquatable(left.AvailablePrograms, right.AvailablePrograms)
                ? left.AvailablePrograms
                : Enumerable.Empty<Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Program>();
            
            // A program whose Number is already listed is skipped. Two programs with the same
            // number but different names therefore produce one entry, carrying the first name.
            foreach (var program in programsToSync)
            {
                if(viewModel.Programs.Any(x => x.Number == program.Number))
                {
                    continue;
                }
                
                viewModel.Programs.Add(new ProgramViewModel{Number = program.Number, Name = program.Name});
            }
            
            // Inputs follow the same rule as programs: they are offered only when both sides list
            // the same set, and otherwise the collection stays empty.
            var inputsToSync = left != null && right != null
                                            && IsEquatable(left.AvailableInputs, right.AvailableInputs) 
                ? left.AvailableInputs
                : Enumerable.Empty<ProcessorInputSelection>();
            
            foreach (var input in inputsToSync)
            {
                // Contains uses the input's default equality, so equal inputs that repeat are
                // added only once.
                if (viewModel.Inputs.Contains(input))
                {
                    continue;
                }
                
                viewModel.Inputs.Add(input);
            }
        }

        #endregion
        #region Configuration VM Mapping

        /// <summary>
        /// Copies the seven combine flags one to one; nothing else on the configuration view model
        /// is touched.
        /// </summary>
        private void ConfigurationToViewModel(Configuration configuration)
        {
            m_ConfigurationViewModel.ShouldCombineVolume = configuration.ShouldCombineVolume;
            m_ConfigurationViewModel.ShouldCombineSensitivity = configuration.ShouldCombineSensitivity;
            m_ConfigurationViewModel.ShouldCombineRestoreDefaults = configuration.ShouldCombineRestoreDefaults;
            m_ConfigurationViewModel.ShouldCombinePrograms = configuration.ShouldCombinePrograms;
            m_ConfigurationViewModel.ShouldCombineInputs = configuration.ShouldCombineInputs;
            m_ConfigurationViewModel.ShouldCombineMicMonitor = configuration.ShouldCombineMicMonitor;
            m_ConfigurationViewModel.ShouldCombineStreaming = configuration.ShouldCombineStreaming;
                        
        }
        #endregion

        /// <summary>
        /// Treats the two sequences as equal sets of distinct items. Both must be non-empty and
        /// have the same count, and every item of sequenceA must appear in sequenceB. Because
        /// Intersect returns distinct items, duplicates make the check fail. For example, [1,2,3]
        /// against [3,2,1] intersects to 3 items and gives true, and [1,2] against [2,3] intersects
        /// to 1 item and gives false. [1,1,2] against [1,2,2] intersects to 2 items, fewer than the
        /// count of 3, and gives false. Order is ignored. Equality uses comparer when one is given,
        /// otherwise the default comparer for TData.
        /// </summary>
        private bool IsEquatable<TData>(
            IEnumerable<TData> sequenceA,
            IEnumerable<TData> sequenceB, 
            IEqualityComparer<TData> comparer = null)
        {
            // Two empty lists count as not equal, so nothing is offered for syncing when neither
            // side reports any entries.
            if (sequenceA.Count() == 0 || sequenceB.Count() == 0)
            {
                return false;
            }

            if (sequenceA.Count() != sequenceB.Count())
            {
                return false;
            }

            var intersect = comparer == null ? sequenceA.Intersect(sequenceB) : sequenceA.Intersect(sequenceB, comparer);

            if (intersect.Count() != sequenceA.Count())
            {
                return false;
            }
            
            return true;
        }


        #region Device Manager Events

        /// <summary>
        /// The device is tested as a relay and as a processor in two separate branches, so an
        /// object implementing both interfaces would go through both.
        /// </summary>
        private void DeviceManagerOnDeviceEvent(object sender, FinetunerDeviceManagerEvent deviceManagerEvent)
        {
            var wirelessRelay = deviceManagerEvent.Device as IWirelessRelay;
            if (wirelessRelay != null)
            {
                switch (deviceManagerEvent.DeviceState)
                {
                    case DeviceState.Connected:
                        // Handlers are detached before they are attached, so repeated Connected
                        // events for the same relay do not pile up subscriptions.
                        WirelessRelayModel.ConnectionState = wirelessRelay.ConnectionState;
                        wirelessRelay.PropertyChanged -= WirelessRelayOnPropertyChanged;
                        wirelessRelay.PropertyChanged += WirelessRelayOnPropertyChanged;
                        wirelessRelay.DataChanged -= WirelessRelayOnDataChanged;
                        wirelessRelay.DataChanged += WirelessRelayOnDataChanged;
                        
                        // The relay's auto-refresh interval is fixed at 500 here, regardless of
                        // the interval passed to SetActiveProcessorsAsync. A relay without an
                        // IAutoRefresh service is left unchanged.
                        var autoRefreshService = wirelessRelay.FindService<IAutoRefresh>();
                        if (autoRefreshService != null)
                        {
                            autoRefreshService.AutoRefreshInterval = 500;
                        }
                        break;
                    case DeviceState.Disconnected:
                        // No action needed
                        break;
                }
            }

            var processor = deviceManagerEvent.Device as IProcessor;
            if (processor != null)
            {
                var autoRefreshService = processor.FindService<IAutoRefresh>();
                switch (deviceManagerEvent.DeviceState)
                {
                    // Disabled and Unpaired processors are still set up and marked active on their
                    // side, but only a Connected processor keeps auto-refresh running; the others
                    // get an interval of 0. For example, with the default 3000, a Connected left
                    // processor gets 3000 and an Unpaired one gets 0.
                    case DeviceState.Connected:
                    case DeviceState.Disabled:
                    case DeviceState.Unpaired:
                        // When the side is neither Left nor Right, no view model is set up, but
                        // the auto-refresh and presence-flag steps below still run.
                        if (deviceManagerEvent.Side == Side.Left)
                        {
                            SetupLeftProcessor(processor);
                        }

                        if (deviceManagerEvent.Side == Side.Right)
                        {
                            SetupRightProcessor(processor);
                        }
                        
                        if (autoRefreshService != null)
                        {
                            autoRefreshService.AutoRefreshInterval = deviceManagerEvent.DeviceState == DeviceState.Connected ? m_ProcessorAutoRefreshInterval : 0;
                        }
                        
                        // |= can only raise these flags, so a later Connected event for the same
                        // processor does not clear them.
                        IsDisabledProcessorPresent |= deviceManagerEvent.DeviceState == DeviceState.Disabled;
                        IsUnpairedProcessorPresent |= deviceManagerEvent.DeviceState == DeviceState.Unpaired;

                        break;
                    
                    case DeviceState.Disconnected:
                        if (deviceManagerEvent.Side == Side.Left)
                        {
                            TeardownLeftProcessor();
                        }

                        if (deviceManagerEvent.Side == Side.Right)
                        {
                            TeardownRightProcessor();
                        }
                        break;
                }
            }
        }

        #endregion
        #region Processor Setup

        /// <summary>
        /// Hands the processor's data exchange and command creator services to the left view model
        /// and re-subscribes to its PropertyChanged without creating duplicates. It then copies the
        /// current connection state and recomputes AreBothProcessorsConnected.
        /// IsLeftProcessorActive is set last, so the view model is already wired when the active
        /// flag is announced.
        /// </summary>
        private void SetupLeftProcessor(IProcessor candidate)
        {
            m_ProcessorLeftViewModel.SetServices(candidate.FindService<IDataExchange>(), candidate.FindService<IDeviceCommandCreator>());
            
            candidate.PropertyChanged -= LeftProcessorOnPropertyChanged;
            candidate.PropertyChanged += LeftProcessorOnPropertyChanged;

            m_ProcessorLeftViewModel.ConnectionState = candidate.ConnectionState;
            ChangeAreBothConnected();

            IsLeftProcessorActive = true;
        }

        /// <summary>
        /// Right-side counterpart of SetupLeftProcessor, using the right view model and
        /// RightProcessorOnPropertyChanged.
        /// </summary>
        private void SetupRightProcessor(IProcessor candidate)
        {
            m_ProcessorRightViewModel.SetServices(candidate.FindService<IDataExchange>(), candidate.FindService<IDeviceCommandCreator>());
            
            candidate.PropertyChanged -= RightProcessorOnPropertyChanged;
            candidate.PropertyChanged += RightProcessorOnPropertyChanged;

            m_ProcessorRightViewModel.ConnectionState = candidate.ConnectionState;
            ChangeAreBothConnected();

            IsRightProcessorActive = true;
        }

        #endregion
        #region Processor Teardown

        /// <summary>
        /// Clears the active flag first, then resets the left view model and recomputes
        /// AreBothProcessorsConnected from both view models' connection states.
        /// </summary>
        private void TeardownLeftProcessor()
        {
            IsLeftProcessorActive = false;
            
            m_ProcessorLeftViewModel.ResetModel();
            ChangeAreBothConnected();
        }

        private void TeardownRightProcessor()
        {
            IsRightProcessorActive = false;
            
            m_ProcessorRightViewModel.ResetModel();
            ChangeAreBothConnected();
        }

        #endregion
        #region Wireless Relay Events

        /// <summary>
        /// sender is cast to IWirelessRelay, so this handler must only be attached to relays, as
        /// DeviceManagerOnDeviceEvent does. Only ConnectionState and Id are copied into the relay
        /// model; all other property names are ignored.
        /// </summary>
        private void WirelessRelayOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var wirelessRelay = (IWirelessRelay)sender;
            
            switch (propertyChangedEventArgs.PropertyName)
            {
                case nameof(IWirelessRelay.ConnectionState):
                    WirelessRelayModel.ConnectionState = wirelessRelay.ConnectionState;
                    break;
                
                case nameof(IWirelessRelay.Id):
                    WirelessRelayModel.DeviceInformation.SerialNumber = wirelessRelay.Id;
                    break;
            }
        }

        /// <summary>
        /// Reacts only to state-information changes and reads them into the relay model's existing
        /// StateInformation object. An async void handler has no caller that can observe a failure,
        /// so any exception from ReadData is caught here and logged with its message and stack
        /// trace.
        /// </summary>
        private async void WirelessRelayOnDataChanged(object sender, DataChangedEventArgs e)
        {
            if (e.DataType != typeof(IWirelessRelayStateInformation))
            {
                return;
            }
            
            try
            {
                await ((IWirelessRelay)sender).ReadData(WirelessRelayModel.StateInformation);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, ex.Message + ": " + ex.StackTrace);
            }
        }

        #endregion
        #region Processor Events

        /// <summary>
        /// Only ConnectionState changes are handled. A Disconnected state also resets the left view
        /// model, and AreBothProcessorsConnected is recomputed on every state change. Exceptions
        /// are logged rather than passed back to the processor raising the event.
        /// </summary>
        private void LeftProcessorOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(IProcessor.ConnectionState))
            {
                return;
            }
            
            var connectionState = ((IProcessor) sender).ConnectionState;

            try
            {
                m_ProcessorLeftViewModel.ConnectionState = connectionState;
                
                if (m_ProcessorLeftViewModel.ConnectionState == ConnectionState.Disconnected)
                {
                    m_ProcessorLeftViewModel.ResetModel();
                }
                
                ChangeAreBothConnected();
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, ex.Message + ": " + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// Right-side counterpart of LeftProcessorOnPropertyChanged, updating the right view model.
        /// </summary>
        private void RightProcessorOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != nameof(IProcessor.ConnectionState))
            {
                return;
            }
            
            var connectionState = ((IProcessor) sender).ConnectionState;

            try
            {
                m_ProcessorRightViewModel.ConnectionState = connectionState;
                
                if (m_ProcessorRightViewModel.ConnectionState == ConnectionState.Disconnected)
                {
                    m_ProcessorRightViewModel.ResetModel();
                }
                
                ChangeAreBothConnected();
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error(GetType().Name, ex.Message + ": " + ex.StackTrace);
            }
        }

        #endregion
        #region Processors Setup State Machine

        /// <summary>
        /// True only when both side view models report Connected; for example, left Connected and
        /// right Disconnected gives false.
        /// </summary>
        private void ChangeAreBothConnected()
        {
            AreBothProcessorsConnected =
                m_ProcessorRightViewModel.ConnectionState == ConnectionState.Connected &&
                m_ProcessorLeftViewModel.ConnectionState == ConnectionState.Connected;
        }

        #endregion
        /// <summary>
        /// Detaches only the device manager subscription. Any exception from the removal is
        /// swallowed, so Dispose does not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_DeviceManager != null)
                {
                    m_DeviceManager.DeviceEvent -= DeviceManagerOnDeviceEvent;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
