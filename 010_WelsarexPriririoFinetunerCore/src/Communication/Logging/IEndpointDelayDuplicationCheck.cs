namespace Welsarex.Priririo.Finetuner.Core.Communication.Logging
{
    using Welsarex.Priririo.Finetuner.Core.Communication.Common;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Compares endpoints by display name and unique address to detect duplicates.
    /// </summary>
    internal sealed class IEndpointDelayDuplicationCheck : IEqualityComparer<IEndpoint>
    {
        public bool Equals(IEndpoint x, IEndpoint y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // The display name compare is case-sensitive and ordinal, while the address compare
            // ignores case.
            return x.DisplayName == y.DisplayName && string.Equals(x.UniqueAddress, y.UniqueAddress, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(IEndpoint obj)
        {
            // A constant hash puts every endpoint in one bucket, so Equals alone decides, and the
            // hash stays consistent with the case-insensitive address match.
            return 0;
        }
    }
}
