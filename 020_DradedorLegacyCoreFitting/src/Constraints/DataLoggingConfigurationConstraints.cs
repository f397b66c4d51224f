/*
 * Rejects data logging that is enabled for the coil while disabled for the processor. The other
 * three flag combinations, including both off, pass.
 */
using System;

namespace Dradedor.Legacy.Core.Fitting.Constraints
{
    internal static class DataLoggingConfigurationConstraints
    {
        public static void ValidateParameters(bool isEnabledForProcessor, bool isEnabledForCoil)
        {
            if (!isEnabledForProcessor && isEnabledForCoil)
            {
                throw new ArgumentException(
                    "Datalogging cannot be enabled for the coil if it is disabled for the processor.");
            }
        }
    }
}
