/*
 * Describes an electrode array by its type and by the electrode channel count looked up in a
 * static table. Types missing from the table throw NotSupportedException in the internal
 * constructor, so every instance carries a count. ElectrodeArrayConstraints compares that count
 * with the number of fitting channels.
 */
using Dradedor.Legacy.Core.CommonTypes;
using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions
{
    public class ElectrodeArrayDescription
    {
        internal ElectrodeArrayDescription(ElectrodeArrayType type)
        {
            // A type without an entry cannot be constructed. Adding a new array type therefore
            // needs a table entry here first.
            if (!numberOfElectrodeChannelsByType.TryGetValue(type, out var numberOfElectrodeChannels))
            {
                throw new NotSupportedException($"{nameof(type)}: {type}");
            }

            Type = type;
            NumberOfElectrodeChannels = numberOfElectrodeChannels;
        }

        public ElectrodeArrayType Type { get; }

        /// <summary>
        /// A byte taken from the table, currently 8 or 12.
        /// </summary>
        public byte NumberOfElectrodeChannels { get; }

        /// <summary>
        /// Example: Mg8Norm yields 8 channels, so exactly 8 fitting channels pass
        /// ElectrodeArrayConstraints; Mg16 yields 12.
        /// </summary>
        private static readonly IReadOnlyDictionary<ElectrodeArrayType, byte> numberOfElectrodeChannelsByType =
            new Dictionary<ElectrodeArrayType, byte>
            {
                { ElectrodeArrayType.Mg8Stark8, 12 },
                { ElectrodeArrayType.Mg8Norm, 8 },
                { ElectrodeArrayType.Mg9Stark9, 12 },
                { ElectrodeArrayType.Mg9Norm, 8 },
                { ElectrodeArrayType.Pulsar324, 12 },
                { ElectrodeArrayType.Mg16, 12 },
                { ElectrodeArrayType.Mg15, 8 },
                { ElectrodeArrayType.Mg24Standard, 12 },
                { ElectrodeArrayType.Mg24Flexible, 12 },
                { ElectrodeArrayType.Btnt21, 12 },
                { ElectrodeArrayType.Btnt24, 12 },
                { ElectrodeArrayType.Mg12, 12 },
                { ElectrodeArrayType.Mg14, 12 },
                { ElectrodeArrayType.Mg13, 12 },
                { ElectrodeArrayType.Mg18, 12 },
                { ElectrodeArrayType.Mg21, 12 },
            };
    }
}
