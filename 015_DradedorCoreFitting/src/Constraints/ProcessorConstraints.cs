/*
 * Checks program, compression ratio, remote control and EAS settings against a processor
 * description. Each method throws on the first violated rule and otherwise returns without effect.
 * The compression ratio check is skipped entirely for processors that are not ASP2 devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class ProcessorConstraints
    {
        /// <summary>
        /// Accepted compression ratios for ASP2 processors, matched with a 1e-6 tolerance rather
        /// than exactly.
        /// </summary>
        private static readonly IReadOnlyCollection<double> allowedCompressionRatiosForAsp2 = new double[]
        { 1.0, 2.0, 2.5, 3.0, 3.5 };

        public static void ValidatePrograms(
            ProcessorDescription processorDescription,
            IReadOnlyDictionary<int, Program> programs)
        {
            // Program numbers are one-based keys: with NumberOfSelectablePrograms of 4, keys {1,
            // 3} pass, {2, 3} fail for lacking program 1, and {1, 5} fail the range check.
            int numberOfProgramsForProcessorType = programs.Count;
            // An empty dictionary is rejected here, before the key checks run.
            if (numberOfProgramsForProcessorType < 1 || numberOfProgramsForProcessorType > processorDescription.NumberOfSelectablePrograms)
            {
                throw new ArgumentOutOfRangeException(nameof(programs),
                    $"Number of programs ({numberOfProgramsForProcessorType}) are invalid for a processor of type '{processorDescription.Type}'.");
            }

            // Validate program numbers
            if (!programs.ContainsKey(1))
            {
                throw new ArgumentException($"Program number 1 is missing in the configuration.", nameof(programs));
            }

            // Any key outside 1 to NumberOfSelectablePrograms fails, and the message lists all
            // keys, not just the bad ones.
            if (programs.Any(p => p.Key < 1 || p.Key > processorDescription.NumberOfSelectablePrograms))
            {
                throw new ArgumentOutOfRangeException(nameof(programs),
                    $"Program numbers ({string.Join(", ", programs.Keys)}) are invalid for a processor of type '{processorDescription.Type}'.");
            }
        }

        public static void ValidateCompressionRatio(
            ProcessorDescription processorDescription,
            double compressionRatio)
        {
            if (!processorDescription.IsAsp2Device)
            {
                return;
            }

            var comparer = new FloatComparer(tolerance: 1e-6);
            var cr = compressionRatio;
            // For example, 2.5 passes and 2.25 throws; a processor that is not ASP2 accepts any
            // value, having returned above.
            if (!allowedCompressionRatiosForAsp2.Any(x => comparer.Equal(cr, x)))
            {
                throw new ArgumentOutOfRangeException(nameof(compressionRatio),
                    $"Compression ratio ({compressionRatio}) is not valid for a processor of type '{processorDescription.Type}'.");
            }
        }

        public static void ValidateRemoteControlType(
            ProcessorDescription processorDescription,
            RemoteControlType remoteControlType)
        {
            // Only Button3 processors restrict the remote type, and they require Button3; other
            // processors accept any type here.
            if (processorDescription.IsButton3 &&
                remoteControlType != RemoteControlType.Button3)
            {
                throw new ArgumentException(
                    $"Remote control type '{remoteControlType}' is not supported for the processor '{processorDescription.Type}'.");
            }
        }

        public static void ValidateProcessorForEasFittingMap(ProcessorDescription processorDescription)
        {
            // A fitting map for acoustic stimulation requires a processor flagged IsEas.
            if (!processorDescription.IsEas)
            {
                throw new ArgumentException(
                    $"Fitting map for acoustic stimulation cannot be created for a non-EAS processor of type '{processorDescription.Type}'.");
            }
        }
    }
}
