/*
 * Recomputes every channel's frequency band from the hardware's frequency limits, using the map's
 * current distribution type. Apply sorts the channels by electrode channel index, normalises the
 * distribution type, asks FrequencyBandCalculator for one band per channel and puts band i on the
 * i-th sorted channel, keeping each channel's stimulation and fine-structure flag.
 */
using System;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Fitting.Calculations;
using Dradedor.Core.Fitting.Contracts.Fitting.Filters.HardwareData;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    public class ResetFrequencyBandDistribution : FittingMapFilterBase
    {
        public ResetFrequencyBandDistribution()
        {
        }

        public override FittingMap Apply(FittingMap input)
        {
            Disassemble(input);

            // Sorting makes the lowest band land on the lowest channel index, and the output map
            // keeps this sorted order. OrderBy is stable, so channels sharing an index keep their
            // input order.
            fittingChannels = fittingChannels.OrderBy(fc => fc.ElectrodeChannelIndex).ToList();


            var hardwareset = new HardwareSetData(input.HardwareDescription);

            // Get minimum and maximum frequency limits for the hardware set.
            var minimumFrequency = hardwareset.MinimumLowerFrequency();
            var maximumFrequency = hardwareset.MaximumUpperFrequency();

            // Blocks variants are rewritten to their ByChannel counterparts, so the returned map
            // always stores a ByChannel type; the calculator treats both variants alike.
            switch (frequencyBandDistributionType)
            {
                case FrequencyBandDistributionType.LogarithmicByChannel:
                case FrequencyBandDistributionType.LogarithmicBlocks:
                    frequencyBandDistributionType = FrequencyBandDistributionType.LogarithmicByChannel;
                    break;

                case FrequencyBandDistributionType.LinLogByChannel:
                case FrequencyBandDistributionType.LinLogBlocks:
                    frequencyBandDistributionType = FrequencyBandDistributionType.LinLogByChannel;
                    break;

                case FrequencyBandDistributionType.TonotopicByChannel:
                case FrequencyBandDistributionType.TonotopicBlocks:
                    frequencyBandDistributionType = FrequencyBandDistributionType.TonotopicByChannel;
                    break;

                case FrequencyBandDistributionType.LinearIncreasingByChannel:
                case FrequencyBandDistributionType.LinearIncreasingBlocks:
                    frequencyBandDistributionType = FrequencyBandDistributionType.LinearIncreasingByChannel;
                    break;

                case FrequencyBandDistributionType.LogarithmicFSByChannel:
                case FrequencyBandDistributionType.LogarithmicFSBlocks:
                    frequencyBandDistributionType = FrequencyBandDistributionType.LogarithmicFSByChannel;
                    break;

                // Unknown and any value not listed throw before any band is computed.
                default:
                    throw new ArgumentException("Cannot calculate frequency distribution for type '" + frequencyBandDistributionType + "'");
            }

            // With no channels the calculator throws ArgumentException. Example for two channels
            // with the logarithmic type and limits of 100 and 10000 Hz: the split is 100 *
            // (10000/100)^(1/2) = 1000, giving the bands 100–1000 and 1000–10000.
            var calculator = new FrequencyBandCalculator(fittingChannels.Count, minimumFrequency, maximumFrequency);
            var frequencyBands = calculator.DistributeFrequencies(frequencyBandDistributionType);


            // now update the list of electrodes
            for (var i = 0; i < fittingChannels.Count; i++)
            {
                // Take basic electrode values from the original one.
                var og = fittingChannels[i];
                fittingChannels[i] = new FittingChannel(og.ElectrodeChannelIndex, og.IsFineStructure, og.Stimulation, frequencyBands[i]);
            }

            return Assemble();
        }
    }
}
