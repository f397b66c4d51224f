/*
 * Requires the software name and version to be non-null and non-empty, checking the name first; a
 * whitespace-only string still passes String.IsNullOrEmpty.
 */
using System;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class ProductInformationConstraints
    {
        public static void ValidateSoftwareInformation(string softwareName, string softwareVersion)
        {
            if (String.IsNullOrEmpty(softwareName))
            {
                throw new ArgumentException("Name of the software must be specified.");
            }
            if (String.IsNullOrEmpty(softwareVersion))
            {
                throw new ArgumentException("Version of the software must be specified.");
            }
        }
    }
}
