/*
 * Reads an Opus3 processor's identity, configuration, patient data and enabled remote-control
 * commands into caller-supplied data models. Basic settings come from a remote controller's cached
 * state, refreshed once when the last update did not succeed. The information services are filled
 * from EEPROM blocks read in a fixed order: device descriptor, configuration, then system bank.
 * The controller's state-updated event is turned into connection-state changes and basic-settings
 * data-change notifications. Writing is not supported, and disposal unsubscribes from and disposes
 * the controller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.DescriptiveData;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3
{
    public partial class ProcessorOpus3 : Processor, IAutoRefresh, IDeviceCommandCreator
    {
        /// <summary>
        /// Set once by Dispose; after that ReadData and WriteData throw ObjectDisposedException
        /// instead of touching the EEPROM or controller.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// These expose cached instances that the Read* methods refill in place, so their values
        /// are only as current as the last successful ReadData.
        /// </summary>
        public SystemBank SystemBank { get { return _systemBank; } }
        public DeviceDescriptor DeviceDescriptor { get { return _deviceDescriptor; } }
        public DescriptiveDataOpus3 DescriptiveData { get { return _descriptiveData; } }

        private readonly SystemBank _systemBank = new SystemBank();
        private readonly DeviceDescriptor _deviceDescriptor = new DeviceDescriptor();
        private readonly DescriptiveDataOpus3 _descriptiveData = new DescriptiveDataOpus3();
        /// <summary>
        /// Supplies the basic-settings state, command creation and auto-refresh; its
        /// ProcessorStateUpdated event drives this processor's connection state.
        /// </summary>
        private readonly ProcessorRemoteController<AsicStatusTppe> _processorRemoteController = new ProcessorRemoteController<AsicStatusTppe>();

        /// <summary>
        /// Any of these on a model triggers the three EEPROM reads in ReadData;
        /// IProcessorBasicSettings is absent because it is filled from controller state instead.
        /// </summary>
        private readonly IList<Type> _informationTypes = new List<Type>
        {
            typeof(IProcessorDeviceInformation),
            typeof(IProcessorSideInformation),
            typeof(IProcessorPatientInformation),
            typeof(IProcessorEnabledRemoteControlCommands)
        };

        /// <summary>
        /// Basic settings plus the four EEPROM-backed information types; as an iterator it yields a
        /// fresh sequence on each enumeration.
        /// </summary>
        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                yield return typeof(IProcessorBasicSettings);
                yield return typeof(IProcessorDeviceInformation);
                yield return typeof(IProcessorSideInformation);
                yield return typeof(IProcessorPatientInformation);
                yield return typeof(IProcessorEnabledRemoteControlCommands);
            }
        }

        /// <summary>
        /// Pass-through to the controller, so assigning here replaces the controller's
        /// remote-control channel.
        /// </summary>
        public override Communication.IProcessorRemoteControl RemoteControl
        {
            get { return _processorRemoteController.ProcessorRemoteControl; }
            set { _processorRemoteController.ProcessorRemoteControl = value; }
        }

        public IEnumerable<Type> SupportedCommandTypes { get { return _processorRemoteController.SupportedCommandTypes; } }

        public int AutoRefreshInterval
        {
            get { return _processorRemoteController.AutoRefreshInterval; }
            set
            {
                // Skipping equal values keeps PropertyChanged from firing when nothing changed.
                if (AutoRefreshInterval == value)
                    return;

                _processorRemoteController.AutoRefreshInterval = value;
                OnPropertyChanged("AutoRefreshInterval");
            }
        }

        public ProcessorOpus3(int id)
            : base(new EepromOpus3(), id)
        {
            // Removing before adding leaves at most one subscription of this handler; Dispose
            // removes it again.
            _processorRemoteController.ProcessorStateUpdated -= ProcessorRemoteControllerOnProcessorStateUpdated;
            _processorRemoteController.ProcessorStateUpdated += ProcessorRemoteControllerOnProcessorStateUpdated;
        }

        public override async Task<bool> ReadData(IData model, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_disposed)
                throw new ObjectDisposedException("dataModel25");

            if (model == null)
                throw new ArgumentNullException("dataModel24");

            // This runs outside the try below, so an exception from TransferDataTo propagates to
            // the caller rather than becoming a false result.
            if (model.ImplementsService<IProcessorBasicSettings>())
            {
                if (!await UpdateBasicSettings((IProcessorBasicSettings)model))
                    return false;
            }

            try
            {
                // Reads run in dependency order and stop at the first failure; blocks read before
                // that failure stay updated, later ones keep their previous values.
                if (_informationTypes.Any(t => model.ImplementsService(t)))
                {
                    if (!await ReadDeviceDescriptor(cancellationToken))
                        return false;

                    if (!await ReadConfiguration(cancellationToken))
                        return false;

                    if (!await ReadSystemBank(cancellationToken))
                        return false;
                }

                // Each call passes the service object as IData, and ReadProcessorInformation then
                // looks up all three information services on it, filling whichever it finds.
                if (model.ImplementsService<IProcessorPatientInformation>())
                    ReadProcessorInformation(model.FindService<IProcessorPatientInformation>());

                if (model.ImplementsService<IProcessorSideInformation>())
                    ReadProcessorInformation(model.FindService<IProcessorSideInformation>());

                if (model.ImplementsService<IProcessorDeviceInformation>())
                    ReadProcessorInformation(model.FindService<IProcessorDeviceInformation>());

                if (model.ImplementsService<IProcessorEnabledRemoteControlCommands>())
                    ReadEnabledRemoteControlCommands(model.FindService<IProcessorEnabledRemoteControlCommands>());
            }
            catch (Exception ex)
            {
                // Any failure while copying, such as an unknown side value, is logged at debug
                // level and reported as false.
                PortableLogger.Instance.Debug(GetType().Name, ex.Message + "fd55e6fd56a3e08c5dba27665e6df4f1" + ex.StackTrace);
                return false;
            }

            return true;
        }

        protected async Task<bool> ReadSystemBank(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var systemBank = SystemBank;
                // Reads exactly the bank's size from its address and parses the bytes into the
                // cached instance in place.
                byte[] image = await Eeprom.ReadAsync(SystemBank.Address, SystemBank.Size, cancellationToken);

                systemBank.SetFromImage(image);
            }
            catch (Exception e)
            {
                // Only the message is logged here, without the stack trace the other readers
                // include.
                PortableLogger.Instance.Error(GetType().Name, e.Message);
                return false;
            }

            return true;
        }

        protected async Task<bool> ReadDeviceDescriptor(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var deviceDescriptor = DeviceDescriptor;
                byte[] image = await Eeprom.ReadAsync(DeviceDescriptor.Address, DeviceDescriptor.Size, cancellationToken);

                deviceDescriptor.SetFromImage(image);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, e.Message + "fd55e6fd56a3e08c5dba27665e6df4f1" + e.StackTrace);
                return false;
            }

            return true;
        }

        protected virtual async Task<bool> ReadConfiguration(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // The two bytes at the offset are a big-endian length; for example 0x01, 0x2C
                // gives 256 + 44 = 300 bytes of payload.
                byte[] sizeData = await Eeprom.ReadAsync(ProcessorOpus3Constants.DescriptiveConfigurationDataOffset, 2, cancellationToken);
                var size = (sizeData[0] << 8) + sizeData[1];

                PortableLogger.Instance.Debug(GetType().Name, $"Descriptor size = {size}");

                // The payload starts right after the length header and is capped at the maximum
                // size, so a corrupt length cannot request an oversized read.
                byte[] data = await Eeprom.ReadAsync(ProcessorOpus3Constants.DescriptiveConfigurationDataOffset + 2, Math.Min(size, ProcessorOpus3Constants.MaximumDescriptiveConfigurationDataSize), cancellationToken);

                // Get<T> returns null when the parsed structure lacks that section, which is
                // turned into an exception and thus a false result.
                var structure = DescriptiveDataOpus3.CreateFromByteArray(data);

                var configurationData = structure.Get<ConfigurationData>();
                if (configurationData == null)
                    throw new InvalidDataException("Returned configuration data is null");

                // ConfigurationData is replaced before the sub-data check, so a missing sub-data
                // section leaves new configuration data beside the previous sub-data.
                DescriptiveData.ConfigurationData = new ConfigurationData();
                DescriptiveData.ConfigurationData.SetFromDescriptiveData(configurationData);

                var configurationSubData = structure.Get<ConfigurationSubData>();
                if (configurationSubData == null)
                    throw new InvalidDataException("Returned configuration subdata is null");

                DescriptiveData.ConfigurationSubData = new ConfigurationSubData();
                DescriptiveData.ConfigurationSubData.SetFromDescriptiveData(configurationSubData);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, e.Message + "fd55e6fd56a3e08c5dba27665e6df4f1" + e.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Relies on DeviceDescriptor, SystemBank and DescriptiveData having been filled by the
        /// readers; a service that FindService does not return is skipped.
        /// </summary>
        private void ReadProcessorInformation(IData data)
        {
            var deviceInformationService = data.FindService<IProcessorDeviceInformation>();
            if (deviceInformationService != null)
            {
                deviceInformationService.Type = DeviceDescriptor.ProcessorType;
                deviceInformationService.Revision = DeviceDescriptor.Revision;

                deviceInformationService.Id = SystemBank.ProcessorId;
                deviceInformationService.SerialNumber = DescriptiveData.ConfigurationData.HardwareSerial;
            }

            var sideInformationService = data.FindService<IProcessorSideInformation>();
            if (sideInformationService != null)
            {
                // Only left and right are mapped; any other stored side throws, which ReadData
                // catches and reports as false.
                switch (DescriptiveData.ConfigurationData.Side)
                {
                    case Side.Left:
                        sideInformationService.Side = ProcessorSide.Left;
                        break;
                    case Side.Right:
                        sideInformationService.Side = ProcessorSide.Right;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            var patientInformationService = data.FindService<IProcessorPatientInformation>();
            if (patientInformationService != null)
            {
                patientInformationService.Id = DescriptiveData.ConfigurationSubData.PatientId;
                patientInformationService.FirstName = DescriptiveData.ConfigurationSubData.FirstName;
                patientInformationService.LastName = DescriptiveData.ConfigurationSubData.LastName;
                patientInformationService.SurgeryDate = DescriptiveData.ConfigurationSubData.SurgeryDate;
                patientInformationService.ImplantSerial = DescriptiveData.ConfigurationSubData.ImplantSerial;
                // The stored implant type is a name and is converted through the ToImplantType
                // extension.
                patientInformationService.ImplantType = DescriptiveData.ConfigurationSubData.ImplantTypeName.ToImplantType();
            }
        }

        /// <summary>
        /// Copies the remote control commands the system bank enables; a pair (up/down) counts as
        /// enabled when either direction is.
        /// </summary>
        private void ReadEnabledRemoteControlCommands(IProcessorEnabledRemoteControlCommands enabledCommands)
        {
            enabledCommands.IsSetVolumeEnabled = SystemBank.VolumeUp || SystemBank.VolumeDown;
            enabledCommands.IsSetSensitivityEnabled = SystemBank.SensitivityUp || SystemBank.SensitivityDown;
            enabledCommands.IsSetVolumeAndSensitivityToDefaultValuesEnabled = SystemBank.SetVolumeAndSensitivityToDefaultValues;
            enabledCommands.IsActivateMicrophoneEnabled = SystemBank.ActivateMicrophone;
            enabledCommands.IsActivateTelecoilEnabled = SystemBank.ActivateTelecoil;
            enabledCommands.IsActivateMicrophoneTelecoilMixEnabled = SystemBank.ActivateMicrophoneTelecoilMix;
            // Programs 1 to 4 are queried one by one from the system bank.
            enabledCommands.IsSwitchToProgramNo1Enabled = SystemBank.GetSwitchToProgram(1);
            enabledCommands.IsSwitchToProgramNo2Enabled = SystemBank.GetSwitchToProgram(2);
            enabledCommands.IsSwitchToProgramNo3Enabled = SystemBank.GetSwitchToProgram(3);
            enabledCommands.IsSwitchToProgramNo4Enabled = SystemBank.GetSwitchToProgram(4);
        }

        /// <summary>
        /// Not async, so both argument checks and the NotSupportedException are thrown
        /// synchronously at the call rather than inside a returned task.
        /// </summary>
        public override Task<bool> WriteData(IData model, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("dataModel21");
            }

            if (model == null)
            {
                throw new ArgumentNullException("dataModel20");
            }

            throw new NotSupportedException();
        }

        private async Task<bool> UpdateBasicSettings(IProcessorBasicSettings basicSettings)
        {
            // A refresh is attempted only when the last update failed; it counts as successful
            // whenever TryToUpdateProcessorState returns without throwing.
            if (!_processorRemoteController.StateSuccessfullyUpdated && !await UpdateProcessorState())
                return false;

            // Copies the controller's current state into the caller's model.
            _processorRemoteController.State.TransferDataTo(basicSettings);

            return true;
        }

        private void ProcessorRemoteControllerOnProcessorStateUpdated(object sender, ProcessorRemoteControllerStateEventArgs processorRemoteControllerStateEventArgs)
        {
            try
            {
                // On success, listeners are told the processor is connected and that basic
                // settings changed so they can re-read them; on failure it is marked disconnected.
                if (processorRemoteControllerStateEventArgs.SuccessfullyUpdated)
                {
                    OnConnectionStateChanged(ConnectionState.Connected);
                    OnDataChanged(typeof(IProcessorBasicSettings));
                }
                else
                {
                    OnConnectionStateChanged(ConnectionState.Disconnected);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the notifications are logged and swallowed so they do not
                // propagate back into the controller that raised the event.
                PortableLogger.Instance.Debug(GetType().Name, ex.Message ?? "");
            }
        }

        /// <summary>
        /// Command creation is delegated entirely to the controller, which also defines
        /// SupportedCommandTypes.
        /// </summary>
        public IDeviceCommand CreateCommand(Type commandType)
        {
            return _processorRemoteController.CreateCommand(commandType);
        }

        private async Task<bool> UpdateProcessorState()
        {
            // Runs the synchronous update on a thread-pool thread so the caller's thread is not
            // blocked, and maps any exception to false.
            return await Task.Run(() =>
            {
                try
                {
                    _processorRemoteController.TryToUpdateProcessorState();

                    return true;
                }
                catch (Exception ex)
                {
                    PortableLogger.Instance.Debug(GetType().Name, ex.Message ?? "");
                }

                return false;
            });
        }

        /// <summary>
        /// The flag is set before the disposing check, so a finalizer-driven call only marks the
        /// object disposed; the event removal and controller disposal run only for explicit
        /// disposal, and their exceptions are ignored.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;

            if (!disposing)
                return;

            try
            {
                _processorRemoteController.ProcessorStateUpdated -= ProcessorRemoteControllerOnProcessorStateUpdated;
                _processorRemoteController.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
