/*
 * Static checks that throw when fitting data does not suit a processor description. Program count
 * and numbering are checked against NumberOfSelectablePrograms, the compression ratio against a
 * fixed list for Opus4 and Button3 processors, and the remote control type for Button3 processors.
 * Each method returns normally when the data is acceptable, so callers use them only for their
 * exceptions. The methods share nothing but the read-only ratio list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints
{
    internal static class ProcessorConstraints
    {
        public static void ValidatePrograms(
            ProcessorDescription processorDescription,
            IReadOnlyDictionary<int, Program> programs)
        {
            // Exception messages are not localized because we do not expect that they will be presented to user.
            var numberOfPrograms = programs.Count;

            // Example: with 4 selectable programs, 1 to 4 entries pass this check, while an empty
            // dictionary or 5 entries throws before any key is inspected.
            if (numberOfPrograms <= 0 || numberOfPrograms > processorDescription.NumberOfSelectablePrograms)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(programs),
                    $"Number of programs ({numberOfPrograms}) are invalid for a processor of type '{processorDescription.Type}'.");
            }

            // Program keys are 1-based slots. For 4 programs, keys {1,2,3,4} or {1,3} pass, but
            // {0,1} or {2,5} throw. Gaps are allowed because only each key's range is checked.
            if (programs.Any(p => p.Key < 1 || p.Key > processorDescription.NumberOfSelectablePrograms))
            {
                // The message lists every key, not only the out-of-range ones.
                throw new ArgumentOutOfRangeException(
                    nameof(programs),
                    $"Program numbers ({string.Join<int>(", ", programs.Keys)}) are invalid for a processor of type '{processorDescription.Type}'.");
            }
        }

        /// <summary>
        /// Exact ratios accepted for Opus4 and Button3 processors; other processors never consult
        /// this list.
        /// </summary>
        private static readonly IReadOnlyCollection<double> allowedCompressionRatiosForAsp2 =
            new[] { 1.0, 2.0, 2.5, 3.0, 3.5 };

        public static void ValidateCompressionRatio(
            ProcessorDescription processorDescription,
            double compressionRatio)
        {
            // Exception messages are not localized because we do not expect that they will be presented to user.
            if (processorDescription.IsOpus4 || processorDescription.IsButton3)
            {
                // The tolerance is double machine epsilon combined relatively and absolutely, so
                // only values equal to a listed ratio apart from rounding noise match.
                var floatComparer = new FloatComparer(
                    2.220446049250313e-16,
                    FloatComparer.ComparisonMethod.RelativeAndAbsolute);

                // Example: 2.5 matches and passes, while 2.25 or 4.0 matches nothing and throws.
                if (!allowedCompressionRatiosForAsp2.Any(
                        cr => floatComparer.Equal(compressionRatio, cr)))
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(compressionRatio),
                        $"Compression ratio ({compressionRatio}) is not valid for a processor of type '{processorDescription.Type}'.");
                }
            }
        }

        public static void ValidateRemoteControlType(
            ProcessorDescription processorDescription,
            RemoteControlType remoteControlType)
        {
            // Exception messages are not localized because we do not expect that they will be presented to user.
            if (processorDescription.IsButton3)
            {
                // Only Button3 processors are restricted, and only to RemoteControlType.Button3.
                // Every remote type passes for other processors.
                if (remoteControlType != RemoteControlType.Button3)
                {
                    throw new ArgumentException(
                        $"Remote control type '{remoteControlType}' is not supported for the processor '{processorDescription.Type}'.");
                }
            }
        }
    }
}
