/*
 * Builds the telemetry and fitting module's command objects and turns caller-level values into the
 * raw arguments each constructor takes. These values include a phase duration, pulse polarities
 * and a static data word bank. Both PIFT measurement methods fix the power-up, synchronization,
 * burst and default-amplitude settings, and both ask for the result buffer to be returned and
 * reset. Most setting commands log their inputs at debug level before construction, while the
 * query and polling commands are returned without logging. Each method returns a new instance, so
 * callers do not share command objects through this class.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands.CompositionalCommands;
using Dradedor.Core.Pift;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Logging;
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using System;
using System.Linq;
using System.Reflection;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal static class TelemetryCommandsFactory
    {
        private static readonly ILogger log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Arguments pass straight through: the power-up choice goes to the read step and the other
        /// two go to the decode step.
        /// </summary>
        public static ReadStaticInformationFromImplantCommand CreateReadStaticInformationFromImplantCommand(
            bool selectPowerUpSequence, bool isDp40Pp, bool throwIfNotAbleToDecode)
        {
            return new ReadStaticInformationFromImplantCommand(selectPowerUpSequence, isDp40Pp, throwIfNotAbleToDecode);
        }


        public static MeasurePiftSequenceCommand CreatePerformPiftSequences(
            int phaseDuration, TelemetrySignalRange signalRange,
            byte[] stimulationChannels, byte[] recordingChannels,
            byte[] amplitudes, PulsePolarity[] pulsePolarities,
            int startIdxMean, int stopIdxMean,
            byte selectLoadStimulationBurst = 0)
        {
            // Determine recordingDelayFilledWithLogicalZeros, from input "phaseDuration"
            // recordingDelayFilledWithLogicalZeros = floor[1.667 * max{0, phase-duration – 14 } ]
            short recordingDelayFilledWithLogicalZeros = (short) (1.667 * Math.Max(0, phaseDuration-14));

            // pulsePolarities is enumerated here, so a null array throws before the command is
            // built.
            log.Debug("Initializing MeasurePiftSequenceCommand with values: "
                      + $"signalRange {signalRange} |"
                      + $"stimulationChannels " + stimulationChannels.ArrayToString() + " | "
                      + $"recordingChannels " + recordingChannels.ArrayToString() + " | "
                      + $"amplitudes " + amplitudes.ArrayToString() + " | "
                      + $"pulsePolarities " + string.Join(",", pulsePolarities.Select(x => x.ToString())) + " | "
                      + $"recordingDelayFilledWithLogicalZeros {recordingDelayFilledWithLogicalZeros} | "
                      + $"selectLoadStimulationBurst {selectLoadStimulationBurst}");

            return new MeasurePiftSequenceCommand(selectPowerUpSequence: true, 
                selectSynchronizationSequence: true, 
                selectStimultationPulseAmplitude: true, 
                numberOfTelemetrySequences: (byte) (stimulationChannels.Length - 1),
                selectLoadStimulationBurst: selectLoadStimulationBurst,
                telemetrySignalRange: signalRange, 
                recordingDelayFilledWithLogicalZeros: recordingDelayFilledWithLogicalZeros, 
                burstPulseAmplitude: 0,
                burstPulsePhaseSign: false, 
                defaultStimulationPulseAmplitude: 0, 
                defaultStimulationPulsePhaseSign: false, 
                stimulationChannelAdresses: stimulationChannels,
                recordingChannelAdresses: recordingChannels, 
                stimulationPulseAmplitude: amplitudes,
                stimulationPulsePhaseSign: pulsePolarities.Select(PolarityToIsAnodicBoolean).ToArray(), 
                returnAndResetResultBuffer: true,
                startIdxMean: startIdxMean, 
                stopIdxMean: stopIdxMean);
        }

        /// <summary>
        /// Uses the same fixed settings as the series method, but for one channel pair. The
        /// sequence count is 0, so one result is expected. The recording delay is fixed at 0
        /// because this method takes no phase duration.
        /// </summary>
        public static MeasurePiftSequenceCommand CreatePerformSinglePiftSequence(
            TelemetrySignalRange signalRange, byte stimulationChannel, byte recordingChannel,
            byte amplitude, PulsePolarity polarity,
            int startIdxMean, int stopIdxMean)
        {
            return new MeasurePiftSequenceCommand(selectPowerUpSequence: true, 
                selectSynchronizationSequence: true, 
                selectStimultationPulseAmplitude: true, 
                numberOfTelemetrySequences: 0,
                selectLoadStimulationBurst: 0,
                telemetrySignalRange: signalRange, 
                recordingDelayFilledWithLogicalZeros: 0, 
                burstPulseAmplitude: 0,
                burstPulsePhaseSign: false, 
                defaultStimulationPulseAmplitude: 0, 
                defaultStimulationPulsePhaseSign: false, 
                stimulationChannelAdresses: new[] {stimulationChannel},
                recordingChannelAdresses: new[] {recordingChannel}, 
                stimulationPulseAmplitude: new[] {amplitude},
                stimulationPulsePhaseSign: new[] {PolarityToIsAnodicBoolean(polarity)}, 
                returnAndResetResultBuffer: true,
                startIdxMean: startIdxMean, 
                stopIdxMean: stopIdxMean);

        }

        /// <summary>
        /// Factory method for SetPiftLoadStimulationBurstSettingsCommand.
        /// </summary>
        /// <returns>Instance of type SetPiftLoadStimulationBurstSettingsCommand</returns>
        public static SetPiftLoadStimulationBurstSettingsCommand CreateSetPiftLoadStimulationBurstSettingsCommand(
            PulseShape stimulationPulseShape, 
            PulsePolarity stimulationPulsePhaseSign, 
            byte stimulationChannelAddress, 
            short numberOfLoadStimulationBurstPulseRepetitions,
            short interPulseInterval,
            short postBurstGap)
        {
            log.Debug("Initializing SetPiftLoadStimulationBurstSettingsCommand with values: "
                      + $"stimulationPulseShape {stimulationPulseShape} | "
                      + $"stimulationPulsePhaseSign {stimulationPulsePhaseSign} | "
                      + $"stimulationChannelAddress {stimulationChannelAddress} | "
                      + $"numberOfLoadStimulationBurstPulseRepetitions {numberOfLoadStimulationBurstPulseRepetitions} | "
                      + $"interPulseInterval {interPulseInterval} | "
                      + $"postBurstGap {postBurstGap}");

            // Arguments are passed through in their given order with no range checks made here.
            return new SetPiftLoadStimulationBurstSettingsCommand(
                stimulationPulseShape, stimulationPulsePhaseSign, stimulationChannelAddress, 
                numberOfLoadStimulationBurstPulseRepetitions, interPulseInterval, postBurstGap);
        }

        /// <summary>
        /// Factory method for SetPiftSettingsCommand.
        /// </summary>
        /// <param name="isTriphasic">Set if pulse shape is triphasic</param>
        /// <param name="indexBeginPreproc">The index to start preprocessing</param>
        /// <param name="indexEndPreproc">The index to end preprocessing</param>
        /// <returns>Instance of type SetPiftSettingsCommand</returns>
        public static SetPiftSettingsCommand CreateSetPiftSettings(bool isTriphasic, byte indexBeginPreproc, byte indexEndPreproc)
        {
            log.Debug(string.Format("Initializing {0} with values: isTriphasic {1} | indexBeginPreproc {2} | indexEndPreproc {3}",
                nameof(SetPiftSettingsCommand), isTriphasic, indexBeginPreproc, indexEndPreproc));

            return new SetPiftSettingsCommand(isTriphasic, indexBeginPreproc, indexEndPreproc);
        }

        /// <summary>
        /// Creates an instance of <see cref="SetDp40ppStaticDataWordCommand"/>.
        /// </summary>
        /// <param name="staticDataWord">The static data word containing ID, charge balance and activation parameter</param>
        /// <returns>An instance of <see cref="SetDp40ppStaticDataWordCommand"/>.</returns>
        public static SetDp40ppStaticDataWordCommand CreateSetStaticDataword(StaticDataWordBank staticDataWord)
        {
            log.Debug(string.Format("Initializing {0} with values: staticDataWord {1}", nameof(SetDp40ppStaticDataWordCommand), staticDataWord));

            // BitConverter.ToUInt64 reads the first eight bytes of the image in the machine's byte
            // order. It throws ArgumentException if the image holds fewer than eight bytes.
            return new SetDp40ppStaticDataWordCommand(BitConverter.ToUInt64(staticDataWord.CreateImage(true), 0));
        }

        public static SetTelemetryModeAndSettingsCommand CreateSetTelemetryModeAndSettings(
            short lowDuringRecording,
            short interSequenceGap)
        {
            log.Debug(string.Format("Initializing {0} with values: " 
                +"lowDuringRecording {1} | interSequenceGap {2}",
                    nameof(SetTelemetryModeAndSettingsCommand),
                    lowDuringRecording, interSequenceGap));

            // Values go through unchanged, and the command keeps only the low 11 bits of
            // lowDuringRecording and the low 6 bits of interSequenceGap.
            return new SetTelemetryModeAndSettingsCommand(lowDuringRecording, interSequenceGap);
        }

        public static SetGeneralSettingsCommand CreateSetGeneralSettingsDefault()
        {
            // The arguments follow the same order that CreateSetGeneralSettings passes its own
            // parameters in. That gives primaryPoweringPhase 60, secondaryPoweringPhase 11,
            // extendingPowerPhase 3, both feedback delays 0 and feedbackStartPatternLength 3. This
            // path writes no log entry.
            return new SetGeneralSettingsCommand(60, 11, 3, 0, 0, 3);
        }

        public static SetGeneralSettingsCommand CreateSetGeneralSettings(
            byte primaryPoweringPhase,
            byte secondaryPoweringPhase,
            byte extendingPowerPhase,
            byte feedbackTriggerDelay,
            byte feedbackResponseDelay,
            byte feedbackStartPatternLength)
        {
            log.Debug($"Initializing {nameof(SetGeneralSettingsCommand)} with values: primaryPoweringPhase {primaryPoweringPhase} | "
                      + $"secondaryPoweringPhase {secondaryPoweringPhase} | feedbackTriggerDelay {feedbackTriggerDelay} | "
                      + $"feedbackResponseDelay {feedbackResponseDelay} | feedbackStartPatternLength {feedbackStartPatternLength}");

            return new SetGeneralSettingsCommand(primaryPoweringPhase, secondaryPoweringPhase, extendingPowerPhase, 
                feedbackTriggerDelay, feedbackResponseDelay, feedbackStartPatternLength);
        }

        public static SetIdleModeAndSettingsCommand CreateSetIdleModeAndSettings(DataProtocol dp)
        {
            log.Debug(string.Format("Initializing {0} with values: dataProtocolFormat {1}",
                    nameof(SetIdleModeAndSettingsCommand),
                    dp));

            // The enum's underlying value is cast to byte, and the command keeps only its low
            // three bits, so a value of 8 or more wraps into the range 0 to 7.
            return new SetIdleModeAndSettingsCommand((byte) dp);
        }

        public static SetKeepAliveAndConnectionLossTimeoutCommand CreateSetKeepAliveAndConnectionLoss(
            short keepAliveTimeout, short connectionLossTimeout)
        {
            log.Debug(string.Format("Initializing {0} with values: keepAliveTimeout {1} | connectionLossTimeout {2}",
                    nameof(SetKeepAliveAndConnectionLossTimeoutCommand),
                    keepAliveTimeout, connectionLossTimeout));

            // Inside the command, keep-alive is cut to 4 bits and connection loss to 3 bits. Only
            // values 0 to 15 and 0 to 7 respectively survive unchanged.
            return new SetKeepAliveAndConnectionLossTimeoutCommand(keepAliveTimeout, connectionLossTimeout);
        }

        /// <summary>
        /// Returns the bare status query, the same as CreateReturnStatusInformationCommand.
        /// CreateFetchStatusCommand is the one that also reads the error code when an error is
        /// flagged.
        /// </summary>
        public static ReturnStatusInformationCommand CreateFetchStatus()
        {
            return new ReturnStatusInformationCommand();
        }

        public static ActivateAndConfigureTheCoilCommand CreateActivateAndConfigureTheCoil()
        {
            // Both payloads are fixed, and new arrays are allocated on each call, so commands made
            // here never share array objects.
            var dataForFinetuner = new byte[] { 0x9A, 0xB9, 0x00, 0x00, 0x00, 0x5B, 0xC3, 0xDA };
            var coilDedicatedData = new byte[] { 0xAB, 0x47, 0xF2 };

            log.Debug("Initializing ActivateAndConfigureTheCoilCommand with values: "
                +$"dataForFinetuner {BitConverter.ToString(dataForFinetuner)} | coilDedicatedData {BitConverter.ToString(coilDedicatedData)}");

            return new ActivateAndConfigureTheCoilCommand(dataForFinetuner, coilDedicatedData);
        }

        /// <summary>
        /// Each call builds a separate poller, so the two compound commands that use it each hold
        /// their own instance.
        /// </summary>
        public static PollUntilNotBusyCommand CreateWaitUntilNotBusy()
        {
            return new PollUntilNotBusyCommand();
        }

        public static ReturnModuleInformationCommand CreateReturnModuleInformationCommand()
        {
            return new ReturnModuleInformationCommand();
        }

        public static ReturnStatusInformationCommand CreateReturnStatusInformationCommand()
        {
            return new ReturnStatusInformationCommand();
        }

        public static ReturnErrorInformationCommand CreateReturnErrorInformationCommand()
        {
            return new ReturnErrorInformationCommand();
        }

        public static FetchStatusCommand CreateFetchStatusCommand()
        {
            return new FetchStatusCommand();
        }

        #region HelperMethods

        /// <summary>
        /// Anodic maps to true and every other PulsePolarity value maps to false, matching the
        /// boolean phase-sign arrays that the PIFT commands take.
        /// </summary>
        private static bool PolarityToIsAnodicBoolean(PulsePolarity polarity)
        {
            return polarity == PulsePolarity.Anodic;
        }
        #endregion
    }
}
