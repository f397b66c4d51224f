/*
 * Cuts one 64-bit frame out of a raw bit stream and validates it. The frame must begin at the
 * first 1,0,1,0,1,0,1,1 start pattern, hold the same pattern 56 bits later, and have 64 bits in
 * all. It must then pass a CRC-8 check. Failures in locating the frame become an empty array,
 * which TryExtractData reports as false.
 */
using System;
using System.Collections;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Coils.DCoilT
{
    internal static class ReadResponseHandler
    {
        #region Public Methods and Operators

        /// <summary>
        /// data is set even when false is returned: it is empty if no frame was found, or it holds
        /// the 64 bits whose checksum failed.
        /// </summary>
        public static bool TryExtractData(BitArray rawData, out BitArray data)
        {
            data = TrimData(rawData);

            return data.Length > 0 && IsChecksumValid(data);
        }

        #endregion

        #region Methods

        private static BitArray TrimData(BitArray rawData)
        {
            try
            {
                var offset = SearchFirstStartPattern(rawData);

                // Only the first start pattern is tried; if the length or the end pattern is wrong
                // there, no later match is searched for.
                if (rawData.Length < offset + 64 ||
                    !rawData[offset + 56] ||
                    rawData[offset + 57] ||
                    !rawData[offset + 58] ||
                    rawData[offset + 59] ||
                    !rawData[offset + 60] ||
                    rawData[offset + 61] ||
                    !rawData[offset + 62] ||
                    !rawData[offset + 63])
                {
                    return new BitArray(0);
                }

                var data = new BitArray(64);

                for (var i = 0; i < data.Length; i++)
                {
                    data[i] = rawData[offset + i];
                }

                return data;
            }
            catch (Exception)
            {
                return new BitArray(0);
            }
        }

        private static bool IsChecksumValid(BitArray data)
        {
            var bytes = data.ToBytes(true);

            var crc = new Crc8(0x07, 0, true, false);
            // Bytes 1 to 6 are the five payload bytes plus the CRC byte; a zero result counts as
            // valid.
            var checksum = crc.ComputeHash(bytes, 1, 6)[0];

            return checksum == 0x00;
        }

        private static int SearchFirstStartPattern(BitArray data)
        {
            if (data.Length < 0x07)
            {
                throw new InvalidOperationException("Start pattern not found");
            }

            // The bound keeps index i+7 inside the array, so inputs shorter than eight bits find
            // no match and end in the throw below.
            for (var i = 0; i < data.Length - 7; i++)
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

        #endregion
    }
}
