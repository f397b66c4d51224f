/*
 * Enforces that a free-text reason for a disabled electrode channel comes with the reason Other
 * and with no other value.
 */
using System;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class ElectrodeChannelConstraints
    {
        public static void ValidateDisabledReasonParameters(
            ElectrodeChannelDisabledReason reason,
            Optional<string> reasonUserSpecified)
        {
            // Together the two checks make the presence of user text equivalent to the reason
            // being Other; for example, ShortCircuit with text throws, and Other without text
            // throws.
            if (reason == ElectrodeChannelDisabledReason.Other && !reasonUserSpecified.HasValue)
            {
                throw new ArgumentException(
                    $"Missing user specified reason while the system-defined reason was '{reason}'.");
            }
            if (reason != ElectrodeChannelDisabledReason.Other && reasonUserSpecified.HasValue)
            {
                throw new ArgumentException(
                    $"User specified reason given while the system-defined reason was '{reason}'.");
            }
        }
    }
}
