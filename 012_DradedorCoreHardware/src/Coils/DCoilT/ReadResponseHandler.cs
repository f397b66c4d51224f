/*
 * Validates raw coil reads. It finds the first 8-bit marker 1,0,1,0,1,0,1,1 and requires the same
 * marker 56 bits later. Those 64 bits are copied out as the frame, which is accepted only if a
 * CRC8 over the six bytes between the markers comes out zero. Every failure, including a missing
 * marker, yields an empty frame and false instead of an exception.
 */
namespace Dradedor.Core.Hardware.Coils.DCoilT
{
    using System;
    using System.Collections;
    using Dradedor.Core.Utility.Common;
    using Dradedor.Core.Utility.Common.Contracts.Hash;

    internal static class ReadResponseHandler
    {
        internal static bool TryExtractData(BitArray rawData, out BitArray data)
        {
            data = ReadResponseHandler.TrimData(rawData);

            // An empty array means trimming failed, so the checksum is not evaluated.
            return (data.Length > 0) && ReadResponseHandler.IsChecksumValid(data);
        }

        private static BitArray TrimData(BitArray rawData)
        {
            try
            {
                var firstStartOfSequenceIndex = ReadResponseHandler.SearchFirstStartPattern(rawData);
                // Only the first marker found is tried. If fewer than 64 bits follow it, or the
                // closing marker at offsets 56 to 63 is absent, no later marker is searched.
                if ((rawData.Length < firstStartOfSequenceIndex + 64) ||
                    !(rawData[firstStartOfSequenceIndex + 56] &&
                      !rawData[firstStartOfSequenceIndex + 57] &&
                      rawData[firstStartOfSequenceIndex + 58] &&
                      !rawData[firstStartOfSequenceIndex + 59] &&
                      rawData[firstStartOfSequenceIndex + 60] &&
                      !rawData[firstStartOfSequenceIndex + 61] &&
                      rawData[firstStartOfSequenceIndex + 62] &&
                      rawData[firstStartOfSequenceIndex + 63]))
                {
                    return new BitArray(0);
                }

                var result = new BitArray(64);
                for (var i = 0; i < 64; i++)
                {
                    result[i] = rawData[firstStartOfSequenceIndex + i];
                }

                return result;
            }
            catch (Exception)
            {
                // Catches the exception SearchFirstStartPattern throws when no marker exists.
                return new BitArray(0);
            }
        }

        private static bool IsChecksumValid(BitArray data)
        {
            var bytes = data.ToBytes(true);
            IHashAlgorithm crcCalculator = HashFactory.CRC8(0x07, 0x00, true);
            // Bytes 1 to 6 leave out both marker bytes, and a zero result accepts the frame.
            var computedCrcValue = crcCalculator.Compute(bytes, 1, 6)[0];
            return computedCrcValue == 0;
        }

        // DETECT '1' '0' '1' '0' '1' '0' '1' '1'
        private static int SearchFirstStartPattern(BitArray data)
        {
            if (data.Length < 7)
            {
                throw new InvalidOperationException("Start pattern not found");
            }

            // The bound stops at Length minus 8 so that data[i + 7] stays in range. For example,
            // an 8-bit array checks only i = 0, and a 7-bit array skips the loop and throws below.
            for (var i = 0; i < (data.Length - 7); i++)
            {
                if (data[i] &&
                    !data[i + 1] &&
                    data[i + 2] &&
                    !data[i + 3] &&
                    data[i + 4] &&
                    !data[i + 5] &&
                    data[i + 6] &&
                    data[i + 7])
                {
                    return i;
                }
            }

            throw new InvalidOperationException("Start pattern not found");
        }
    }
}
