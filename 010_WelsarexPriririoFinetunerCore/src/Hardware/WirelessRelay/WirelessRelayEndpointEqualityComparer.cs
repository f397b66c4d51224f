/*
 * Treats two endpoints as equal when both are null, or when their display names match exactly and
 * their unique addresses match ignoring case.
 */
using System.Collections.Generic;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    internal sealed class WirelessRelayEndpointEqualityComparer : IEqualityComparer<IEndpoint>
    {
        public bool Equals(IEndpoint x, IEndpoint y)
        {
            if (x == null && y == null) {
                return true;
            }
            else if (x == null || y == null) {
                return false;
            }

            // Display names must match case for case, but addresses only ordinally ignoring case,
            // so "AB" equals "ab".
            return (x.DisplayName == y.DisplayName) && (string.Equals(x.UniqueAddress, y.UniqueAddress, System.StringComparison.OrdinalIgnoreCase));
        }

        public int GetHashCode(IEndpoint obj)
        {
            // Every endpoint gets the same hash, so hashed collections decide matches by Equals
            // alone.
            return 0;
        }
    }
}
