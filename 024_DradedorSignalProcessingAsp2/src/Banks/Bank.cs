using System;
using System.Collections;
using System.Collections.Generic;

namespace Dradedor.SignalProcessing.Asp2.Banks
{
    /// <summary>
    /// A virtual register of addressable bits. The root owns one BitArray; every descendant shares it
    /// and is placed right after what its parent already holds, so creation order is image order.
    /// </summary>
    public class Bank : IBank
    {
        internal readonly int offset;
        private readonly BitArray buffer;
        protected readonly Bank Parent;
        private int sizeInBits;
        private readonly IList<Bank> children = new List<Bank>();
        private static readonly byte[] BitReverseTable = new byte[256];

        static Bank()
        {
            for (var i = 0; i < 256; i++)
            {
                byte r = 0;
                for (var b = 0; b < 8; b++)
                    if ((i & (1 << b)) != 0) r |= (byte)(0x80 >> b);
                BitReverseTable[i] = r;
            }
        }

        public Bank(Bank parent, int sizeInBits) : this(parent)
        {
            IncreaseSize(sizeInBits);
        }

        /// <summary>
        /// A null parent makes this bank the root of all others.
        /// </summary>
        public Bank(Bank parent)
        {
            if (parent == null)
            {
                offset = 0;
                buffer = new BitArray(0);
                return;
            }
            Parent = parent;
            offset = Parent.offset + Parent.SizeInBits();
            buffer = Parent.buffer;
            Parent.children.Add(this);
        }

        // Children first, depth first, so a parent's hook sees children that are already up to date.
        private void NotifyImageGet()
        {
            foreach (var child in children) child.NotifyImageGet();
            PreImageGet();
        }

        private void NotifyImageSet()
        {
            foreach (var child in children) child.NotifyImageSet();
            PostImageSet();
        }

        /// <summary>Called before an image of this bank is created.</summary>
        protected virtual void PreImageGet()
        {
        }

        /// <summary>Called after this bank has been set from an image.</summary>
        protected virtual void PostImageSet()
        {
        }

        public int SizeInBits()
        {
            return sizeInBits;
        }

        /// <summary>
        /// Grows this bank and every ancestor; only the root resizes the shared buffer.
        /// </summary>
        protected void IncreaseSize(int numBits)
        {
            sizeInBits += numBits;
            if (Parent == null)
                buffer.Length += numBits;
            else
                Parent.IncreaseSize(numBits);
        }

        /// <summary>
        /// The bits of this bank as bytes; bank bit 0 becomes the high bit of byte 0 when serialiseFromHighBitToLowBit.
        /// </summary>
        public byte[] CreateImage(bool serialiseFromHighBitToLowBit = true)
        {
            NotifyImageGet();
            var image = BitArrayToByteArray(GetBits());
            return serialiseFromHighBitToLowBit ? ReverseBitsInBytes(image) : image;
        }

        /// <summary>
        /// The complement of <see cref="CreateImage"/>; the image must cover the bank exactly.
        /// </summary>
        public void SetFromImage(byte[] image, bool deserialiseFromHighBitToLowBit = true)
        {
            if (image.Length * 8 != SizeInBits())
                throw new ArgumentException($"Cannot set with a different number of bit values: {image.Length * 8}, but was expecting {SizeInBits()}");
            if (deserialiseFromHighBitToLowBit) image = ReverseBitsInBytes(image);
            SetBits(ByteArrayToBitArray(image));
            NotifyImageSet();
        }

        protected bool GetBit()
        {
            return buffer[offset];
        }

        protected void SetBit(bool value)
        {
            buffer[offset] = value;
        }

        public BitArray GetBits()
        {
            return Subset(buffer, offset, SizeInBits());
        }

        public void SetBits(BitArray value)
        {
            if (value.Length != SizeInBits())
                throw new ArgumentException($"Cannot set with a different number of bit values: {value.Length}, but was expecting {SizeInBits()}");
            Overwrite(buffer, value, offset);
        }

        public BitArray GetBitsInRange(int start, int length)
        {
            if (start < 0 || start + length > SizeInBits())
                throw new ArgumentException($"Cannot get when out of range: start={start}, length={length}, offset={offset}, SizeInBits={SizeInBits()}");
            return Subset(buffer, start + offset, length);
        }

        public void SetBitsInRange(int start, BitArray value)
        {
            var length = value.Length;
            if (start < 0 || start + length > SizeInBits())
                throw new ArgumentException($"Cannot set when out of range: start={start}, length={length}, offset={offset}, SizeInBits={SizeInBits()}");
            Overwrite(buffer, value, start + offset);
        }

        /// <summary>Least significant bit first: the lowest bit of byte 0 is index 0.</summary>
        public static BitArray ByteArrayToBitArray(byte[] value)
        {
            return new BitArray(value);
        }

        public static byte[] BitArrayToByteArray(BitArray value)
        {
            if (value.Length % 8 != 0)
                throw new ArgumentException("Length BitArray parameter must be a multiple of 8 bits");
            var output = new byte[value.Length / 8];
            for (int i = 0, j = 0; i < value.Length; i += 8, j++)
                output[j] = BitArrayToByte(value, i);
            return output;
        }

        /// <summary>Mirrors the bits inside each byte; byte order stays.</summary>
        public static byte[] ReverseBitsInBytes(byte[] input)
        {
            var output = new byte[input.Length];
            for (var i = 0; i < input.Length; i++)
                output[i] = ReverseBitsInByte(input[i]);
            return output;
        }

        public static byte ReverseBitsInByte(byte input)
        {
            return BitReverseTable[input];
        }

        public static BitArray UintToBitArray(uint value, int numBits)
        {
            if (numBits > 32 || numBits < 0)
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            return UlongToBitArray(value, numBits);
        }

        public static BitArray UlongToBitArray(ulong value, int numBits)
        {
            if (numBits > 64 || numBits < 0)
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            var bits = new BitArray(numBits);
            for (var i = 0; i < numBits; i++)
                bits[i] = (value & (1UL << i)) != 0;
            return bits;
        }

        public static byte BitArrayToByte(BitArray value)
        {
            return BitArrayToByte(value, 0);
        }

        public static byte BitArrayToByte(BitArray value, int offset)
        {
            byte result = 0;
            for (var i = 0; i < 8; i++)
                if (value.Get(i + offset)) result |= (byte)(1 << i);
            return result;
        }

        public static uint BitArrayToUint(BitArray value, int numBits)
        {
            if (numBits > 32 || numBits < 0)
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            return (uint)BitArrayToUlong(value, numBits);
        }

        public static ulong BitArrayToUlong(BitArray value, int numBits)
        {
            if (numBits > 64 || numBits < 0)
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            ulong result = 0;
            for (var i = 0; i < numBits; i++)
                if (value.Get(i)) result |= 1UL << i;
            return result;
        }

        /// <summary>False when either is null or the lengths differ.</summary>
        public static bool Identical(BitArray a, BitArray b)
        {
            if (a == null || b == null || a.Length != b.Length) return false;
            for (var i = 0; i < a.Length; i++)
                if (a[i] != b[i]) return false;
            return true;
        }

        public static BitArray Subset(BitArray a, int start, int length)
        {
            var ret = new BitArray(length);
            for (var i = 0; i < length; i++)
                ret[i] = a[start + i];
            return ret;
        }

        /// <summary>The number of bits set to one.</summary>
        public static int Cardinality(BitArray a)
        {
            var cardinality = 0;
            for (var i = 0; i < a.Length; i++)
                if (a[i]) ++cardinality;
            return cardinality;
        }

        public static void Overwrite(BitArray a, BitArray newValues, int start)
        {
            for (var i = 0; i < newValues.Length; i++)
                a[start + i] = newValues[i];
        }

        public static BitArray Reverse(BitArray bits)
        {
            var length = bits.Length;
            var reversed = new BitArray(length);
            for (var i = 0; i < length; i++)
                reversed[length - i - 1] = bits[i];
            return reversed;
        }
    }
}
