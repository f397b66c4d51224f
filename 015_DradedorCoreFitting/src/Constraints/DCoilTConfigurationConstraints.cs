/*
 * Rejects a D Coil T LED setup with the status LED on and the link LED off; the other three flag
 * combinations pass.
 */
using System;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class DCoilTConfigurationConstraints
    {
        public static void ValidateParameters(
            bool isLinkLedEnabled,
            bool isStatusLedEnabled)
        {
            if (!isLinkLedEnabled && isStatusLedEnabled)
            {
                throw new ArgumentException(
                    "Status LED cannot be enabled if link LED is disabled, for D-Coil T configuration.");
            }
        }
    }
}
