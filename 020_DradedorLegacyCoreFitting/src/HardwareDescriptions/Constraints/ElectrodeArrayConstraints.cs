using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using System;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints
{
    internal static class ElectrodeArrayConstraints
    {
        /// <summary>
        /// The count must match the array's channel count exactly. For example, 8 fitting channels
        /// on a 12-channel array throws.
        /// </summary>
        public static void ValidateNumberOfFittingChannels(
            ElectrodeArrayDescription electrodeArrayDescription,
            int numberOfFittingChannels)
        {
            // Exception messages are not localized because we do not expect that they will be presented to user.
            if (numberOfFittingChannels != electrodeArrayDescription.NumberOfElectrodeChannels)
            {
                throw new ArgumentException(
                    $"Number of fitting channels ({numberOfFittingChannels}) do not match the description of the electrode array '{electrodeArrayDescription.Type}'!");
            }
        }
    }
}
