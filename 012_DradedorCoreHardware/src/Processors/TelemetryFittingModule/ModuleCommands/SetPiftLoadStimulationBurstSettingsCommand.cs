/*
 * Encodes the PIFT load-stimulation burst settings into a six-byte payload for its control command
 * and refuses to run in Error mode. The constructor first stores the values in properties and then
 * builds the payload once from them. GetCommandData returns that same array on every call.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class SetPiftLoadStimulationBurstSettingsCommand : ControlCommand
    {
        private readonly byte[] commandData;
        /// <summary>
        /// Assigning this public field after construction does not change the payload, which was
        /// built from the value given to the constructor.
        /// </summary>
        public short PostBurstGap;

        public PulseShape StimulationPulseShape { get; }

        public PulsePolarity StimulationPulsePhaseSign { get; }

        public byte StimulationChannelAddress { get; }

        public short NumberOfLoadStimulationBurstPulseRepetitions { get; }

        public short InterPulseInterval { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SetPiftLoadStimulationBurstSettingsCommand" /> class.
        /// </summary>
        /// <param name="stimulationChannelAddress">4 bit</param>
        /// <param name="numberOfLoadStimulationBurstPulseRepetitions">12 bit</param>
        /// <param name="interPulseInterval">14 bit</param>
        /// <param name="postBurstGap">14 bit</param>
        public SetPiftLoadStimulationBurstSettingsCommand(
            PulseShape stimulationPulseShape, 
            PulsePolarity stimulationPulsePhaseSign, 
            byte stimulationChannelAddress, 
            short numberOfLoadStimulationBurstPulseRepetitions,
            short interPulseInterval, short postBurstGap)
            : base(TelemetryModuleCommands.CmdSetPiftLoadStimulationBurstSettings)
        {
            StimulationPulseShape = stimulationPulseShape;
            StimulationPulsePhaseSign = stimulationPulsePhaseSign;
            StimulationChannelAddress = stimulationChannelAddress;
            NumberOfLoadStimulationBurstPulseRepetitions = numberOfLoadStimulationBurstPulseRepetitions;
            InterPulseInterval = interPulseInterval;
            PostBurstGap = postBurstGap;
            // This must run after all the assignments above, because InitCommandData reads the
            // properties and not the parameters.
            InitCommandData(out commandData);
        }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            if (mode == Mode.Error) throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        private void InitCommandData(out byte[] data)
        {
            // The array starts all zero, so any bit not written below goes out as 0.
            data = new byte[6];
            // Convert.ToBoolean on an enum is true for any non-zero underlying value, so bit 7 is
            // set unless the shape's value is 0. Bit 4 follows the same rule for the polarity on
            // the next line.
            data[0].SetBitValue(7, Convert.ToBoolean(StimulationPulseShape));
            data[0].SetBitValue(4, Convert.ToBoolean(StimulationPulsePhaseSign));
            // The last two arguments here and on the following lines match the widths in the
            // constructor's docs: 4, 12, 14 and 14 bits.
            data.InsertValue(0, 3, (ushort)StimulationChannelAddress, 4, 4);
            data.InsertValue(1, 7, (ushort)NumberOfLoadStimulationBurstPulseRepetitions, 12, 12);
            data.InsertValue(2, 3, (ushort)InterPulseInterval, 14, 14);
            data.InsertValue(4, 5, (ushort) PostBurstGap, 14, 14);
        }

        protected override byte[] GetCommandData()
        {
            return commandData;
        }
    }
}
