/*
 * Validates fitting-map data against an electrode array description, whose
 * NumberOfElectrodeChannels fixes both the expected counts and the zero-based index range.
 * ValidateChannelIndex is the shared bounds check used by the channel and OTOPLAN contact checks.
 * Count mismatches and duplicates raise ArgumentException, while an out-of-range index raises
 * ArgumentOutOfRangeException. Optional inputs such as initial MCL charges and IFT results are
 * checked only when present.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class ElectrodeArrayConstraints
    {
        public static void ValidateChannels(
            ElectrodeArrayDescription electrodeArrayDescription,
            IReadOnlyList<FittingChannel> fittingChannels,
            IReadOnlyCollection<DisabledElectrodeChannel> disabledElectrodeChannels)
        {
            // Fitting and disabled channels together must account for the whole array; for
            // example, a 12-channel array accepts 10 fitting plus 2 disabled channels but not 10
            // plus 1.
            int totalNumberOfChannels = fittingChannels.Count + disabledElectrodeChannels.Count;
            if(totalNumberOfChannels != electrodeArrayDescription.NumberOfElectrodeChannels)
            {
                throw new ArgumentException($"Total number of channels ({totalNumberOfChannels}) given for the fitting map " +
                    $"does not match the description of the electrode array '{electrodeArrayDescription.Type}'.");
            }

            // One set is shared by both loops, so an index used by a fitting channel and again by
            // a disabled channel is reported as a duplicate in the second loop. With the count
            // check above, N distinct in-range indices means each index from 0 to N-1 appears
            // exactly once.
            var indices = new HashSet<int>();
            foreach(var channel in fittingChannels)
            {
                ValidateChannelIndex(electrodeArrayDescription, channel.ElectrodeChannelIndex);
                if(!indices.Add(channel.ElectrodeChannelIndex))
                {
                    throw new ArgumentException($"Duplicate electrode channel index in fitting channels: {channel.ElectrodeChannelIndex}");
                }
            }

            foreach(var disabledChannel in disabledElectrodeChannels)
            {
                ValidateChannelIndex(electrodeArrayDescription, disabledChannel.Index);
                if(!indices.Add(disabledChannel.Index))
                {
                    throw new ArgumentException($"Duplicate index in disabled electrode channels: {disabledChannel.Index}");
                }
            }
        }

        public static void ValidateChannelIndex(
            ElectrodeArrayDescription electrodeArrayDescription,
            int channelIndex)
        {
            // Valid indices are zero-based: for a 12-channel array, 0 through 11 pass and 12 or -1
            // throw.
            if(channelIndex < 0 || channelIndex >= electrodeArrayDescription.NumberOfElectrodeChannels)
            {
                throw new ArgumentOutOfRangeException(nameof(channelIndex), channelIndex,
                    "Electrode channel index out of bounds.");
            }
        }

        public static void ValidateInitialMclCharges(
            ElectrodeArrayDescription electrodeArrayDescription,
            Optional<InitialMclSource> initialMclSource)
        {
            // An absent source is allowed; a present one needs exactly one charge value per
            // channel of the array.
            if (initialMclSource.HasValue)
            {
                int totalNumberOfChannels = initialMclSource.Value.ChannelMclCharges.Count;
                if (totalNumberOfChannels != electrodeArrayDescription.NumberOfElectrodeChannels)
                {
                    throw new ArgumentException(
                        $"Total number of charge values ({totalNumberOfChannels}) given for the fitting map " +
                        $"does not match the description of the electrode array '{electrodeArrayDescription.Type}'.");
                }
            }
        }

        public static void ValidateIftMeasurementResults(
            ElectrodeArrayDescription electrodeArrayDescription,
            Optional<IftMeasurement> iftMeasurement)
        {
            // Same rule as for MCL charges: absent passes, and present needs exactly one result
            // per channel.
            if (iftMeasurement.HasValue)
            {
                int totalNumberOfResults = iftMeasurement.Value.Results.Count;
                if (totalNumberOfResults != electrodeArrayDescription.NumberOfElectrodeChannels)
                {
                    throw new ArgumentException(
                        $"Total number of IFT measurement results ({totalNumberOfResults}) given for the fitting map " +
                        $"does not match the description of the electrode array '{electrodeArrayDescription.Type}'.");
                }
            }
        }

        public static void ValidateOtoplanContacts(
            ElectrodeArrayDescription electrodeArrayDescription,
            FrequencyBandDistributionType frequencyBandDistributionType,
            IReadOnlyDictionary<byte, double> otoplanContacts)
        {
            // Contacts are checked only for OTOPLAN distributions; for other types, even an empty
            // or oversized dictionary passes.
            if (frequencyBandDistributionType.IsOtoplanDistribution())
            {
                // At least one contact and at most one per channel are required, so a 12-channel
                // array accepts 1 to 12 entries.
                if (otoplanContacts.Count == 0)
                {
                    throw new ArgumentException(
                        $"Insufficient number of OTOPLAN contacts ({otoplanContacts.Count}) for the electrode array '{electrodeArrayDescription.Type}'.");
                }
                if (otoplanContacts.Count > electrodeArrayDescription.NumberOfElectrodeChannels)
                {
                    throw new ArgumentException(
                        $"Number of OTOPLAN contacts ({otoplanContacts.Count}) exceeds " +
                        $"the number of channels ({electrodeArrayDescription.NumberOfElectrodeChannels}) in the array '{electrodeArrayDescription.Type}'.");
                }
                foreach (var contact in otoplanContacts)
                {
                    // The byte key widens to int, so it can never be negative; only the upper
                    // bound can fail.
                    ValidateChannelIndex(electrodeArrayDescription, contact.Key);
                }
            }
        }
    }
}
