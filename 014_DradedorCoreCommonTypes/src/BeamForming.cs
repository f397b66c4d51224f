/*
 * Holds a beam forming mode plus a threshold level that only the Adaptive mode carries; the
 * constructor checks the pairing once, and both values are read-only afterwards.
 */
using System;

namespace Dradedor.Core.CommonTypes
{
    public class BeamForming
    {
        private readonly BeamFormingAdaptiveThresholdLevel? adaptiveThresholdLevel;
        public BeamForming(BeamFormingMode mode, BeamFormingAdaptiveThresholdLevel? adaptiveThresholdLevel)
        {
            Mode = mode;

            // Rejects a level given with a non-adaptive mode and a missing level with Adaptive;
            // for example, Fixed with High throws.
            if ( mode != BeamFormingMode.Adaptive && adaptiveThresholdLevel.HasValue
                || mode == BeamFormingMode.Adaptive && !adaptiveThresholdLevel.HasValue)
            {
                throw new ArgumentException($"Inconsistent beam forming parameters: {nameof(mode)}: {mode} and {nameof(adaptiveThresholdLevel)}: {adaptiveThresholdLevel}");
            }

            this.adaptiveThresholdLevel = adaptiveThresholdLevel;
        }

        public BeamFormingMode Mode { get; }

        /// <summary>
        /// Reading the level of a non-adaptive instance throws instead of returning a default.
        /// </summary>
        public BeamFormingAdaptiveThresholdLevel AdaptiveThresholdLevel => adaptiveThresholdLevel ?? throw new InvalidOperationException();
    }
}
