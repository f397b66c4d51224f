/*
 * Immutable pair of a coil magnet strength value and optional user-specified strength text; the
 * constructor stores both as given without validation.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.Patients
{
    public class ProcessorCoilMagnetInformation
    {
        public ProcessorCoilMagnetInformation(CoilMagnetStrength strength, Optional<string> strengthUserSpecified)
        {
            Strength = strength;
            StrengthUserSpecified = strengthUserSpecified;
        }

        public CoilMagnetStrength Strength { get; }
        public Optional<string> StrengthUserSpecified { get; }
    }
}
