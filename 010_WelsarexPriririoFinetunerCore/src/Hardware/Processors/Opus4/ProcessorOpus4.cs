/*
 * Reads device, side, patient and remote-control state from an Opus4 processor through its EEPROM
 * and a remote controller, and copies it onto data models; writing is rejected. ReadData fills
 * basic settings from the controller's cached state, refreshing it on a worker thread only when no
 * successful update has happened yet. It then reads the device descriptor, the system bank and the
 * configuration block in that order, because the configuration step uses the descriptor's serial
 * number and the system bank's lateral configuration. Results are kept in the DeviceDescriptor,
 * SystemBankMetadata and Patient fields and then copied onto the model's services, while
 * controller state events switch the connection state between online and offline.
 */
using Dradedor.Core.Utility.Common.KeyManagement;
using Dradedor.Legacy.Core.Utility.Common;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;
using Dradedor.Legacy.Core.Hardware.Processors.Asp2;
using Dradedor.Legacy.SignalProcessing.Asp2;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4
{
    public partial class ProcessorOpus4 : Processor, IAutoRefresh, IDeviceCommandCreator
    {
        #region Common members

        /// <summary>
        /// Source of the asymmetric key store that ReadConfiguration passes to the descriptive data
        /// parsing calls.
        /// </summary>
        private readonly IProcessorDescriptiveDataKeyStore
            _processorDescriptiveDataKeyStore;

        /// <summary>
        /// Used by ReadConfiguration only when the profile information's Item4 flag is set;
        /// otherwise DescriptiveDataUtility parses the block.
        /// </summary>
        private readonly IAsp2PatientDataExtractor _asp2PatientDataExtractor;
        /// <summary>
        /// Set by ReadSystemBank and read by ReadConfiguration for the lateral configuration and by
        /// ApplyDeviceInformation for the processor id; it stays null until the first successful
        /// system bank read.
        /// </summary>
        protected SystemBankMetadata SystemBankMetadata;
        /// <summary>
        /// Assigned only when the configuration block yields profile information, so it can still
        /// be null when ApplyDeviceInformation dereferences it; the resulting exception is caught
        /// in ReadData, which then returns false.
        /// </summary>
        protected IProcessorPatientInformation Patient;


        /// <summary>
        /// IProcessorBasicSettings is filled from the remote controller's state, the other types
        /// from the EEPROM reads in ReadData.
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
        /// Remote control and command types are held by the controller, so this class only forwards
        /// to it.
        /// </summary>
        public override IProcessorRemoteControl RemoteControl { get => _processorRemoteController.ProcessorRemoteControl; set => _processorRemoteController.ProcessorRemoteControl = value; }
        public IEnumerable<Type> SupportedCommandTypes => _processorRemoteController.SupportedCommandTypes;
        /// <summary>
        /// The setter returns early on an unchanged value, so PropertyChanged is raised only for
        /// real changes.
        /// </summary>
        public int AutoRefreshInterval
        {
            get => this._processorRemoteController.AutoRefreshInterval;
            set
            {
                if (this.AutoRefreshInterval == value)
                    return;
                this._processorRemoteController.AutoRefreshInterval = value;
                this.OnPropertyChanged(nameof(this.AutoRefreshInterval));
            }
        }

        /// <summary>
        /// Command creation is handled by the controller for the requested command type.
        /// </summary>
        public IDeviceCommand CreateCommand(Type commandType)
        {
            return this._processorRemoteController.CreateCommand(commandType);
        }

        #endregion

        #region Opus4 specifics

        /// <summary>
        /// One instance for the processor's lifetime; ReadDeviceDescriptor overwrites its contents
        /// in place rather than replacing the object.
        /// </summary>
        protected DeviceDescriptor
            DeviceDescriptor = new DeviceDescriptor();

        #region Processor remote control

        /// <summary>
        /// Owned by this processor and disposed with it; its state updates drive the connection
        /// state through HandleProcessorStateUpdated.
        /// </summary>
        private readonly ProcessorRemoteController<AsicStatusTppe>
            _processorRemoteController =
                new ProcessorRemoteController<AsicStatusTppe>();

        #endregion

        /// <summary>
        /// A model exposing any one of these services triggers all three EEPROM reads.
        /// IProcessorBasicSettings is left out because it comes from the controller state instead.
        /// </summary>
        private readonly IList<Type> _deviceDataTypes = new List<Type>
        {
            typeof(IProcessorDeviceInformation),
            typeof(IProcessorSideInformation),
            typeof(IProcessorPatientInformation),
            typeof(IProcessorEnabledRemoteControlCommands)
        };

        #endregion

        #region Construction

        public ProcessorOpus4(
            int id,
            IProcessorDescriptiveDataKeyStore
                descriptiveDataKeyStore,
            IAsp2PatientDataExtractor asp2PatientDataExtractor)
            : base(new EepromOpus4(), id)
        {
            // Removing the handler before adding it keeps exactly one subscription; Dispose
            // removes it again.
            _processorRemoteController.ProcessorStateUpdated -= HandleProcessorStateUpdated;
            _processorRemoteController.ProcessorStateUpdated += HandleProcessorStateUpdated;

            _processorDescriptiveDataKeyStore = descriptiveDataKeyStore;
            _asp2PatientDataExtractor = asp2PatientDataExtractor;
        }

        #endregion

        #region Implementation of IProcessor

        /// <summary>
        /// Returns false when any read step fails and throws only for a disposed processor or a
        /// null model. The basic settings step runs outside the try block, so an exception from it
        /// reaches the caller instead of becoming false.
        /// </summary>
        public override async Task<bool> ReadData(
            IData model,
            CancellationToken cancellationToken = default)
        {
            if (_disposed)
                throw new ObjectDisposedException("Opus4 Processor");

            if (model == null)
                throw new ArgumentNullException("model");

            // Read remote control information does not help to see if communication is up and running
            // Online state handled by remote control updates

            // Read basic settings
            if (model.ImplementsService<IProcessorBasicSettings>())
            {
                // Read remote control to extract basic settings
                var success =
                    await this.ReadAutoRefreshState((IProcessorBasicSettings)model);
                if (!success)
                    return false;
            }

            try
            {
                // Read device information
                if (_deviceDataTypes.Any(type => model.ImplementsService(type)))
                {
                    // Read data
                    var status = false;
                    // The descriptor and system bank must be read before the configuration, whose
                    // non-extractor path reads DeviceDescriptor.SerialNumber and
                    // SystemBankMetadata.LateralConfiguration.
                    status = await this.ReadDeviceDescriptor(cancellationToken);
                    if (!status)
                        return false;

                    // Read data
                    status = await this.ReadSystemBank(cancellationToken);
                    if (!status)
                        return false;

                    status = await this.ReadConfiguration(cancellationToken);
                    if (!status)
                        return false;
                }

                // Each ApplyDeviceInformation call looks up all three service types on the object
                // it gets, so a service object implementing several of them is filled more than
                // once with the same values.
                if (model.ImplementsService<IProcessorDeviceInformation>())
                    this.ApplyDeviceInformation(model.FindService<IProcessorDeviceInformation>());
                if (model.ImplementsService<IProcessorPatientInformation>())
                    this.ApplyDeviceInformation(model.FindService<IProcessorPatientInformation>());
                if (model.ImplementsService<IProcessorSideInformation>())
                    this.ApplyDeviceInformation(model.FindService<IProcessorSideInformation>());
                if (model.ImplementsService<IProcessorEnabledRemoteControlCommands>())
                    this.ApplyEnabledRemoteControlCommands(model.FindService<IProcessorEnabledRemoteControlCommands>());
            }
            catch (Exception e)
            {
                // Exceptions from the reads and from applying data, such as a null Patient or an
                // unsupported ear side, are logged and reported as a failed read.
                PortableLogger.Instance.Debug(GetType().Name, e.Message + "\n" + e.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the arguments like ReadData, then throws NotSupportedException for every
        /// model.
        /// </summary>
        public override Task<bool> WriteData(
            IData model,
            CancellationToken cancellationToken = default)
        {
            if (_disposed)
                throw new ObjectDisposedException("Opus4 Processor");

            if (model == null)
                throw new ArgumentNullException("model");

            // Write nothing
            throw new NotSupportedException();
        }

        #endregion

        #region State and Data updates

        /// <summary>
        /// A successful update marks the processor online and raises a data change for basic
        /// settings so listeners can re-read them; a failed one marks it offline. Exceptions thrown
        /// by listeners are logged here and not passed back to the controller.
        /// </summary>
        private void HandleProcessorStateUpdated(object sender,
            ProcessorRemoteControllerStateEventArgs arg)
        {
            try
            {
                if (arg.SuccessfullyUpdated)
                {
                    OnConnectionStateChanged(ConnectionState.Online);
                    OnDataChanged(typeof(IProcessorBasicSettings));
                }
                else
                {
                    OnConnectionStateChanged(ConnectionState.Offline);
                }
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Debug(GetType().Name, e.Message ?? "");
            }
        }


        #region Sub functions

        protected async Task<bool> ReadSystemBank(CancellationToken cancellationToken = default)
        {
            try
            {
                // Read stored values from ASIC/EEPROM

                {
                    // A fixed-size read at a fixed address; if the read or disassembly throws, the
                    // previous SystemBankMetadata stays in place and the method returns false.
                    var data = await this.Eeprom.ReadAsync(0x048, 0x00C, cancellationToken);

                    // Apply image
                    this.SystemBankMetadata = Asp2Assembler.DisassembleAsicSystemBankImage(data);
                }

                return true;
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, e.Message);
            }

            return false;
        }

        protected async Task<bool> ReadDeviceDescriptor(
            CancellationToken cancellationToken = default)
        {
            try
            {
                {
                    // This local refers to the shared DeviceDescriptor, so SetFromImage updates
                    // the field itself; the read length comes from the descriptor's own Size.
                    var deviceDescriptor = this.DeviceDescriptor;

                    // Read ASIC device descriptor
                    var data = await this.Eeprom.ReadAsync(
                        0x049,
                        this.DeviceDescriptor.Size,
                        cancellationToken);

                    //  Set new values based on image
                    deviceDescriptor.SetFromImage(data);
                }

                return true;
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name,
                    e.Message + "\n" + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Reads a length-prefixed configuration block at 0x003D, finds the patient profile inside
        /// it and stores the parsed patient in Patient. Returns true even when no profile is found,
        /// leaving Patient unchanged.
        /// </summary>
        protected virtual async Task<bool> ReadConfiguration(
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Asymmetric key store
                var asymmetricKeyStore =
                    await this._processorDescriptiveDataKeyStore.GetAsymmetricKeyStore(cancellationToken);

                // Get data
                var data =
                    await this.Eeprom
                        .ReadAsync(0x03D, 4 /* We know that it is somewhere within this range */, cancellationToken);

                // It is only possible to read complete data chunks
                var dataSize = 4 + ByteUtility.ToNumber(data, false);
                // The first four bytes give the payload length, and the block is re-read including
                // that header; for example, a length of 100 gives dataSize 104, read from 0x003D.
                data = await this.Eeprom.ReadAsync(0x003D, dataSize, cancellationToken);

                // Information profile
                var profileInformation =
                    DescriptiveDataUtility.GetInformationForPatientData(data, asymmetricKeyStore);

                // New profile
                if (profileInformation.HasValue)
                {
                    // Get data
                    data = await this.Eeprom.ReadAsync(
                            0x003D + profileInformation.Value.Item1,
                            profileInformation.Value.Item2,
                            cancellationToken);

                    // Extract complete set of patient data
                    IProcessorPatientInformation patientData;
                    // Item1 is the profile's offset from 0x003D and Item2 its length, both used
                    // for the read above; Item4 selects the injected extractor over
                    // DescriptiveDataUtility.
                    if (profileInformation.Value.Item4)
                    {
                        patientData = await _asp2PatientDataExtractor.Extract(data);
                    }
                    else
                    {
                        // Item3 and the bilateral flag are passed through; both RightBiLateral and
                        // LeftBilateral count as bilateral here. An unencrypted block needs no
                        // encryption key store.
                        patientData = DescriptiveDataUtility.GetPatientInformation(
                            data,
                            DeviceDescriptor.ProcessorType.ToDradedorProcessorType(),
                            DeviceDescriptor.SerialNumber,
                            profileInformation.Value.Item3,
                            SystemBankMetadata.LateralConfiguration == LateralConfiguration.RightBiLateral
                            || SystemBankMetadata.LateralConfiguration == LateralConfiguration.LeftBilateral,
                            asymmetricKeyStore, null).CreateFrom();
                    }

                    // Replaced only when profile information was found, so a block without a
                    // profile keeps the patient from an earlier read.
                    Patient = patientData;
                }

                return true;
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name,
                    e.Message + "\n" + e.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Apply processor information to specified device model data
        /// </summary>
        /// <param name="data">Proessor data</param>
        private void ApplyDeviceInformation(IData data)
        {
            // Type, revision and serial come from the device descriptor, the id from the system
            // bank; the numeric serial is stored as a string.
            var deviceInformation = data.FindService<IProcessorDeviceInformation>();
            if (deviceInformation != null)
            {
                deviceInformation.Type = DeviceDescriptor.ProcessorType;
                deviceInformation.Revision = DeviceDescriptor.Revision;
                deviceInformation.Id = SystemBankMetadata.ProcessorId;
                deviceInformation.SerialNumber = Convert.ToString(DeviceDescriptor.SerialNumber);
            }

            // Map from implant side configuration (actual system implant side configuration)
            var implantSideInformation = data.FindService<IProcessorSideInformation>();
            if (implantSideInformation != null)
            {
                // Only Left and Right map onto a processor side; any other EarSide throws
                // ArgumentOutOfRangeException, which ReadData turns into false.
                switch (this.Patient.EarSide)
                {
                    case EarSide.Left:
                        implantSideInformation.Side = ProcessorSide.Left;
                        break;
                    case EarSide.Right:
                        implantSideInformation.Side = ProcessorSide.Right;
                        break;
                    // We've got UI represention of Both ears but this information cannot be hold by the system
                    // but it must be reported when the device requires it
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            var patientInformation = data.FindService<IProcessorPatientInformation>();
            if (patientInformation != null)
            {
                // Copies each patient field from the last parsed profile; Patient must be set, or
                // this throws.
                patientInformation.Id = Patient.Id;
                patientInformation.FirstName = Patient.FirstName;
                patientInformation.LastName = Patient.LastName;
                patientInformation.SurgeryDate = Patient.SurgeryDate;
                patientInformation.ImplantSerial = Patient.ImplantSerial;
                patientInformation.ImplantType = Patient.ImplantType;
            }
        }

        /// <summary>
        /// Refreshes the controller state only if it has never updated successfully, and otherwise
        /// uses the cached state. Returns false only when that refresh fails.
        /// </summary>
        private async Task<bool> ReadAutoRefreshState(IProcessorBasicSettings data)
        {
            // Read remote control automatic refresh state
            if (!_processorRemoteController.StateSuccessfullyUpdated)
                if (!await UpdateStateOfProcessor())
                    return false;
            _processorRemoteController.State.TransferDataTo(data);
            return true;
        }

        /// <summary>
        /// Runs the synchronous state update on the thread pool so the awaiting caller is not
        /// blocked.
        /// </summary>
        private async Task<bool> UpdateStateOfProcessor()
        {
            return await Task.Run(TryToUpdateProcessorStateAndReturnSuccess);
        }

        #endregion

        #endregion

        #region Disposable

        /// <summary>
        /// Checked by ReadData and WriteData; set once by Dispose and never reset.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// _disposed is set before cleanup so repeated calls return at once; the finalizer path
        /// (disposing false) skips releasing the controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            _disposed = true;

            if (!disposing) return;

            // Unsubscribing and disposing the controller are best effort; any exception here is
            // swallowed so disposal always completes.
            try
            {
                this._processorRemoteController.ProcessorStateUpdated -= HandleProcessorStateUpdated;
                this._processorRemoteController.Dispose();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Turns an exception from the controller update into false; it returns true whenever no
        /// exception is thrown and does not otherwise inspect whether the update succeeded.
        /// </summary>
        private bool TryToUpdateProcessorStateAndReturnSuccess()
        {
            try
            {
                _processorRemoteController.TryToUpdateProcessorState();
                return true;
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Debug(GetType().Name, e.Message ?? "");
            }

            return false;
        }

        #endregion
    }
}
