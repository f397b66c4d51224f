/*
 * Describes a sound processor by type and serial number. The constructor checks that the type is
 * listed in a static table and takes the number of selectable programs from it. Family flags are
 * derived from the type through extension methods on each read.
 */
using System.Collections.Generic;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.CommonTypes.Constraints;

namespace Dradedor.Core.Fitting.HardwareDescriptions
{
    public class ProcessorDescription
    {
        /// <summary>
        /// Every listed processor type maps to 4 programs. A type that is not listed is handled by
        /// ValidateKey in the constructor.
        /// </summary>
        private static readonly IReadOnlyDictionary<ProcessorType, int> numberOfSelectablePrograms =
            new Dictionary<ProcessorType, int>
            {
                { ProcessorType.Kanso, 4 },
                { ProcessorType.Nucleus7, 4 },
                { ProcessorType.NatTwo, 4 },
                { ProcessorType.NatSbr, 4 },
                { ProcessorType.Nrit3, 4 },
                { ProcessorType.Rp5, 4 },
                { ProcessorType.Rp31, 4 },
                { ProcessorType.Rp32, 4 },
                { ProcessorType.Rp33, 4 },
                { ProcessorType.AmpTest, 4 },
                { ProcessorType.Opus4, 4 },
                { ProcessorType.Btn3, 4 },
            };

        internal ProcessorDescription(ProcessorType type, string serialNumber)
        {
            GeneralConstraints.ValidateKey(type, numberOfSelectablePrograms);

            Type = type;
            // Stored without any check, unlike the implant serial number, which is validated
            // against its type.
            SerialNumber = serialNumber;
            NumberOfSelectablePrograms = numberOfSelectablePrograms[type];
        }

        public ProcessorType Type { get; }
        public string SerialNumber { get; }
        public int NumberOfSelectablePrograms { get; }
        public bool IsEas => ProcessorTypeExtensions.IsEas(Type);
        public bool IsOpus4 => Type.IsOpus4();
        public bool IsButton3 => Type.IsButton3();
        /// <summary>
        /// True when either of the two family checks above holds for the type.
        /// </summary>
        public bool IsAsp2Device => Type.IsOpus4() || Type.IsButton3();
    }
}
