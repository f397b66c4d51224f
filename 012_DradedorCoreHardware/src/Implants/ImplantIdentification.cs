/*
 * Turns an implant type and a printed product serial number into a numeric physical serial, and
 * answers per-type questions that measurement code asks of an implant. The constructor validates
 * the pair, then CalculatePhysicalSerialNumber strips every 'A', parses the rest and walks the
 * type's table from GetSerialNumberRanges until one window holds the number. The matching row's
 * offset is subtracted and its core id is packed into bits 16 and up, so Id can recover the low 16
 * bits. GetImplantType goes the other way, from ids read off a device to a type.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.CommonTypes.Constraints;
using Dradedor.Core.Hardware.Contracts.Implants;
using Dradedor.Core.Pift;
using Dradedor.Core.Pift.Contracts.Callbacks;
using System;

namespace Dradedor.Core.Hardware.Implants
{
    internal class ImplantIdentification : IImplantDevice, IImplant, IReadImplantInfoCallback
    {
        public ImplantIdentification(ImplantType type, string productSerialNumber)
        {
            // Validation runs before any property is assigned; the calculation below can still
            // throw ArgumentException on its own.
            ImplantConstraints.ValidateSerialNumber(type, productSerialNumber);

            PhysicalSerialNumber = this.CalculatePhysicalSerialNumber(type, productSerialNumber);
            this.Type = type;
            this.ProductSerialNumber = productSerialNumber;
        }

        public ImplantType Type { get; }

        /// <summary>
        /// Cora4 is the only type that reaches the 2000 mV range. The lightweight measurement
        /// service compares readings against this to decide whether a saturated one can be repeated
        /// at a wider range.
        /// </summary>
        public TelemetrySignalRange MaximumTelemetrySignalRange => this.Type == ImplantType.Cora4
            ? TelemetrySignalRange.Square2000Mv
            : TelemetrySignalRange.Square0400Mv;

        public int? PhysicalSerialNumber { get; }

        public string ProductSerialNumber { get; }

        /// <summary>
        /// Keeps the low 16 bits and drops the packed core id, so 2013266420 (500 with core id
        /// 30720) gives 500; null when the physical serial is null.
        /// </summary>
        public ushort? Id => (ushort?) (this.PhysicalSerialNumber & 0xFFFF);

        private int? CalculatePhysicalSerialNumber(ImplantType type, string productSerialNumber)
        {
            // A null or empty serial yields a null physical serial, and so a null Id, rather than
            // an error.
            if (string.IsNullOrEmpty(productSerialNumber))
            {
                return null;
            }

            // Every uppercase 'A' is removed first, so 'A200500' parses as 200500.
            if (!int.TryParse(productSerialNumber.Replace("A", string.Empty), out var productSerialNumberAsInt))
            {
                throw new ArgumentException("Failed to parse 'productSerialNumber' into a 32-bit integer.");
            }

            foreach (var (firstValidSerialNumber, lastValidSerialNumber, offsetToAdd, coreId) in GetSerialNumberRanges(type))
            {
                // The window is the raw range shifted up by the offset: (100, 14999, 200000)
                // accepts 200100 through 214999, and subtracting the offset restores the raw
                // number.
                var firstValidSerialNumberWithOffset = firstValidSerialNumber + offsetToAdd;
                var lastValidSerialNumberWithOffset = lastValidSerialNumber + offsetToAdd;
                var physicalSerialNumberWithOffset = productSerialNumberAsInt - offsetToAdd;

                if (productSerialNumberAsInt < firstValidSerialNumberWithOffset ||
                    productSerialNumberAsInt > lastValidSerialNumberWithOffset)
                {
                    continue;
                }

                // For Cora2PsinoMk2L60 and 200500, the first row (100001 to 129999) is skipped,
                // the second matches, 200500 - 200000 = 500, and 500 | (30720 << 16) = 2013266420.
                // Rows with core id 0 return the bare number.
                return coreId == 0
                    ? physicalSerialNumberWithOffset
                    : physicalSerialNumberWithOffset | (coreId << 16);
            }

            throw new ArgumentException($"Invalid product serial number '{productSerialNumber}' for the type '{type}'.");
        }

        /// <summary>
        /// Rows are first raw serial, last raw serial, offset and core id, tried in order. The core
        /// ids equal the range ids GetImplantType accepts, written there in hex (30720 is 0x7800).
        /// </summary>
        private static (int FirstValidSerialNumber, int LastValidSerialNumber, int OffsetToAdd, int coreId)[] GetSerialNumberRanges(ImplantType type)
        {
            switch (type)
            {
                case ImplantType.Cora2:
                case ImplantType.Cora3:
                    return new[]
                    {
                        (1, 9999, 0, 0),
                    };

                case ImplantType.Cora5:
                case ImplantType.Cora6:
                    return new[]
                    {
                        (10000, 99999, 0, 0),
                    };
                case ImplantType.Cora2PsinoMk2L60:
                    return new[]
                    {
                        (1, 29999, 100000, 0),
                        (100, 14999, 200000, 30720),
                        (100, 14999, 300000, 53248),
                        (100, 14999, 400000, 43008),
                    };
                case ImplantType.Cora2PsinoMk2L90:

                    return new[]
                    {
                        (30001, 65535, 100000, 0),
                        (15000, 65535, 200000, 30720),
                        (15000, 65535, 300000, 53248),
                        (15000, 65535, 400000, 43008),
                        (100, 65535, 1000000, 12800),
                    };

                case ImplantType.Gate4Mk2L60:
                    return new[]
                    {
                        (100, 65535, 500000, 25600),
                        (100, 65535, 600000, 46080),
                        (100, 65535, 1100000, 18944),
                    };

                case ImplantType.Gate4Mk2L90:
                    return new[]
                    {
                        (100, 65535, 700000, 52224),
                        (100, 65535, 800000, 7168),
                        (100, 65535, 1200000, 39424),
                    };

                // Types without a case, Cora4 among them, get an empty table, so a non-empty
                // serial that reaches the loop ends in the ArgumentException.
                default:
                    return Array.Empty<(int, int, int, int)>();
            }
        }

        internal static ImplantType GetImplantType(int implantFuseId, int implantRangeId)
        {
            switch (implantRangeId)
            {
                // Checks run in order and the first match returns, so fuse id 500 with range id 0
                // yields Cora2PsinoMk2L60.
                case 0x0000:
                    if (implantFuseId >= 1 && implantFuseId <= 29999)
                    {
                        return ImplantType.Cora2PsinoMk2L60;
                    }
                    if (implantFuseId >= 30001 && implantFuseId <= 0xFFFF)
                    {
                        return ImplantType.Cora2PsinoMk2L90;
                    }
                    if (implantFuseId >= 1 && implantFuseId <= 9999)
                    {
                        return ImplantType.Cora3;
                    }
                    if (implantFuseId >= 10000 && implantFuseId <= 99999)
                    {
                        return ImplantType.Cora5;
                    }
                    throw new InvalidOperationException($"The provided implant fuse id {implantFuseId} is not known the given range id {implantRangeId}.");
                case 0x7800:
                case 0xA800:
                case 0xD000:
                    if (implantFuseId >= 100 && implantFuseId <= 14999)
                    {
                        return ImplantType.Cora2PsinoMk2L60;
                    }
                    if (implantFuseId >= 15000 && implantFuseId <= 0xFFFF)
                    {
                        return ImplantType.Cora2PsinoMk2L90;
                    }
                    throw new InvalidOperationException($"The provided implant fuse id {implantFuseId} is not known the given range id {implantRangeId}.");
                // These range ids choose a type without looking at the fuse id.
                case 0x3200:
                    return ImplantType.Cora2PsinoMk2L90;
                case 0x4A00:
                case 0x6400:
                case 0xB400:
                    return ImplantType.Gate4Mk2L60;
                case 0x1C00:
                case 0x9A00:
                case 0xCC00:
                    return ImplantType.Gate4Mk2L90;
                default:
                    throw new InvalidOperationException($"The provided range id {implantRangeId} is not known.");
            }
        }

        /// <summary>
        /// Positions 0 to 8 map to the same channel, then 9 to 11 step by two to 10, 12 and 14; a
        /// new array is built on each call.
        /// </summary>
        public int[] GetExternalChannelAssignment()
        {
            var assignment = new int[12];
            assignment[0] = 0;
            assignment[1] = 1;
            assignment[2] = 2;
            assignment[3] = 3;
            assignment[4] = 4;
            assignment[5] = 5;
            assignment[6] = 6;
            assignment[7] = 7;
            assignment[8] = 8;
            assignment[9] = 10;
            assignment[10] = 12;
            assignment[11] = 14;

            return assignment;
        }

        public double GetGroundPathLevel()
        {
            return 3000;
        }

        /// <summary>
        /// Cora4 uses 0.818 and every other type 0.55; the lightweight service hands this to
        /// CheckForSaturation when choosing readings to repeat.
        /// </summary>
        public double GetOffDiagonalSaturationLevel()
        {
            double retVal = 0.55;
            if (this.Type == ImplantType.Cora4)
            {
                retVal = 0.818;
            }

            return retVal;
        }

        public double GetShortCircuitLevel()
        {
            return 0.2;
        }

        public double GetMaximumSupplyVoltage()
        {
            double retVal = 6.8;
            if (this.Type == ImplantType.Cora4)
            {
                retVal = 5;
            }

            return retVal;
        }

        public string ConvertSerialNumberFromProductToPhysical(string serialNumber)
        {
            return this.PhysicalSerialNumber.ToString();
        }

        public PiftImplantTypeInfo GetImplantTypeInfo()
        {
            return new PiftImplantTypeInfo(this.ProductSerialNumber, null);
        }
    }
}
