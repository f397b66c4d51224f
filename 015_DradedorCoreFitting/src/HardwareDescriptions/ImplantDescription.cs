/*
 * Holds the protocol, oscillator and current-range properties of an implant, looked up by implant
 * type in a static table. The constructor validates the serial number and the key, then copies the
 * tuple's seven items into read-only properties. DataRate and MinimumAmplitude are derived from
 * the stored values on every read. The step and range tables are shared by several implant types,
 * so each instance takes its own copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.CommonTypes.Constraints;

using ImplantProperties =
    System.ValueTuple<Dradedor.Core.CommonTypes.DataProtocolType, double, double, int, double[], double[],
        double>;

namespace Dradedor.Core.Fitting.HardwareDescriptions
{
    public class ImplantDescription
    {
        /// <summary>
        /// Four current ranges in amperes, each double the previous one, from 150 uA up to 1200 uA.
        /// The steps below are these limits divided by 127.
        /// </summary>
        private static readonly double[] dp40PlusPlusNominalCurrentLimits =
        {
            150.0e-6, // 150 uA
            300.0e-6, // 300 uA
            600.0e-6, // 600 uA
            1200.0e-6 // 1200 uA
        };

        // Standard DP40++ steps
        private static readonly double[] dp40PlusPlusNominalCurrentSteps =
        {
            dp40PlusPlusNominalCurrentLimits[0] / 127.0, // 1.18 uA
            dp40PlusPlusNominalCurrentLimits[1] / 127.0, // 2.36 uA
            dp40PlusPlusNominalCurrentLimits[2] / 127.0, // 4.72 uA
            dp40PlusPlusNominalCurrentLimits[3] / 127.0 // 9.45 uA
        };

        /// <summary>
        /// Step sizes in amperes for the four ranges, in ascending order. The limits below are each
        /// step times 128; for example, 3.31015625e-06 × 128 gives about 423.7e-6 A.
        /// </summary>
        private static readonly double[] c40NominalCurrentSteps =
        {
            3.31015625e-06,
            5.5296875e-06,
            9.06015625e-06,
            1.558984375e-05,
        };

        /// <summary>
        /// Must stay below c40NominalCurrentSteps, because static field initialisers run in textual
        /// order. Placed above it, Select would run on a null array.
        /// </summary>
        private static readonly double[] c40NominalCurrentLimits =
            c40NominalCurrentSteps.Select(b => b * 128.0).ToArray();

        /// <summary>
        /// Step sizes for the C40Plus table. Its limits are also step × 128, so 2.3703125e-06 × 128
        /// gives about 303.4e-6 A.
        /// </summary>
        private static readonly double[] c40PlusNominalCurrentSteps =
        {
            2.3703125e-06,
            4.23984375e-06,
            7.71015625e-06,
            1.35703125e-05,
        };

        /// <summary>
        /// Depends on c40PlusNominalCurrentSteps having been initialised first, by the same
        /// textual-order rule.
        /// </summary>
        private static readonly double[] c40PlusNominalCurrentLimits =
            c40PlusNominalCurrentSteps.Select(b => b * 128.0).ToArray();

        /// <summary>
        /// Tuple items, in the order the constructor reads them: protocol, oscillator rate,
        /// oscillator tolerance, current-steps offset, step array, range array and maximum supply
        /// voltage. This field must follow all the arrays it references. The C40 entries use offset
        /// 1 and the CI entries use offset 0.
        /// </summary>
        private static readonly IReadOnlyDictionary<ImplantType, ImplantProperties> propertiesByImplant =
            new Dictionary<ImplantType, ImplantProperties>
            {
                {
                    ImplantType.C40Plus_RID14_F10, (
                        DataProtocolType.cc40,
                        1.6e6,
                        0.02,
                        1,
                        c40PlusNominalCurrentSteps,
                        c40PlusNominalCurrentLimits,
                        6.8)
                },
                {
                    ImplantType.C40Plus_RID17, (
                        DataProtocolType.cc40Plus,
                        2.4e6,
                        0.02,
                        1,
                        c40PlusNominalCurrentSteps,
                        c40PlusNominalCurrentLimits,
                        7.9)
                },
                {
                    ImplantType.C40_RI12_F10, (
                        DataProtocolType.cc40,
                        1.6e6,
                        0.02,
                        1,
                        c40NominalCurrentSteps,
                        c40NominalCurrentLimits,
                        7.9)
                },
                {
                    ImplantType.C40_RI12, (
                        DataProtocolType.cc40Plus,
                        2.4e6,
                        0.02,
                        1,
                        c40NominalCurrentSteps,
                        c40NominalCurrentLimits,
                        6.8)
                },
                {
                    ImplantType.CI512, (
                        DataProtocolType.dp40PlusPlus_PairedPulse,
                        2.4e6,
                        0.02,
                        0,
                        dp40PlusPlusNominalCurrentSteps,
                        dp40PlusPlusNominalCurrentLimits,
                        6.3)
                },
                {
                    ImplantType.CI532, (
                        DataProtocolType.dp40PlusPlus_PairedPulse,
                        2.4e6,
                        0.02,
                        0,
                        dp40PlusPlusNominalCurrentSteps,
                        dp40PlusPlusNominalCurrentLimits,
                        6.3)
                },
                {
                    ImplantType.CI24RE_ST, (
                        DataProtocolType.dp40PlusPlus_PairedPulse,
                        2.4e6,
                        0.02,
                        0,
                        dp40PlusPlusNominalCurrentSteps,
                        dp40PlusPlusNominalCurrentLimits,
                        6.3)
                },
                {
                    ImplantType.CI24RE_CA, (
                        DataProtocolType.dp40PlusPlus_PairedPulse,
                        2.4e6,
                        0.02,
                        0,
                        dp40PlusPlusNominalCurrentSteps,
                        dp40PlusPlusNominalCurrentLimits,
                        6.3)
                },
            };

        internal ImplantDescription(ImplantType type, string productSerialNumber)
        {
            // The serial number check runs before the key check, so it also receives types that
            // are absent from the table.
            ImplantConstraints.ValidateSerialNumber(type, productSerialNumber);
            GeneralConstraints.ValidateKey(type, propertiesByImplant);

            // The indexer is reached only after ValidateKey, and it relies on that key being
            // present.
            var properties = propertiesByImplant[type];

            Type = type;
            ProductSerialNumber = productSerialNumber;
            DataProtocolType = properties.Item1;
            OscillatorRate = properties.Item2;
            OscillatorTolerance = properties.Item3;
            CurrentStepsOffset = properties.Item4;
            // ToArray gives each instance its own copy of the shared static arrays. Any change
            // made through a cast therefore stays within this instance.
            NominalCurrentSteps = properties.Item5.ToArray();
            NominalCurrentRanges = properties.Item6.ToArray();
            MaximumSupplyVoltage = properties.Item7;
        }

        public ImplantType Type { get; }
        public string ProductSerialNumber { get; }
        public DataProtocolType DataProtocolType { get; }
        public double OscillatorRate { get; }
        public double OscillatorTolerance { get; }
        /// <summary>
        /// Computed as a quarter of the oscillator rate. For example, 2.4e6 gives 6.0e5 and 1.6e6
        /// gives 4.0e5.
        /// </summary>
        public double DataRate => OscillatorRate * 0.25;
        public IReadOnlyList<double> NominalCurrentSteps { get; }
        public IReadOnlyList<double> NominalCurrentRanges { get; }
        public int CurrentStepsOffset { get; }
        /// <summary>
        /// The offset times the smallest step. CI types have offset 0, so they give 0. C40_RI12
        /// gives 1 × 3.31015625e-06 A. Index 0 exists for every table entry, since each array has
        /// four values.
        /// </summary>
        public double MinimumAmplitude => CurrentStepsOffset * NominalCurrentSteps[0];
        public double MaximumSupplyVoltage { get; }
    }
}
