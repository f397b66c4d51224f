namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    using System;
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
    using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

    /// <summary>
    /// Holds the 2-byte static checksum. It is recomputed from the parent image each time the image
    /// is read.
    /// </summary>
    internal class ChecksumStaticParameterSet : Bank
    {
        public readonly ByteArrayField Checksum;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ChecksumStaticParameterSet"/> class.
        /// </summary>
        /// <param name="parent">Parent bank.</param>
        public ChecksumStaticParameterSet(Bank parent) : base(parent)
        {
            Checksum = new ByteArrayField(this, 2);
        }

        /// <summary>
        /// Runs before the image is read, so the checksum written out always matches the current
        /// contents of the parent.
        /// </summary>
        protected override void PreImageGet()
        {
            base.PreImageGet();

            // The polynomial, initial value and reflection settings have to match what the device
            // expects. If any of them changes, every stored checksum stops matching.
            var hashFunction = new Crc16Ccitt(4129, 65535, true, true);

            // Get areas to consider
            var length0 = (AreasCrcStatic[0][1] + 1) - AreasCrcStatic[0][0];                  //Length of area 
            // The end addresses are inclusive. For example, area 0 covers 1083 + 1 - 1034 = 50
            // bytes.
            var length1 = (AreasCrcStatic[1][1] + 1) - AreasCrcStatic[1][0];                  //Length of area 
            var length2 = (AreasCrcStatic[2][1] + 1) - AreasCrcStatic[2][0];                  //Length of area 
            // The three areas are joined into one buffer in table order, and that order affects
            // the result.
            var dataBytes = new byte[length0 + length1 + length2];
            var bits = Parent.GetBits();
            // Bits are reversed within each byte so the addresses in AreasCrcStatic line up with
            // the byte order.
            var bytes = ReverseBitsInBytes(BitArrayToByteArray(bits));
            Array.Copy(bytes, AreasCrcStatic[0][0], dataBytes, 0, length0);
            Array.Copy(bytes, AreasCrcStatic[1][0], dataBytes, length0, length1);
            Array.Copy(bytes, AreasCrcStatic[2][0], dataBytes, length0 + length1, length2);

            // Bits 2 and 3 of the second-to-last byte in the joined buffer are cleared before
            // hashing, so those bits never affect the checksum.
            dataBytes[dataBytes.Length - 2] &= 243; // 243 = 128 | 64 | 32 | 16 + 2 + 1 = 1111 0011

            hashFunction.ComputeHash(dataBytes);

            // The hash bytes are stored as given. Their byte order is set by the hash class.
            Checksum.Set(hashFunction.Hash);
        }

        // Outer array defines the three number of areas that needs to be considered in the checksum
        // Inner array defines the address range in reversed bit order.
        private static readonly int[][] AreasCrcStatic = {
            new[] {1034, 1083},  /* CRC area1 static part 1 */
            new[] {1150, 1546},  /* CRC area1 static part 2 */
            new[] {2235, 2334}   /* CRC area1 static part 3 */
        };
    }
}
