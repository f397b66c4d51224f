/*
 * Immutable set of three DCoilT switches: power off, link LED and status LED.
 */
using Dradedor.Legacy.Core.Fitting.Constraints;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Configurations
{
    public class DCoilTConfiguration
    {
        public DCoilTConfiguration(bool isPowerOffEnabled, bool isLinkLedEnabled, bool isStatusLedEnabled)
        {
            // Only the two LED flags go to the check, and it runs before assignment, so a rejected
            // pair throws and no object is created.
            DCoilTConfigurationConstraints.ValidateParameters(isLinkLedEnabled, isStatusLedEnabled);
            IsPowerOffEnabled = isPowerOffEnabled;
            IsLinkLedEnabled = isLinkLedEnabled;
            IsStatusLedEnabled = isStatusLedEnabled;
        }

        public bool IsPowerOffEnabled { get; }

        public bool IsLinkLedEnabled { get; }

        public bool IsStatusLedEnabled { get; }
    }
}
