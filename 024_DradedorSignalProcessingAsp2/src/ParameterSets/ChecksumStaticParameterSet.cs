/*
 * Keeps a two-byte CRC-16 checksum over three fixed byte ranges of the parent bank's image,
 * recomputed in PreImageGet before this bank's image is produced. The ranges are gathered from the
 * parent's bits into one buffer before hashing, with polynomial 0x1021 and initial value 0xFFFF.
 */
using System;
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.Image;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    /// <seealso cref="Dradedor.SignalProcessing.Asp2.Banks.Bank" />
    class ChecksumStaticParameterSet : Bank
    {
        #region Checksum areas in the parameter  space
        /// <summary>
        /// Inclusive start and end byte offsets in the parent image, covering 50, 397 and 100
        /// bytes, 547 bytes in all.
        /// </summary>
        private static readonly int[][] AreasCrcStatic = { new [] { 1034, 1083 }, new [] { 1150, 1546 }, new [] { 2235, 2334 } };
        #endregion


        #region Component Fields
        public readonly ByteArrayField Checksum;

        #endregion
        public ChecksumStaticParameterSet(Bank parent)
            : base(parent)
        {
            Checksum = new ByteArrayField(this, 2); 
        }
        protected override void PreImageGet()
        {
            base.PreImageGet();
            var crc16 = new Crc16Ccitt(0x1021, 0xffff, true, true);
            // End minus start plus one, because both ends are inclusive: 1083 - 1034 + 1 = 50.
            int numberOfBytesInArea1 = AreasCrcStatic[0][1]-(AreasCrcStatic[0][0])+1;
            int numberOfBytesInArea2 = AreasCrcStatic[1][1]-(AreasCrcStatic[1][0])+1;
            int numberOfBytesInArea3 = AreasCrcStatic[2][1]-(AreasCrcStatic[2][0])+1;
            byte[] checksumBuffer = new byte[numberOfBytesInArea1 + numberOfBytesInArea2+numberOfBytesInArea3];
            // Packs the parent's bits into bytes and reverses the bit order of each byte before
            // the ranges are copied out.
            byte[] dataBuffer = ReverseBitsInBytes(BitArrayToByteArray(this.Parent.GetBits()));
            Array.Copy(dataBuffer, AreasCrcStatic[0][0], checksumBuffer, 0, numberOfBytesInArea1);
            Array.Copy(dataBuffer, AreasCrcStatic[1][0], checksumBuffer, numberOfBytesInArea1, numberOfBytesInArea2);
            Array.Copy(dataBuffer, AreasCrcStatic[2][0], checksumBuffer, numberOfBytesInArea1 + numberOfBytesInArea2, numberOfBytesInArea3);

            // Clears bits 2 and 3 of the buffer's second-to-last byte, index 545, which is parent
            // offset 2333, so those two bits never affect the CRC.
            checksumBuffer[checksumBuffer.Length - 2] &=0xF3;

            var cs = crc16.Compute(checksumBuffer);
            Checksum.Set(cs);            
        }

    }
}
