/*
 * Rejects data logging enabled for the coil while disabled for the processor; the other three flag
 * combinations pass, including both disabled.
 */
using System;

namespace Dradedor.Core.Fitting.Constraints
{
    public static class DataLoggingConfigurationConstraints
    {
        public static void ValidateParameters(
            bool isEnabledForProcessor,
            bool isEnabledForCoil)
        {
            if (!isEnabledForProcessor && isEnabledForCoil)
            {
                throw new ArgumentException(
                    "Datalogging cannot be enabled for the coil if it is disabled for the processor.");
            }
        }
    }
}
