/*
 * Describes an implant. The constructor looks up protocol, oscillator rate, current step offset
 * and nominal current steps by type, and derives a numeric physical serial from the product serial
 * string. For Pulsar, Sonata2, Naida and Naida2, the serial must parse and fall inside a
 * registered range. For other types, an empty or unmappable serial gives 0. The mapping removes
 * every 'A', parses an int, takes the first range whose offset-shifted bounds contain it,
 * subtracts the offset and ORs any fixed bits into the upper 16 bits. Id, DataRate and
 * MinimumAmplitude are recomputed on each read.
 */
using Dradedor.Legacy.Core.CommonTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions
{
    public class ImplantDescription
    {
        internal ImplantDescription(ImplantType type, string productSerialNumber)
        {
            // Only the eight types in propertiesByImplant can be constructed; any other type
            // throws before the serial is examined.
            if (!propertiesByImplant.TryGetValue(
                    type, out var properties))
            {
                throw new NotSupportedException(
                    $"{nameof(ImplantDescription)} does not support the type '{type}'!");
            }

            // Type must be set before TryCalculatePhysicalSerialNumber runs, because
            // GetSerialNumberRanges switches on it. Set later, the lookup would switch on the
            // property's default value.
            Type = type;
            if (pulsarFamilyTypes.Contains(type))
            {
                // An empty string is reported with ArgumentNullException just like null.
                if (string.IsNullOrEmpty(productSerialNumber))
                {
                    throw new ArgumentNullException(
                        nameof(productSerialNumber),
                        $"{nameof(ImplantDescription)} requires the serial number for the type '{type}'!");
                }

                // Fails both when the text without 'A' characters is not an int and when no range
                // for this type contains the number.
                if (!TryCalculatePhysicalSerialNumber(productSerialNumber, out var physicalSerialNumber))
                {
                    throw new ArgumentException(
                        $"{nameof(ImplantDescription)} failed to parse 'productSerialNumber' into a 32-bit integer!");
                }

                PhysicalSerialNumber = physicalSerialNumber;
            }
            else
            {
                // For the other four types, a missing, unparseable or out-of-range serial is not
                // an error. The physical serial becomes 0 and the text is still kept below.
                if (!string.IsNullOrEmpty(productSerialNumber) &&
                    TryCalculatePhysicalSerialNumber(productSerialNumber, out var physicalSerialNumber))
                {
                    PhysicalSerialNumber = physicalSerialNumber;
                }
                else
                {
                    PhysicalSerialNumber = 0;
                }
            }

            // Kept exactly as given, 'A' characters included, even when PhysicalSerialNumber is 0.
            ProductSerialNumber = productSerialNumber;
            DataProtocolType = properties.dataProtocolType;
            OscillatorRate = properties.oscillatorRate;
            CurrentStepsOffset = properties.currentStepsOffset;
            // ToArray copies the table's array, so the shared static step arrays cannot be changed
            // through an instance.
            NominalCurrentSteps = properties.nominalCurrentSteps.ToArray();
        }

        public ImplantType Type { get; }

        public int PhysicalSerialNumber { get; }

        public string ProductSerialNumber { get; }

        /// <summary>
        /// Keeps the low 16 bits. Example: Naida serial "500100" falls in (100..65535)+500000,
        /// becomes 100, then 100 | (0x6400 &lt;&lt; 16) = 0x64000064. Id is 100.
        /// </summary>
        public ushort Id => (ushort)(PhysicalSerialNumber & 65535);

        public DataProtocolType DataProtocolType { get; }

        public double OscillatorRate { get; }

        /// <summary>
        /// Example: 2.4e6 gives 600000 and 1.6e6 gives 400000.
        /// </summary>
        public double DataRate => OscillatorRate * 0.25;

        public IReadOnlyList<double> NominalCurrentSteps { get; }

        public int CurrentStepsOffset { get; }

        /// <summary>
        /// Pulsar-family types have offset 0, so their minimum is 0. The others have offset 1 and
        /// get their first step, for example 2.37e-06 for Duet.
        /// </summary>
        public double MinimumAmplitude => CurrentStepsOffset * NominalCurrentSteps[0];

        /// <summary>
        /// Provides the function for converting from the given <see cref="ImplantType"/> layer product serial key to physical implant serial number.
        /// </summary>
        /// <returns>
        /// Registered ranges for specific implant types.
        /// Item1 is the lower end of the serial number range provided by the physical implant.
        /// Item2 is the upper end of the serial number range provided by the physical implant.
        /// Item3 is the offset which is used to correct the lower and upper bound ranges of serial numbers in the key format, so that lower and upper bounds are as per the product specification.
        /// Item4 is the fixed bit encoding for a layer key.
        /// </returns>
        private (int lowerLimit, int upperLimit, int offset, int fixedBits)[] GetSerialNumberRanges()
        {
            // Ranges are tried in array order and the first match wins, so the order of entries
            // matters if any ranges overlap.
            switch (Type)
            {
                // Offset and fixed bits of 0 mean the parsed number is used unchanged. Example:
                // Sonata "12345" lies in 10000..99999 and gives 12345.
                case ImplantType.Duet2:
                case ImplantType.SonataTi100:
                    return new[]
                    {
                        (1, 9999, 0, 0),
                    };
                case ImplantType.Duet:
                case ImplantType.Sonata:
                    return new[]
                    {
                        (10000, 99999, 0, 0),
                    };
                // Example: "A200500" parses as 200500, fits (100..14999)+200000, becomes 500, and
                // is ORed with 0x7800 << 16.
                case ImplantType.Pulsar:
                    return new[]
                    {
                        (    1, 29999, 100000,         0),
                        (  100, 14999, 200000, 0x0007800),
                        (  100, 14999, 300000, 0x000D000),
                        (  100, 14999, 400000, 0x000A800),
                    };
                // Uses Pulsar's first four offsets but starts where Pulsar's limits end (30001
                // after 29999, 15000 after 14999), so no number maps for both types.
                case ImplantType.Sonata2:
                    return new[]
                    {
                        ( 30001, 65535, 100000,         0),
                        ( 15000, 65535, 200000, 0x0007800),
                        ( 15000, 65535, 300000, 0x000D000),
                        ( 15000, 65535, 400000, 0x000A800),
                        (   100, 65535, 1000000, 0x0003200),
                    };
                case ImplantType.Naida:
                    return new[]
                    {
                        (100, 65535, 500000, 0x0006400),
                        (100, 65535, 600000, 0x000B400),
                        (100, 65535, 1100000, 0x0004A00),
                    };
                // Fixed bits of 0x8000 or more, such as 0xCC00 here or 0xD000, 0xB400 and 0x9A00
                // above, set the int sign bit when shifted by 16. PhysicalSerialNumber is then
                // negative, while Id is unaffected.
                case ImplantType.Naida2:
                    return new []
                    {
                        (100, 65535, 700000, 0x000CC00),
                        (100, 65535, 800000, 0x0001C00),
                        (100, 65535, 1200000, 0x0009A00),
                    };
                default:
                    // An empty array makes every lookup fail.
                    return new (int lowerLimit, int upperLimit, int offset, int fixedBits)[0];
            }
        }

        private bool TryCalculatePhysicalSerialNumber(
            string productSerialNumber,
            out int physicalSerialNumber)
        {
            // The out value is 0 on every failure path.
            physicalSerialNumber = 0;
            // Only uppercase 'A' is removed, wherever it appears; any other letter makes parsing
            // fail.
            if (!int.TryParse(productSerialNumber.Replace("A", string.Empty), out var productSerialNumberInt))
            {
                return false;
            }

            foreach (var serialNumberRange in GetSerialNumberRanges())
            {
                // Bounds move up by the offset while the number moves down by it. Example: offset
                // 200000 with limits 100..14999 accepts 200100 to 214999.
                var correctedLowerBound = serialNumberRange.lowerLimit + serialNumberRange.offset;
                var correctedUpperBound = serialNumberRange.upperLimit + serialNumberRange.offset;
                var correctedProductSerialNumberInt = productSerialNumberInt - serialNumberRange.offset;

                if (!(productSerialNumberInt >= correctedLowerBound) ||
                    !(productSerialNumberInt <= correctedUpperBound))
                {
                    continue;
                }

                // Fixed bits of zero leave the offset-corrected number as is. Otherwise they
                // occupy the high 16 bits and the corrected number the low 16.
                physicalSerialNumber =
                    serialNumberRange.fixedBits == 0
                        ? correctedProductSerialNumberInt
                        : correctedProductSerialNumberInt | (serialNumberRange.fixedBits << 16);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Types whose product serial is mandatory and must map to a registered range.
        /// </summary>
        private static readonly ISet<ImplantType> pulsarFamilyTypes = new HashSet<ImplantType>
        {
            ImplantType.Naida, ImplantType.Pulsar, ImplantType.Sonata2, ImplantType.Naida2,
        };

        /// <summary>
        /// Shared by all four Pulsar-family entries; instances receive copies.
        /// </summary>
        private static readonly double[] pulsarFamilyNominalCurrentSteps =
        {
            1.18e-06,
            2.36e-06,
            4.72e-06,
            9.45e-06,
        };

        /// <summary>
        /// Per-type protocol, oscillator rate, current steps offset and four nominal current steps.
        /// The offset is 1 for the Duet and Sonata entries and 0 for the Pulsar family.
        /// </summary>
        private static readonly
            IReadOnlyDictionary<ImplantType, (DataProtocolType dataProtocolType, double oscillatorRate,
                int currentStepsOffset, double[] nominalCurrentSteps)> propertiesByImplant =
                new Dictionary<ImplantType, (DataProtocolType dataProtocolType, double oscillatorRate,
                    int currentStepsOffset, double[] nominalCurrentSteps)>
                {
                    {
                        ImplantType.Duet, (DataProtocolType.Proto1, 1.6e6, 1,
                            new[]
                            {
                                2.37e-06,
                                4.24e-06,
                                7.71e-06,
                                1.357e-05,
                            })
                    },
                    {
                        ImplantType.Duet2, (DataProtocolType.Proto2, 2.4e6, 1,
                            new[]
                            {
                                2.37e-06,
                                4.24e-06,
                                7.71e-06,
                                1.357e-05,
                            })
                    },
                    {
                        ImplantType.SonataTi100, (DataProtocolType.Proto1, 1.6e6, 1,
                            new[]
                            {
                                3.31e-06,
                                5.53e-06,
                                9.06e-06,
                                1.559e-05,
                            })
                    },
                    {
                        ImplantType.Sonata, (DataProtocolType.Proto2, 2.4e6, 1,
                            new[]
                            {
                                2.37e-06,
                                4.24e-06,
                                7.71e-06,
                                1.357e-05,
                            })
                    },
                    {
                        ImplantType.Pulsar, (DataProtocolType.Proto3, 2.4e6, 0,
                            pulsarFamilyNominalCurrentSteps)
                    },
                    {
                        ImplantType.Sonata2, (DataProtocolType.Proto3, 2.4e6, 0,
                            pulsarFamilyNominalCurrentSteps)
                    },
                    {
                        ImplantType.Naida, (DataProtocolType.Proto3, 2.4e6, 0,
                            pulsarFamilyNominalCurrentSteps)
                    },
                    {
                        ImplantType.Naida2, (DataProtocolType.Proto3, 2.4e6, 0,
                            pulsarFamilyNominalCurrentSteps)
                    },
                };
    }
}
