/*
 * Maps an electrode array type to a fixed channel count and a default impedance through a static
 * lookup table. The internal constructor confirms that the type is in the table, then copies both
 * tuple values into read-only properties. HardwareDescription builds instances from its
 * constructor arguments.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.CommonTypes.Constraints;

using ElectrodeChannels = System.ValueTuple<byte, double>;

namespace Dradedor.Core.Fitting.HardwareDescriptions
{
    public class ElectrodeArrayDescription
    {
        /// <summary>
        /// Each entry pairs a channel count (Item1, a byte) with an impedance (Item2). Hifocus1J,
        /// Hifocus1Sj and HifocusIdeal have 8 channels, every other listed type has 12, and all of
        /// them share the same impedance constant.
        /// </summary>
        private static readonly IReadOnlyDictionary<ElectrodeArrayType, ElectrodeChannels> numberOfElectrodeChannels = new Dictionary<ElectrodeArrayType, ElectrodeChannels>
        {
            { ElectrodeArrayType.Flex26, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Hifocus1J, (8, defaultCochlearImpedance) },
            { ElectrodeArrayType.Hifocus1H, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Hifocus1Sj, (8, defaultCochlearImpedance) },
            { ElectrodeArrayType.Hifocus1Adv, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Hifocus1, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.HifocusIdeal, (8, defaultCochlearImpedance) },
            { ElectrodeArrayType.Hifocus1Jr, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Flex28, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Flex24, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Flex22, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Flex20, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Contour, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Hifocus1J2, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Standard, (12, defaultCochlearImpedance) },
            { ElectrodeArrayType.Straight, (12, defaultCochlearImpedance) },
        };

        /// <summary>
        /// Because this is a const rather than a static readonly field, the dictionary initialiser
        /// above can use its value even though it is declared later. A static readonly field here
        /// would still read 0.0 while the table is being built.
        /// </summary>
        private const double defaultCochlearImpedance = 8000.0;

        internal ElectrodeArrayDescription(ElectrodeArrayType type)
        {
            // Runs before the indexer below, which relies on the key being present in the table.
            GeneralConstraints.ValidateKey(type, numberOfElectrodeChannels);

            Type = type;
            var value = numberOfElectrodeChannels[type];
            NumberOfElectrodeChannels = value.Item1;
            // Item2 becomes DefaultComplianceImpedance, so every listed array type currently
            // reports 8000.0.
            DefaultComplianceImpedance = value.Item2;
        }

        public ElectrodeArrayType Type { get; }
        public double DefaultComplianceImpedance { get; }
        public byte NumberOfElectrodeChannels { get; }
    }
}
