using System;
using Dradedor.Core.Fitting.Contracts.FittingMaps;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters.FittingChannels
{
    /// <summary>
    /// Sets MCL, threshold and minimum phase duration in one step, so the threshold rule is checked
    /// against the new MCL.
    /// </summary>
    public class SetStimulationParameters : FittingChannelBaseFilter
    {
        private readonly double newMcl;
        private readonly double? newThr;
        private readonly double newMinPhaseDuration;

        public SetStimulationParameters(double newMcl, double? newThr, double newMinPhaseDuration)
        {
            this.newMcl = newMcl;
            this.newThr = newThr;
            this.newMinPhaseDuration = newMinPhaseDuration;
        }

        public override FittingChannel Apply(FittingChannelParams input)
        {
            Disassemble(input.FittingChannel);

            mcl = newMcl;
            minimumPhaseDuration = newMinPhaseDuration;

            // The lock decides which argument combination is valid: locked maps must pass no
            // threshold, unlocked maps must pass one; either mismatch throws.
            if (input.FittingMap.ThrToMclLockPercentage.HasValue)
            {
                // threshold locked to mcl, user can only set MCL and this will be used to calculate THR
                if (newThr.HasValue)
                    throw new ArgumentException("Unable to set the threshold for a fittng mpa where the threshold is locked to MCL");

                // E.g. new MCL 800 with a 20 percent lock gives threshold 160.
                thr = mcl * input.FittingMap.ThrToMclLockPercentage.Value/100d;
            }
            else
            {
                // THR and MCL values must be set
                if (!newThr.HasValue)
                    throw new ArgumentException("Threshold value must be provided for a fittng mpa where the threshold is not locked to MCL");

                thr = newThr.Value;
            }

            // All output parameters must be set - some may be carried over from input.
            return Assemble();
        }
    }
}
