using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    /// <summary>
    /// Provides common functionality for FittingChannel filters.
    /// </summary>
    public abstract class FittingChannelBaseFilter : IFilter<FittingChannelParams, FittingChannel>
    {
        /// <summary>
        /// Fields hold one channel between Disassemble and Assemble, so a filter instance is not
        /// re-entrant: two concurrent Apply calls on the same instance would overwrite each other's
        /// values.
        /// </summary>
        protected byte electrodeChannelIndex;
        protected bool isFineStructure;
        protected double mcl;
        protected double thr;
        protected double phaseDuration;
        protected double minimumPhaseDuration;
        protected double rate;
        protected double lowerFrequency;
        protected double upperFrequency;

        // Concrete filters must implement this to do the specifics of mapping input to output.
        public abstract FittingChannel Apply(FittingChannelParams input);

        /// <summary>
        /// Disassembles the input into distinct properties.
        /// </summary>
        protected void Disassemble(FittingChannel input)
        {
            // Input parameters - public properties of the class.
            electrodeChannelIndex = input.ElectrodeChannelIndex;
            isFineStructure = input.IsFineStructure;

            // Pseudo input parameters - not public properties of the object, but are needed for
            // property control on the object and will get carried to the output.
            mcl = input.Stimulation.Mcl;
            thr = input.Stimulation.Thr;
            phaseDuration = input.Stimulation.PhaseDuration;
            minimumPhaseDuration = input.Stimulation.MinimumPhaseDuration;
            rate = input.Stimulation.Rate;
            lowerFrequency = input.FrequencyBand.LowerFrequency;
            upperFrequency = input.FrequencyBand.UpperFrequency;
        }

        /// <summary>
        /// Assembles the output by combining properties back into a new object.
        /// </summary>
        /// <returns>
        /// The output assembled using the properties.
        /// </returns>
        protected FittingChannel Assemble()
        {
            // Every field goes into a new channel, so a filter that forgets to set a value passes
            // on the input's value rather than a default; the input channel is never modified.
            return new FittingChannel(electrodeChannelIndex, isFineStructure,
                new Stimulation(mcl, thr, phaseDuration, minimumPhaseDuration, rate),
                new FrequencyBand(lowerFrequency, upperFrequency));
        }

        // To make sure logs include this useful info.
        public override string ToString()
        {
            // Reports the concrete filter type, e.g. "SetMcl", rather than the abstract base name.
            return GetType().Name;
        }
    }
}
