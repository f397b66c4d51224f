/*
 * Runs one PIFT measurement as three steps on the same socket: start the sequence series, poll
 * until the module leaves BUSY, then read the result values. The three subcommands are built once
 * in the constructor from its arguments, so an instance repeats the same measurement on every run.
 * After Execute, Voltages and Raw hold what the result command exposes. Both stay null until the
 * first successful run.
 */
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Pift;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands.CompositionalCommands
{
    internal class MeasurePiftSequenceCommand : ITelemetryAndFittingModuleCommand
    {
        private readonly PerformPiftSequenceSeriesCommand performPiftSequenceSeriesCommand;
        private readonly ReturnPiftResultValuesCommand returnPiftResultValuesCommand;

        private readonly PollUntilNotBusyCommand pollUntilNotBusyCommand;

        public MeasurePiftSequenceCommand(bool selectPowerUpSequence, 
            bool selectSynchronizationSequence, 
            bool selectStimultationPulseAmplitude, 
            byte numberOfTelemetrySequences,
            byte selectLoadStimulationBurst,
            TelemetrySignalRange telemetrySignalRange,
            short recordingDelayFilledWithLogicalZeros, 
            byte burstPulseAmplitude, bool burstPulsePhaseSign,
            byte defaultStimulationPulseAmplitude, bool defaultStimulationPulsePhaseSign,
            byte[] stimulationChannelAdresses, byte[] recordingChannelAdresses,
            byte[] stimulationPulseAmplitude, bool[] stimulationPulsePhaseSign, 
            bool returnAndResetResultBuffer, 
            int startIdxMean,
            int stopIdxMean)
        {
            
            performPiftSequenceSeriesCommand = new PerformPiftSequenceSeriesCommand(
                selectPowerUpSequence, 
                selectSynchronizationSequence, 
                selectStimultationPulseAmplitude, 
                numberOfTelemetrySequences,
                selectLoadStimulationBurst,
                telemetrySignalRange, 
                recordingDelayFilledWithLogicalZeros, 
                burstPulseAmplitude, 
                burstPulsePhaseSign, 
                defaultStimulationPulseAmplitude, 
                defaultStimulationPulsePhaseSign, 
                stimulationChannelAdresses, 
                recordingChannelAdresses, 
                stimulationPulseAmplitude, 
                stimulationPulsePhaseSign);

            // The result command expects numberOfTelemetrySequences + 1 results because the count
            // arrives as one less than the number of sequences. For example, the factory passes 3
            // for four stimulation channels, and 3 + 1 = 4 results are read.
            returnPiftResultValuesCommand = new ReturnPiftResultValuesCommand(
                returnAndResetResultBuffer, numberOfTelemetrySequences + 1,
                telemetrySignalRange, startIdxMean, stopIdxMean);

            pollUntilNotBusyCommand = TelemetryCommandsFactory.CreateWaitUntilNotBusy();
        }

        public double[] Voltages { get; private set; }
        public int[] Raw { get; private set; }

        public void Execute(II2cSocket i2cSocket, CancellationToken cancellationToken = default(CancellationToken))
        {
            performPiftSequenceSeriesCommand.Execute(i2cSocket);

            // Results are read only after the module reports not busy. If polling gives up, it
            // throws, the result read is skipped, and Voltages and Raw keep the values from any
            // earlier run.
            pollUntilNotBusyCommand.Execute(i2cSocket, cancellationToken);
            
            returnPiftResultValuesCommand.Execute(i2cSocket);
            
            // Return
            this.Voltages = returnPiftResultValuesCommand.Voltages;
            this.Raw = returnPiftResultValuesCommand.Raw;
        }

        /// <summary>
        /// Every subcommand that Execute may send is checked, so the whole measurement is rejected
        /// if any single step's preconditions fail.
        /// </summary>
        public void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            performPiftSequenceSeriesCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
            returnPiftResultValuesCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
            pollUntilNotBusyCommand.ThrowIfPreconditionsNotMet(dataProtocol, mode, errorFlag);
        }
    }
}
