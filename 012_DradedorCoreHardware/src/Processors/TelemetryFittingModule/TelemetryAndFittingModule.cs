/*
 * Drives a telemetry-and-fitting module over an I2C socket by passing command objects through
 * ExecuteControlCommand, which checks each command's preconditions against the cached mode, data
 * protocol and error flag, runs the command on the socket, and can refresh that cached state with
 * a status fetch. The constructor reads the module version first. Callers then put the module into
 * idle mode, or prepare it for PIFT measurement (coil power, timeouts, protocol, implant identity
 * check, measurement settings), before running voltage measurements. The measurement methods write
 * a static data word when current range or phase duration change, and collect the results as
 * PiftValue records. Each public operation links its token to a shared source that Dispose
 * cancels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Implants;
using Dradedor.Core.Hardware.Contracts.Measurements;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;
using Dradedor.Core.Hardware.Implants;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands.CompositionalCommands;
using Dradedor.Core.Pift;
using Dradedor.Core.Pift.Contracts;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Logging;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule
{
    /// <summary>
    /// Represents the processor: Telemetry-and-Fitting-Module.
    /// </summary>
    internal class TelemetryAndFittingModule : ITelemetryAndFittingModule, IDisposable
    {
        /// <summary>
        /// Logger named after the declaring type, found by reflection at type initialisation.
        /// </summary>
        private static readonly ILogger log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Shared cancellation source owned by this instance; each operation links it with the
        /// caller's token, so cancelling it in Dispose aborts any command still running.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Socket passed to every command's Execute; this class does not dispose it.
        /// </summary>
        private readonly II2cSocket i2cSocket;
        
        /// <summary>
        /// Cached module state handed to each command's precondition check. Only FetchStatus
        /// updates mode and errorFlag, so they can be stale after commands run without a status
        /// check.
        /// </summary>
        private Mode mode;
        private DataProtocol dataProtocol;
        private bool errorFlag;

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryAndFittingModule"/> class.
        /// </summary>
        /// <param name="i2cSocket">The I2C-Socket the processor is connected to.</param>
        /// <param name="processorType">The type of the processor.</param>
        public TelemetryAndFittingModule(II2cSocket i2cSocket, ProcessorType processorType)
        {
            this.i2cSocket = i2cSocket;

            // The cached state must be set before the first command runs, because
            // ExecuteControlCommand checks preconditions against these fields.
            mode = Mode.Idle;
            dataProtocol = DataProtocol.NotSet;
            errorFlag = false;

            // Runs with no status check; if it fails, the wrapped exception escapes the
            // constructor and Information is never assigned.
            ReturnModuleInformationCommand command = TelemetryCommandsFactory.CreateReturnModuleInformationCommand();
            ExecuteControlCommand(command);
            // The version is read from the command after it has run, so the order of these two
            // lines matters.
            Information = new TelemetryAndFittingModuleInformation(processorType, command.Version);
        }

        /// <summary>
        /// Gets static information about the processor.
        /// </summary>
        public TelemetryAndFittingModuleInformation Information { get; }

        ///<inheritdoc cref="ITelemetryAndFittingModule.RebootWithStandardModule" />
        public void RebootWithStandardModule()
        {
            // Any failure, including a precondition error from one of the inner calls, is logged
            // and rethrown as RebootFailed with the original as the inner exception.
            try
            {
                // Idle mode with no protocol comes before power-off and master reset. This call
                // also leaves the cached dataProtocol as NotSet.
                EnterIdleMode(DataProtocol.NotSet, CancellationToken.None);
                // These two commands run with the instance's default token rather than a linked
                // one, so Dispose does not cancel them.
                ExecuteControlCommand(AsicCommandFactory.CreateTriggerAsicSwitchOffPowerCoilPwr());
                ExecuteControlCommand(AsicCommandFactory.CreateTriggerMasterReset());
            }
            catch (Exception exception)
            {
                log.Error(exception);
                throw new TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason.RebootFailed, 
                                                             "The reboot of the processor into the standard application failed.", exception);
            }
        }

        /// <inheritdoc cref="ITelemetryAndFittingModule.EnterIdleMode" />
        public void EnterIdleMode(DataProtocol dataProtocol, CancellationToken cancellationToken)
        {
            // The linked source fires when either this instance is disposed or the caller cancels,
            // and the using block disposes it when the method returns.
            using (CancellationTokenSource cancellationTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(this.cancellationTokenSource.Token, cancellationToken))
            {
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetIdleModeAndSettings(dataProtocol), cancellationToken: cancellationTokenSource.Token);
                // The cached protocol changes only after the set command succeeds, so the wait
                // command that follows is checked against the new protocol.
                this.dataProtocol = dataProtocol;
                ExecuteControlCommand(TelemetryCommandsFactory.CreateWaitUntilNotBusy(), cancellationToken: cancellationTokenSource.Token);
            }
        }

        /// <inheritdoc cref="ITelemetryAndFittingModule.PrepareForPiftMeasurement" />
        public void PrepareForPiftMeasurement(short keepAliveTimeout, short connectionLossTimeout,
                                              DataProtocol dataProtocol, PiftMeasurementSettings settings, ushort implantFuseId, ImplantType implantType, CancellationToken cancellationToken)
        {
            // Uses the enum's numeric order: any protocol declared before Dx1 is rejected before
            // any command is sent.
            if (dataProtocol < DataProtocol.Dx1)
                throw new TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason.PreconditionsError,
                                                             "The data protocol provided does not support PIFT measurements.");

            // Every command in this block runs with checkStatus true, so mode and errorFlag are
            // refreshed after each one, and the first command that leaves the module in error mode
            // stops the sequence.
            using (CancellationTokenSource cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.cancellationTokenSource.Token, cancellationToken))
            {
                // Hardware configuration of the telemetry- and fitting module:
                ExecuteControlCommand(AsicCommandFactory.CreateTriggerAsicSwitchOffPowerCoilPwr(), true, cancellationTokenSource.Token);
                // The power coil and the pull-down resistor are both switched off and then back
                // on, in that order, before any timeout or mode settings are sent.
                ExecuteControlCommand(AsicCommandFactory.CreateTriggerAsicSwitchOffPullDownResistorCoilTele(), true, cancellationTokenSource.Token);
                ExecuteControlCommand(AsicCommandFactory.CreateTriggerAsicSwitchOnPowerCoilPwr(), true, cancellationTokenSource.Token);
                ExecuteControlCommand(AsicCommandFactory.CreateTriggerAsicSwitchOnPullDownResistorCoilTele(), true, cancellationTokenSource.Token);

                // Hardware configuration of the telemetry- and fitting module:
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetKeepAliveAndConnectionLoss(keepAliveTimeout, connectionLossTimeout), true, cancellationTokenSource.Token);

                // Set idle mode:
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetIdleModeAndSettings(dataProtocol), true, cancellationTokenSource.Token);
                // The cached protocol changes only after the idle command has run and its status
                // fetch has passed.
                this.dataProtocol = dataProtocol;

                // Let the telemetry-and-fitting module set up and configure the coil and implant:
                ExecuteControlCommand(TelemetryCommandsFactory.CreateActivateAndConfigureTheCoil(), true, cancellationTokenSource.Token);
                // Waiting until the module is no longer busy lets coil and implant setup finish
                // before the implant's static information is read.
                ExecuteControlCommand(TelemetryCommandsFactory.CreateWaitUntilNotBusy(), true, cancellationTokenSource.Token);

                // Verify the implant id in the static data word:
                VerifyImplant(implantFuseId, implantType, cancellationToken);

                // Set the rest of the relevant settings in the telemetry-and-fitting-module:
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetGeneralSettings(
                                          settings.GeneralSettings.PrimaryPoweringPhase, settings.GeneralSettings.SecondaryPoweringPhase,
                                          settings.GeneralSettings.ExtendingPowerPhase, settings.GeneralSettings.FeedbackTriggerDelay,
                                          settings.GeneralSettings.FeedbackResponseDelay, settings.GeneralSettings.FeedbackStartPatternLength), true, cancellationTokenSource.Token);
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetTelemetryModeAndSettings(
                                          settings.TelemetryModeSettings.SdataPhaseLowDuringRecording, settings.TelemetryModeSettings.InterSequenceGap), true, cancellationTokenSource.Token);
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetPiftSettings(false, settings.PiftSettings.IndexBeginPreproc, settings.PiftSettings.IndexEndPreproc), true, cancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Measures each setup on its own with a load stimulation burst. Telemetry mode, burst
        /// settings and static data word are written per setup, then the setup is measured as a
        /// one-element sequence tagged with its burst selection. The given telemetry mode settings
        /// are written back once, after the loop.
        /// </summary>
        public PiftValue[] MeasureLoadStimulationBurst(IList<PiftSingleVoltageSetup> setups, IImplantDevice implant, PiftSettings piftSettings, TelemetryModeSettings telemetryModeSettings, bool readStaticDataWord, CancellationToken cancellationToken)
        {
            using CancellationTokenSource cancellationTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(this.cancellationTokenSource.Token, cancellationToken);

            // Gets one PiftValue for each setup's measured voltage, in the order the setups are
            // given.
            List<PiftValue> measurements = new List<PiftValue>();

            // Process setups one after the other, as every element requires its own command execution:
            foreach(var setup in setups)
            {
                // A setup with either value missing stops the whole call with an exception; values
                // measured for earlier setups are not returned.
                byte? slsbPos = setup.SelectLoadStimulationBurst;
                if (slsbPos is null || !setup.LoadStimulationBurstSettings.HasValue)
                    throw new InvalidOperationException("Both SelectLoadStimulationBurst and LoadStimulationBurstSettings should have values defined. Aborting.");

                // Value unwraps the optional settings, which the test above has already checked.
                LoadStimulationBurstSettings lsbSettings = setup.LoadStimulationBurstSettings.Value;

                // The burst's own telemetry mode settings replace the current ones for this setup
                // only; the restore after the loop writes the caller's settings back.
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetTelemetryModeAndSettings(
                                    lsbSettings.SdataPhaseLowDuringRecording, lsbSettings.InterSequenceGap), true, cancellationTokenSource.Token);

                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetPiftLoadStimulationBurstSettingsCommand(lsbSettings.StimulationPulseShape, lsbSettings.StimulationPulsePhaseSign,
                        lsbSettings.StimulationChannelAddress, lsbSettings.NumberOfLoadStimulationBurstPulseRepetitions,
                        lsbSettings.InterPulseInterval, lsbSettings.PostBurstGap), true, cancellationTokenSource.Token);

                var tDuration = setup.Duration;

                // The static data word is built from the implant id and this setup's current range
                // and duration. It is written for each setup, even when it matches the previous
                // one.
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetStaticDataword(
                                          new StaticDataWordBank(implant.Id.Value, setup.CurrentRange, tDuration)), true, cancellationTokenSource.Token);

                // Copies the setup field by field but passes null for the last two constructor
                // arguments; this copy, not the original, is the one stored in the returned
                // PiftValue.
                var measuredSetup = new PiftSingleVoltageSetup(setup.SignalRange, setup.PulsePolarity, setup.CurrentRange, setup.CurrentStep,
                                                               tDuration, setup.StimulatingChannel, setup.RecordingChannel, null, null);

                // Start recording with the configured settings

                measurements.AddRange(MeasureCollectionOfPiftVoltageWithSameSignalRange(tDuration, new List<PiftSingleVoltageSetup>() { measuredSetup }, setup.SignalRange, piftSettings, readStaticDataWord, cancellationTokenSource.Token, (byte)slsbPos));
            }

            // restore setting after LSB execution
            ExecuteControlCommand(TelemetryCommandsFactory.CreateSetTelemetryModeAndSettings(
                                            telemetryModeSettings.SdataPhaseLowDuringRecording, telemetryModeSettings.InterSequenceGap), true, cancellationTokenSource.Token);

            return measurements.ToArray();
        }

        /// <summary>
        /// Measures setup groups one setup per command and returns one result list per group, in
        /// input order. An empty group still adds an empty list. Commands here run without a status
        /// check, so the cached mode and error flag are not refreshed.
        /// </summary>
        public IList<IList<PiftValue>> MeasureVoltages(IList<IList<PiftSingleVoltageSetup>> setupGroups, IImplantDevice implant, PiftSettings settings, CancellationToken cancellationToken)
        {
            using CancellationTokenSource cancellationTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(this.cancellationTokenSource.Token, cancellationToken);
            
            // Just a buffered value to decide if a new setting should be written to the register
            int bufferedTPhaseLengt = -1;
            // Initial cache values match no setup, so the static data word is always written for
            // the first setup.
            int bufferedTCurrentRange = -1;

            // Each group's list is added to the result before it is filled, so the lists keep the
            // order of setupGroups.
            IList<IList<PiftValue>> returnValue = new List<IList<PiftValue>>();
            foreach (IList<PiftSingleVoltageSetup> setupGroup in setupGroups)
            {
                var setupGroupMeasurements = new List<PiftValue>();
                returnValue.Add(setupGroupMeasurements);

                // Carry out all pift measurements on the implant:
                foreach (PiftSingleVoltageSetup setup in setupGroup)
                {                    
                    // Update static data word when needed:
                    if(bufferedTCurrentRange != setup.CurrentRange || bufferedTPhaseLengt != setup.Duration)
                    {
                        // The cache lives outside the group loop, so it carries over from group to
                        // group. For example, setups with (range 2, duration 25), (2, 25), (3, 25)
                        // lead to only two writes: one for the first setup and one for the third.
                        bufferedTPhaseLengt = setup.Duration;
                        bufferedTCurrentRange = setup.CurrentRange;
                        
                        // Written without a status check, before the sequence command that depends
                        // on it.
                        ExecuteControlCommand(TelemetryCommandsFactory.CreateSetStaticDataword(
                            new StaticDataWordBank(implant.Id.Value, setup.CurrentRange, 
                                                   setup.Duration)), cancellationToken: cancellationTokenSource.Token);
                    }

                    // Start recording with the configured settings
                    MeasurePiftSequenceCommand measurePiftSequenceCommand = TelemetryCommandsFactory.CreatePerformSinglePiftSequence(setup.SignalRange, (byte)setup.StimulatingChannel, (byte)setup.RecordingChannel, (byte)setup.CurrentStep,
                                                                                                                                     setup.PulsePolarity, settings.IndexBeginPreproc,
                                                                                                                                     settings.IndexEndPreproc);
                    // The single-sequence command is read afterwards for its outputs, so it must
                    // run before the next lines read Voltages and Raw.
                    ExecuteControlCommand(measurePiftSequenceCommand, cancellationToken: cancellationTokenSource.Token);

                    // Only the first voltage and raw value are taken, because this command
                    // measures one setup.
                    double voltage = measurePiftSequenceCommand.Voltages[0];
                    int raw = measurePiftSequenceCommand.Raw[0];

                    // Values from this path carry no burst selection (0), no decoding result and
                    // no static information.
                    setupGroupMeasurements.Add(new PiftValue(voltage, setup, raw, false, 0, null, Optional<byte[]>.Empty));
                    log.Debug($"Measured voltage: U={voltage}V (STIM={setup.StimulatingChannel}, REC={setup.RecordingChannel}, STEPS={setup.CurrentStep}, CURRENT RANGE={setup.CurrentRange}, DURATION={setup.Duration})");
                }
            }

            return returnValue;
        }

        /// <inheritdoc cref="ITelemetryAndFittingModule.MeasureVoltagesRaw" />
        public PiftValue[] MeasureVoltagesRaw(IList<PiftSingleVoltageSetup> setups, IImplantDevice implant, PiftSettings settings, bool readStaticDataWord, CancellationToken cancellationToken)
        {
            using CancellationTokenSource cancellationTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(this.cancellationTokenSource.Token, cancellationToken);

            // Times the whole batched measurement for the debug log at the end.
            Stopwatch sw = new Stopwatch();
            sw.Start();

            List<PiftValue> measurements = new List<PiftValue>();

            // With no setups, no command is sent, not even a static data word write.
            if (setups.Count == 0)
                return measurements.ToArray();

            // Maximum amount of setups which can be measured in a single measurement,
            // currently limited by the size of the static data word:
            const int maxMeasurementsPerPiftSequence = 16;

            // A working copy, so the caller's list is not changed while runs are taken off the
            // front.
            List<PiftSingleVoltageSetup> remainingSetups = setups.ToList();

            // Each pass takes the longest leading run of setups that share duration, current range
            // and signal range, writes the static data word once for that run, and measures it in
            // chunks.
            while (remainingSetups.Count > 0)
            {
                // The first remaining setup sets the static data word for the whole run.
                PiftSingleVoltageSetup current = remainingSetups.First();
                ExecuteControlCommand(TelemetryCommandsFactory.CreateSetStaticDataword(
                                          new StaticDataWordBank(implant.Id.Value, current.CurrentRange,
                                                                 current.Duration)), true, cancellationTokenSource.Token);

                // Setups directly following that have the same current and duration settings can be measured with the same static
                // data word - measure them together to improve performance:
                IEnumerable<PiftSingleVoltageSetup> subsetBeforeStaticDataUpdate = remainingSetups.TakeWhile(m => m.Duration == current.Duration && m.CurrentRange == current.CurrentRange && m.SignalRange == current.SignalRange);
                // Drops the run from the remaining list. The run is never empty, because it starts
                // with current itself, so the loop always moves forward.
                remainingSetups = remainingSetups.Skip(subsetBeforeStaticDataUpdate.Count()).ToList();

                // Splits the run into chunks of at most 16. For example, a run of 20 matching
                // setups is measured as 16 and then 4, and a following run of 3 gets its own
                // static data word write and one chunk of 3.
                do {
                    IEnumerable<PiftSingleVoltageSetup> subset = subsetBeforeStaticDataUpdate.Take(maxMeasurementsPerPiftSequence);
                    // Materialising the rest with ToList fixes the remaining part of the run
                    // before the next chunk is taken.
                    subsetBeforeStaticDataUpdate = subsetBeforeStaticDataUpdate.Skip(subset.Count()).ToList();

                    // Each chunk uses the run's shared duration and signal range; the chunk's
                    // setups give the per-measurement channels, steps and polarities.
                    IList<PiftValue> newMeasurements = MeasureCollectionOfPiftVoltageWithSameSignalRange(current.Duration, subset.ToList(), current.SignalRange, settings, readStaticDataWord, cancellationTokenSource.Token);

                    measurements.AddRange(newMeasurements);
                } while (subsetBeforeStaticDataUpdate.Count() > 0);
            }

            sw.Stop();
            // Compares the requested and measured counts and logs the elapsed time for all runs.
            log.Debug($"Needed to measure {setups.Count}, measured { measurements.Count}, effective measurement time: {sw.Elapsed}");
            return measurements.ToArray();
        }

        /// <summary>
        /// Verifies that a provided implant is functioning and has the expected implant id.
        /// </summary>
        /// <param name="implantId">The id of the implant expected to be attached.</param>
        /// <param name="implantType">The implant type expected to be attached.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        private void VerifyImplant(ushort implantId, ImplantType implantType, CancellationToken cancellationToken)
        {
            // Reads the implant's static information with all three flags set, which differs from
            // the read in the measurement path, where the third flag is false.
            ReadStaticInformationFromImplantCommand command = TelemetryCommandsFactory.CreateReadStaticInformationFromImplantCommand(true, true, true);

            log.Debug("Executing reading of static information.");

            ExecuteControlCommand(command, true, cancellationToken);

            // Stat needs at least two bytes; with fewer, the indexing below throws.
            byte[] stat = command.Stat;

            // This tests, if the observed implant is planted with the before defined id.
            // If not, abort the measurement,
            // so the operator is informed that the wrong implant is currently connected to the encoding coil.

            int default_fuse_id = (stat[stat.Length - 2] << 8) + stat[stat.Length - 1];

            // Both ids are read big-endian: the fuse id from the last two bytes and the implant id
            // from the first two. For example, last bytes 0x12, 0x34 give 0x1234 = 4660.
            int implant_id = (stat[0] << 8) + stat[1];

            // The observed type is worked out from both ids together, so a fuse id that matches
            // but an unexpected type still fails the check.
            ImplantType observedType = ImplantIdentification.GetImplantType(default_fuse_id, implant_id);

            // The fuse id read from the implant is compared against the id the caller expects,
            // along with the implant type.
            if ((implantId != default_fuse_id) || (implantType != observedType))
                throw new TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason.ImplantIdVerificationFailed,
                    "The returned implant id from the static data word does not match the expected implant id.");
        }

        /// <summary>
        /// Executes a control command.
        /// </summary>
        /// <param name="controlCommand">The command to execute.</param>
        /// <param name="checkStatus">A flag indicating that the internal status of the hardware shall be fetched after the command's execution.</param>
        /// <param name="cancellationToken">The token to cancel the operation.</param>
        /// <exception cref="TelemetryAndFittingModuleException">thrown if the command's execution fails.</exception>
        private void ExecuteControlCommand(ITelemetryAndFittingModuleCommand controlCommand, bool checkStatus = false, CancellationToken cancellationToken = default)
        {
            // Preconditions are checked against the cached state before anything is sent, so a
            // command rejected here never reaches the socket.
            try
            {
                // Any exception from the check, whatever its type, is wrapped with reason
                // PreconditionsError.
                controlCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
            }
            catch(Exception exception)
            {
                throw new TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason.PreconditionsError,
                    "The pre-conditions check of a command did fail.", exception);
            }

            try
            {
                // Failures in sending the command or parsing its result become
                // CommandExecutionError, which keeps them apart from precondition failures.
                controlCommand.Execute(i2cSocket, cancellationToken);
            }
            catch (Exception exception)
            {
                throw new TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason.CommandExecutionError,
                    "The telemetry and fitting module was not able to execute the command or correctly parse the results.",
                    exception);
            }

            // The status is fetched only for ControlCommand instances, and only after the command
            // has succeeded.
            if (checkStatus && controlCommand is ControlCommand)
                FetchStatus();
        }

        /// <summary>
        /// Fetches the internal status of the telemetry-and-fitting-module from the processor.
        /// </summary>
        /// <exception cref="TelemetryAndFittingModuleException">thrown if the module is in an error state.</exception>
        private void FetchStatus()
        {
            // Build and execute the fetch status command:
            FetchStatusCommand command = TelemetryCommandsFactory.CreateFetchStatusCommand();
            // Called without checkStatus, so fetching the status does not start another status
            // fetch.
            ExecuteControlCommand(command);
            
            // Store the internal state information locally:
            mode = command.Mode;
            // Both values are stored before the error test, so the cached state matches the module
            // even when this method throws.
            errorFlag = command.ErrorFlag;

            // In case the error flag is sent, throw an exception:
            if (errorFlag && command.Mode == Mode.Error)
                throw new TelemetryAndFittingModuleException(TelemetryAndFittingModuleExceptionReason.ErrorMode,
                    "The telemetry and fitting module ended up in the error state.");
        }

        /// <summary>
        /// Sends one sequence command for a list of setups that share phase duration and signal
        /// range, and can then read the implant's static information. It returns one PiftValue for
        /// each reported voltage.
        /// </summary>
        private IList<PiftValue> MeasureCollectionOfPiftVoltageWithSameSignalRange(int phaseDuration, List<PiftSingleVoltageSetup> setupGroupSameSignalRange, TelemetrySignalRange signalRange, PiftSettings settings, bool readStaticDataWord, CancellationToken cancellationToken, byte selectLoadStimulationBurst = 0)
        {
            List<PiftValue> localTempMeasurements = new List<PiftValue>();

            // Each setup's channels and step are cast to byte and put into parallel arrays, so
            // index k in each array describes setup k.
            byte[] stimChannels = setupGroupSameSignalRange.Select(s => (byte)s.StimulatingChannel).ToArray();
            byte[] recChannels = setupGroupSameSignalRange.Select(s => (byte)s.RecordingChannel).ToArray();
            byte[] steps = setupGroupSameSignalRange.Select(s => (byte)s.CurrentStep).ToArray();
            PulsePolarity[] pulsePolarities = setupGroupSameSignalRange.Select(s => s.PulsePolarity).ToArray();

            // selectLoadStimulationBurst is 0 unless the caller passes a burst position, as the
            // load stimulation burst path does.
            MeasurePiftSequenceCommand measurePiftSequenceCommand = TelemetryCommandsFactory
                                                                    .CreatePerformPiftSequences(phaseDuration,
                                                                        signalRange, stimChannels, recChannels, 
                                                                        steps, pulsePolarities, settings.IndexBeginPreproc, settings.IndexEndPreproc, selectLoadStimulationBurst);

            log.Debug("Executing PIFT sequence series command.");
            // Runs with a status check, so an error state reported after the sequence throws
            // before any values are built.
            ExecuteControlCommand(measurePiftSequenceCommand, true, cancellationToken);

            double[] voltagesDoub = measurePiftSequenceCommand.Voltages;

            log.Debug($"Voltages length: {voltagesDoub.Length}");
            log.Debug($"SetupGroupSameSignalRange length: {setupGroupSameSignalRange.Count}");
            log.Debug($"PerformPiftSequenceSeriesCommand.Raw length: {measurePiftSequenceCommand.Raw.Length}");

            // These stay null and empty unless the static information read below runs; every value
            // from this call then gets the same result.
            int? decoderSuccess = null;
            Optional<byte[]> staticInformation = Optional<byte[]>.Empty;

            if (readStaticDataWord)
            {
                // The static information read comes after the sequence, so a failed read discards
                // the voltages already measured in this call.
                ReadStaticInformationFromImplantCommand readStaticInformationCommand = TelemetryCommandsFactory.CreateReadStaticInformationFromImplantCommand(true, true, false);

                log.Debug("Executing reading of static information.");
                ExecuteControlCommand(readStaticInformationCommand, true, cancellationToken);

                decoderSuccess = readStaticInformationCommand.SuccessOfDecoding;
                staticInformation = readStaticInformationCommand.Stat;
            }

            // The loop follows the length of Voltages, so the setup list and Raw must have at
            // least as many entries as Voltages, or the indexing throws.
            for (int k = 0; k < voltagesDoub.Length; k++)
            {
                localTempMeasurements.Add(new PiftValue(voltagesDoub[k], setupGroupSameSignalRange[k], measurePiftSequenceCommand.Raw[k],
                                                        false, selectLoadStimulationBurst, decoderSuccess, staticInformation));
                log.Debug($"Measured voltage: U={voltagesDoub[k]}V (STIM={setupGroupSameSignalRange[k].StimulatingChannel}, REC={setupGroupSameSignalRange[k].RecordingChannel}, STEPS={setupGroupSameSignalRange[k].CurrentStep}, CURRENT RANGE={setupGroupSameSignalRange[k].CurrentRange}, DURATION={setupGroupSameSignalRange[k].Duration}, SLSB={selectLoadStimulationBurst})");
            }

            if (readStaticDataWord)
            {
                log.Debug($"ReadStaticInformationCommand.SuccessOfDecoding: {decoderSuccess}");
                if (staticInformation.HasValue)
                    log.Debug($"readStaticInformationCommand.Stat: {staticInformation.Value.ArrayToString(true)}");
            }
            // Returned in the order the command reported its voltages, which is matched to setups
            // by index.
            return localTempMeasurements;
        }

        #region IDisposable Members

        /// <summary>This code added to correctly implement the disposable pattern.</summary>
        /// <param name="disposing">Flags if dispose was called manually.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dispose managed state (managed objects) here:
                    try
                    {
                        // Cancelling first signals every linked token still in use, so running
                        // operations can stop before the source is disposed; exceptions from
                        // either step are ignored.
                        cancellationTokenSource.Cancel();
                    }
                    catch { }

                    try
                    {
                        cancellationTokenSource.Dispose();
                    }
                    catch { }
                }

                // Set even when disposing is false, so a later call does not try again.
                disposedValue = true;
            }
        }

        /// <summary>This code added to correctly implement the disposable pattern.</summary>
        /// <remarks>
        /// <para>Do not change this code. Put cleanup code in Dispose(bool disposing) above.</para>
        /// </remarks>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion IDisposable Members
    }
}
