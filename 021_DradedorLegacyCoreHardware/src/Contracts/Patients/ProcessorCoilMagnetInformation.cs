/*
 * Records the coil magnet strength as a CoilMagnetStrength value plus an optional user-specified
 * strength text. Both are stored as given without validation and are read-only after construction;
 * Patient holds one of these.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Patients
{
    public class ProcessorCoilMagnetInformation
    {

        public ProcessorCoilMagnetInformation(
            CoilMagnetStrength strength,
            Optional<String> strengthUserSpecified)
        {
            Strength = strength;
            StrengthUserSpecified = strengthUserSpecified;
        }

        public CoilMagnetStrength Strength { get; }
        public Optional<String> StrengthUserSpecified { get; }
    }
}
