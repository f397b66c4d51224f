/*
 * Converts an amplitude into a step count and current range, keeping the two channel indices as
 * given.
 */
using System;

namespace Dradedor.Core.Pift
{
    public class PiftContinuousSingleVoltageInput
    {
        public PiftContinuousSingleVoltageInput(double amplitude, int stimulationChannel, int measuringChannel)
        {
            // Amplitudes above 150 use a divisor twice as large and range 1: 150 gives 127 steps
            // in range 0; 200 gives 84.67, rounded to 85, in range 1.
            Steps = (int)Math.Round(amplitude > 150 ? amplitude / 2.3622047244094486 : amplitude / 1.1811023622047243);
            CurrentRange = (int)Math.Round(amplitude > 150 ? 1.0 : 0);

            StimulatingChannelIndex = stimulationChannel;
            MeasuringChannelIndex = measuringChannel;
        }

        public int Steps { get; }

        public int CurrentRange { get; }

        public int StimulatingChannelIndex { get; }

        public int MeasuringChannelIndex { get; }
    }
}
