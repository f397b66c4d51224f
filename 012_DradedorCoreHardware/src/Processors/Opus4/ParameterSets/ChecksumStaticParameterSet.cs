/*
 * Computes a checksum over three fixed byte ranges of the parent bank and stores it in this bank's
 * 2-byte Checksum field each time PreImageGet runs. The parent's bits are packed into bytes with
 * each byte's bit order reversed. The three ranges are then copied out and joined into one buffer
 * before hashing.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common;
using System;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    internal class ChecksumStaticParameterSet : Bank
    {
        #region Data

        /// <summary>
        /// Each pair is an inclusive start and stop byte index, so the lengths are 50, 397 and 100
        /// bytes, 547 in all.
        /// </summary>
        private static readonly int[][] AreasCrcStatic = new[]
        {
            // start index, stop index;
            new[] {1034, 1083}, // Block 24 - 28
            new[] {1150, 1546}, // Block 34 - 50
            new[] {2235, 2334}, // Block 55 - 58
        };

        #endregion
        #region Fields

        public readonly ByteArrayField Checksum;

        #endregion
        #region Constructors
        public ChecksumStaticParameterSet(Bank parent) : base(parent)
        {
            Checksum = new ByteArrayField(this, 2, null, true);
        }

        #endregion
        #region Methods

        /// <summary>
        /// The base hook runs first. The parent's bits are then read at this point, so the checksum
        /// reflects their current state.
        /// </summary>
        protected override void PreImageGet()
        {
            base.PreImageGet();
            var crc16XModem = new Crc16Ccitt(4129, 65535, true, true);

            var firstPartByteCount = AreasCrcStatic[0][1] + 1 - AreasCrcStatic[0][0];
            var secondPartByteCount = AreasCrcStatic[1][1] + 1 - AreasCrcStatic[1][0];
            var thirdPartByteCount = AreasCrcStatic[2][1] + 1 - AreasCrcStatic[2][0];
            var completeChecksumPart = new byte[firstPartByteCount + secondPartByteCount + thirdPartByteCount];
            var parentInBytes = ReverseBitsInBytes(BitArrayToByteArray(Parent.GetBits()));

            Array.Copy(parentInBytes,
                    AreasCrcStatic[0][0],
                    completeChecksumPart,
                    0,
                    firstPartByteCount);
            Array.Copy(parentInBytes,
                    AreasCrcStatic[1][0],
                    completeChecksumPart,
                    firstPartByteCount,
                    secondPartByteCount);
            Array.Copy(parentInBytes,
                    AreasCrcStatic[2][0],
                    completeChecksumPart,
                    firstPartByteCount + secondPartByteCount,
                    thirdPartByteCount);

            // Clear trailing part in static block 55-58
            completeChecksumPart[completeChecksumPart.Length - 2] = (byte)
                (completeChecksumPart[completeChecksumPart.Length - 2] & 0b11110011);

            // The mask 0b11110011 clears bits 2 and 3 of buffer byte 545, which is parent byte
            // 2333, so 0xFF becomes 0xF3 before hashing. The resulting hash is then written into
            // Checksum.
            crc16XModem.ComputeHash(completeChecksumPart);
            Checksum.Set(crc16XModem.Hash);
        }

        #endregion
    }
}
