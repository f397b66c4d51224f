/*
 * Rejects the one invalid LED pair for a D-Coil T configuration, which is status LED on while link
 * LED off. The other three combinations pass.
 */
using System;

namespace Dradedor.Legacy.Core.Fitting.Constraints
{
    internal static class DCoilTConfigurationConstraints
    {
        public static void ValidateParameters(bool isLinkLedEnabled, bool isStatusLedEnabled)
        {
            if (!isLinkLedEnabled && isStatusLedEnabled)
            {
                throw new ArgumentException(
                    "Status LED cannot be enabled if link LED is disabled, for D-Coil T configuration.");
            }
        }
    }
}
