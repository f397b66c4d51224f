/*
 * Describes a processor by type and serial. The master pattern id and selectable program count
 * come from a static table, and the EAS, Opus4 and Button3 flags come from extension methods on
 * the type. Unlisted types throw NotSupportedException. ProcessorConstraints reads
 * NumberOfSelectablePrograms, IsOpus4 and IsButton3 to validate programs, compression ratios and
 * remote controls.
 */
using Dradedor.Legacy.Core.CommonTypes;
using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions
{
    public class ProcessorDescription
    {
        internal ProcessorDescription(ProcessorType type, string serialNumber)
        {
            // A type without a table entry cannot be constructed; a new processor type needs an
            // entry here.
            if (!propertiesByProcessor.TryGetValue(type, out var properties))
            {
                throw new NotSupportedException(
                    $"{nameof(ProcessorDescription)} does not support the type '{type}'!");
            }

            Type = type;
            MasterPatternId = properties.masterPatternId;
            NumberOfSelectablePrograms = properties.numberOfSelectablePrograms;
            // The serial is stored without checks, so null or empty is accepted.
            // HardwareDescription.Equals compares it as text.
            SerialNumber = serialNumber;
            // The flags are evaluated once here rather than on each read.
            IsEas = type.IsEas();
            IsOpus4 = type.IsOpus4();
            IsButton3 = type.IsButton3();
        }

        public ProcessorType Type { get; }

        public byte MasterPatternId { get; }

        public string SerialNumber { get; }

        public bool IsEas { get; }

        public bool IsOpus4 { get; }

        public bool IsButton3 { get; }

        /// <summary>
        /// Number of programs supported by the processor.
        /// </summary>
        public int NumberOfSelectablePrograms { get; }

        /// <summary>
        /// All twelve entries allow 4 programs, so ValidatePrograms accepts 1 to 4 programs keyed 1
        /// to 4 for each listed type.
        /// </summary>
        private static readonly IReadOnlyDictionary<ProcessorType, (byte masterPatternId, int numberOfSelectablePrograms
                )> propertiesByProcessor =
                new Dictionary<ProcessorType, (byte masterPatternId, int numberOfSelectablePrograms)>
                {
                    { ProcessorType.Naida4GylRite, (06, 4) },
                    { ProcessorType.Naida4GylLeft, (38, 4) },
                    { ProcessorType.Naida4PwrRite, (70, 4) },
                    { ProcessorType.Naida4PwrLeft, (102, 4) },
                    { ProcessorType.Naida4UpRite, (134, 4) },
                    { ProcessorType.Naida4UpLeft, (166, 4) },
                    { ProcessorType.Naida4CiLeft, (198, 4) },
                    { ProcessorType.Naida4CiRite, (230, 4) },
                    { ProcessorType.AsteriaOpus4GylRite, (7, 4) },
                    { ProcessorType.AsteriaOpus4GylLeft, (39, 4) },
                    { ProcessorType.AsteriaOpus4PwrRite, (71, 4) },
                    { ProcessorType.AsteriaOpus4PwrLeft, (103, 4) },
                };
    }
}
