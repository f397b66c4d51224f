using System;
using System.Collections;
using System.Collections.Generic;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Banks
{
    /// <summary>
    /// Base class for all banks.
    /// 
    /// Bank classes model a single or binary mapped field in the IC.
    /// It provides the routines that form all bank classes.
    /// 
    /// Operation:
    /// All banks maintain a single shared BitArray buffer, which is
    /// updated when they are created or modified. The BitArray buffer is
    /// used to directly model the logic of banks with a single bit.
    /// In these cases, the reading/writing of the bit(s) in the bank need 
    /// simply be wrappers around access to the BitArray, where 
    /// offset is the position of the bit.
    /// For more complicated banks, calculations are required to
    /// get the value of the signal from the bits in the BitArray, 
    /// and to update the BitArray when a new value is set.
    /// 
    /// The base class provides the following methods:
    ///     CreateImage - a serialisable version of the bank value;
    ///                  serialises from high bit to low bit by default,
    ///                  though may be overridden.
    ///     SetFromImage - sets the value of the bank from an image value 
    ///                  created with a high bit to low bit, this is the complement
    ///                  of the CreateImage method.
    ///     GetBit - returns the value of the bit (use with 1 bit length banks only)
    ///     SetBit - sets the new value of the bit (use with 1 bit length banks only)
    ///     GetBits - returns the value of all the bits in the bank as a BitArray
    ///     SetBits - sets the new value of all the bits in the bank from a BitArray
    ///     UintToBitArray - converts an unsigned int to a BitArray
    ///     BitArrayToUint - converts a BitArray into an unsigned int
    ///     Identical - compares if two BitArrays are the same
    ///     Subset - creates a BitArray from a subset of another BitArray
    ///     Cardinality - calculates the number of bits in a BitArray which are set.
    ///     
    /// All classes share memory and editing a field in one bank will update
    /// any other classes that use that space.
    ///
    /// Banks may be used in compound groups, by using the CompoundBank class, which 
    /// implements the IBank interface required to redirect methods to the relevant
    /// sub-Banks. This allows defining a bank and accessing it through the relevant
    /// ordered sub-banks.
    /// </summary>
    public class Bank : IBank
    {
        /// <summary>
        /// Absolute bit position of this bank within the shared root buffer.
        /// </summary>
        internal readonly int offset;
        /// <summary>
        /// The root allocates the buffer; every descendant holds the same instance, so writes
        /// through any bank are seen by all.
        /// </summary>
        private readonly BitArray buffer;

        protected readonly Bank Parent;

        private int sizeInBits;
        private readonly IList<Bank> children = new List<Bank>();

        /// <summary>
        /// Bank with a certain size in bits.
        /// </summary>
        public Bank(Bank parent, int sizeInBits) : this(parent) // ": this(parent)" means that the 1-argument constructor is called first, and then this constructor.
        {
            // Runs after the parent has been linked, so the offset is fixed before the buffer
            // grows.
            IncreaseSize(sizeInBits);
        }

        /// <summary>
        /// Root bank without a parent.
        /// </summary>
        public Bank() : this(null)
        {
        }

        /// <summary>
        /// Bank without specification of size
        /// </summary>
        public Bank(Bank parent)
        {
            if (parent == null)
            {
                offset = 0;
                buffer = new BitArray(0);
            }
            else
            {
                Parent = parent;
                // A child starts where the parent currently ends, so banks must be created in
                // layout order and a parent must not grow after its children except through them.
                offset = Parent.offset + Parent.SizeInBits();
                buffer = Parent.buffer;
                // Registers the child so image notifications reach it.
                Parent.children.Add(this);
            }
        }

        /// <summary>
        /// Children are notified before this bank, so a parent's PreImageGet runs after its
        /// children have updated their bits.
        /// </summary>
        private void NotifyImageGet()
        {
            foreach (var child in children)
            {
                child.NotifyImageGet();
            }
            PreImageGet();
        }

        private void NotifyImageSet()
        {
            foreach (var child in children)
            {
                child.NotifyImageSet();
            }
            PostImageSet();
        }

        /// <summary>
        /// Hook for derived banks to write computed state into the buffer before an image is read.
        /// </summary>
        protected virtual void PreImageGet()
        {
        }

        /// <summary>
        /// Hook for derived banks to refresh cached state after bits were loaded from an image.
        /// </summary>
        protected virtual void PostImageSet()
        {
        }

        public int SizeInBits()
        {
            return sizeInBits;
        }

        /// <summary>
        /// Growth propagates to the root, which is the only bank that resizes the buffer; every
        /// ancestor's size grows too.
        /// </summary>
        protected void IncreaseSize(int numBits)
        {
            sizeInBits += numBits;
            if (Parent == null)
            {
                buffer.Length += numBits;
            }
            else
            {
                Parent.IncreaseSize(numBits);
            }
        }

        /// <summary>
        /// Creates a serialisable version of the bank value.
        /// </summary>
        /// <returns>The value of this bank, as a BitArray</returns>
        public BitArray CreateBitImage()
        {
            NotifyImageGet();
            return GetBits();
        }

        /// <summary>
        /// Sets the value of this bank from the serialised BitArray
        /// </summary>
        /// <param name="bitImage">The serialisable image to deserialise</param>
        public void SetFromBitImage(BitArray bitImage)
        {
            // Bits are written before notifying, so the hooks see the new image.
            SetBits(bitImage);
            NotifyImageSet();
        }

        /// <summary>
        /// Creates a serialisable version of the bank value.  Largely a wrapper for CreateBitImage, but with conversion to a byte array
        /// </summary>
        /// <param name="serialiseFromHighBitToLowBit">Defaults to true: since the asp2.0 bank specifications use the highest bit as the leftmost bit.</param>
        /// <returns>A byte array, with the most significant byte first.</returns>
        public byte[] CreateImage(bool serialiseFromHighBitToLowBit = true)
        {
            // Bits are gathered least significant first into each byte; reversing makes bank bit 0
            // the leftmost (most significant) bit of byte 0.
            NotifyImageGet();
            var value = BitArrayToByteArray(GetBits());
            if (serialiseFromHighBitToLowBit)
            {
                value = ReverseBitsInBytes(value);
            }
            return value;
        }

        /// <summary>
        /// Sets the value of the bank from a deserialised byte array of values
        /// This is the reverse of CreateImage
        /// </summary>
        /// <param name="image">An array of bytes</param>
        /// <param name="deserialiseFromHighBitToLowBit">Defaults to true: since the asp2.0 bank specifications use the highest bit as the leftmost bit.</param>
        /// <exception cref="System.ArgumentException">Thrown if the number of bytes does not match the bank size in bits/8.</exception>
        public void SetFromImage(byte[] image, bool deserialiseFromHighBitToLowBit = true)
        {
            // The image must exactly fill the bank, so a bank whose size is not a multiple of 8
            // cannot be set from bytes.
            if (image.Length * 8 != SizeInBits())
            {
                throw new ArgumentException("Cannot set with a different number of bit values: " + (image.Length * 8) + ", but was expecting " + SizeInBits());
            }
            if (deserialiseFromHighBitToLowBit)
            {
                image = ReverseBitsInBytes(image);
            }
            SetBits(ByteArrayToBitArray(image));
            NotifyImageSet();
        }

        /// <summary>
        /// Gets a single bank value.
        /// </summary>
        /// <returns>The stored value of the bank</returns>
        protected bool GetBit()
        {
            // Reads only the first bit of the bank, at its offset.
            return buffer[offset];
        }

        /// <summary>
        /// Sets a single bank value
        /// </summary>
        /// <param name="value">The stored value for the bank</param>
        protected void SetBit(bool value)
        {
            buffer[offset] = value;
        }

        /// <summary>
        /// Gets all the values in this bank as a bitarray.
        /// </summary>
        /// <returns>The stored bank value, as a bitarray.</returns>
        public BitArray GetBits()
        {
            // Returns a copy; changing it does not touch the buffer.
            return Subset(buffer, offset, SizeInBits());
        }

        /// <summary>
        /// Sets the value of this bank from a bit array
        /// </summary>
        /// <exception cref="System.ArgumentException">Thrown if the number of values does not match the bank size in bits.</exception>
        /// <param name="value">The new bank value, as a bitarray.</param>
        public void SetBits(BitArray value)
        {
            if (value.Length != SizeInBits())
            {
                throw new ArgumentException("Cannot set with a different number of bit values: " + value.Length + ", but was expecting " + SizeInBits());
            }
            Overwrite(buffer, value, offset);
        }

        /// <summary>
        /// Gets a subset of a bank value. Used where banks are divided into sub fields.
        /// </summary>
        /// <param name="start">The bit in the bank to start the subset from</param>
        /// <param name="length">The number of bits to include in the subset</param>
        /// <returns>A bitarray subset of the bank's bitarray value.</returns>
        public BitArray GetBitsInRange(int start, int length)
        {
            if (start < 0 || start + length > SizeInBits())
            {
                throw new ArgumentException("Cannot get when out of range: start=" + start + ", length=" + length + ", offset=" + offset + ", SizeInBits=" + SizeInBits());
            }
            return Subset(buffer, start + offset, length);
        }

        /// <summary>
        /// Sets a subset of the bits in this bank, starting from start and the same number of bits starting from start as are contained in the parameter "value". 
        /// </summary>
        /// <param name="start">The bit in the bank to start the set from</param>
        /// <param name="value">The values to use to set the values in the bank</param>
        public void SetBitsInRange(int start, BitArray value)
        {
            int length = value.Length;
            if (start < 0 || start + length > SizeInBits())
            {
                throw new ArgumentException("Cannot set when out of range: start=" + start + ", length=" + length + ", offset=" + offset + ", SizeInBits=" + SizeInBits());
            }
            Overwrite(buffer, value, start + offset);
        }

        // Bank conversion methods.
        // These supply the mapping from bank memory values to section
        // values.

        /// <summary>
        /// Conversion from an array of bytes to a BitArray
        /// </summary>
        /// <param name="value">An array of bytes</param>
        /// <returns>A bitarray where the number of bits in the BitArray is length(value)*8</returns>
        public static BitArray ByteArrayToBitArray(byte[] value)
        {
            // The BitArray constructor puts bit 0 of each byte first, the least significant bit.
            var array = new BitArray(value);
            return array;
        }

        /// <summary>
        /// Conversion from a BitArray to an array of bytes
        /// </summary>
        /// <param name="value">A BitArray, must be a multiple of 8 bits in length</param>
        /// <exception cref="System.ArgumentException">Thrown if the BitArray is not a multiple of 8 bits long.</exception>
        /// <returns>An array of bytes where the length(BitArray) must be a multple of 8 bits.</returns>
        public static byte[] BitArrayToByteArray(BitArray value)
        {
            if (value.Length % 8 != 0)
            {
                throw new ArgumentException("Length BitArray parameter must be a multiple of 8 bits");
            }
            var array = new byte[value.Length / 8];
            for (int i = 0, j = 0; i < value.Length; i += 8, j++)
            {
                array[j] = BitArrayToByte(value, i);
            }
            return array;
        }

        public static byte[] ReverseBitsInBytes(byte[] input)
        {
            byte[] output = new byte[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                output[i] = ReverseBitsInByte(input[i]);
            }
            return output;
        }

        /// <summary>
        /// Lookup table of all 256 byte reversals, built once per type load.
        /// </summary>
        private static readonly byte[] BitReverseTable;

        static Bank()
        {
            BitReverseTable = new byte[256];
            for (int i = 0; i <= 255; i++)
            {
                BitReverseTable[i] = ByteUtility.ReverseBitOrder((byte)i);
            }
        }

        public static byte ReverseBitsInByte(byte input)
        {
            return BitReverseTable[input];
        }

        public static BitArray ByteToBitArray(byte value)
        {
            var array = new BitArray(8);
            byte lookup = 0x01;
            for (int i = 0; i < 8; i++, lookup <<= 1)
            {
                if ((value & lookup) != 0)
                {
                    array.Set(i, true);
                }
            }
            return array;
        }

        /// <summary>
        /// Bit i of the result is bit i of the value, least significant first; numBits above 32 is
        /// rejected.
        /// </summary>
        public static BitArray UintToBitArray(uint value, int numBits)
        {
            if (numBits > 32 || numBits < 0)
            {
                throw new ArgumentException("Number of bits " + numBits + " is invalid");
            }
            var array = new BitArray(numBits);
            uint lookup = 0x0001;
            for (int i = 0; i < numBits; i++, lookup <<= 1)
            {
                if ((value & lookup) != 0)
                {
                    array.Set(i, true);
                }
            }
            return array;
        }

        public static BitArray UlongToBitArray(ulong value, int numBits)
        {
            if (numBits > 64 || numBits < 0)
            {
                throw new ArgumentException("Number of bits " + numBits + " is invalid");
            }
            var array = new BitArray(numBits);
            ulong lookup = 0x0001;
            for (int i = 0; i < numBits; i++, lookup <<= 1)
            {
                if ((value & lookup) != 0)
                {
                    array.Set(i, true);
                }
            }
            return array;
        }

        public static byte BitArrayToByte(BitArray value)
        {
            return BitArrayToByte(value, 0);
        }

        /// <summary>
        /// Reads 8 bits starting at offset, least significant first; the array must hold offset + 8
        /// bits.
        /// </summary>
        public static byte BitArrayToByte(BitArray value, int offset)
        {
            byte compose = (byte)0x00;
            byte lookup = 0x01;
            for (int i = 0; i < 8; i++, lookup <<= 1)
            {
                if (value.Get(i + offset))
                {
                    compose |= lookup;
                }
            }
            return compose;
        }

        /// <summary>
        /// Inverse of UintToBitArray; only the first numBits entries are read and must exist.
        /// </summary>
        public static uint BitArrayToUint(BitArray value, int numBits)
        {
            if (numBits > 32 || numBits < 0)
            {
                throw new ArgumentException("Number of bits " + numBits + " is invalid");
            }
            uint compose = 0x00000000;
            uint lookup = 0x00000001;
            for (int i = 0; i < numBits; i++, lookup <<= 1)
            {
                if (value.Get(i))
                {
                    compose |= lookup;
                }
            }
            return compose;
        }

        public static ulong BitArrayToUlong(BitArray value, int numBits)
        {
            if (numBits > 64 || numBits < 0)
            {
                throw new ArgumentException("Number of bits " + numBits + " is invalid");
            }
            ulong compose = 0x00000000;
            ulong lookup = 0x00000001;
            for (int i = 0; i < numBits; i++, lookup <<= 1)
            {
                if (value.Get(i))
                {
                    compose |= lookup;
                }
            }
            return compose;
        }

        // Delared as a static helper here, because Bank is the ultimate parent of all bank classes.
        public static bool Identical(BitArray a, BitArray b)
        {
            // Two null arrays also compare as not identical.
            if (a == null || b == null) return false;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the bits, so later changes to the result do not affect the source.
        /// </summary>
        public static BitArray Subset(BitArray a, int start, int length)
        {
            // BitArray doesn't have a subset method, this is used by banks to get a subset of their bits.
            var r = new BitArray(length);
            for (int i = 0; i < length; i++)
            {
                r[i] = a[start + i];
            }
            return r;
        }

        /// <summary>
        /// Calculates the cardinality (the number of bits that are set to true) in a bit array
        /// </summary>
        /// <param name="a">A bitarray</param>
        /// <returns>The number of bits in the bitarray that are true.</returns>
        public static int Cardinality(BitArray a)
        {
            int count = 0;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i])
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// This method copies all the newValues into the target array, starting at start and writing newValues.Length bits.
        /// </summary>
        /// <param name="a">The target bit array that will have values overwritten</param>
        /// <param name="newValues">The values to overwritten into the target array</param>
        /// <param name="start">The index of the target bit array to start overwriting from</param>
        public static void Overwrite(BitArray a, BitArray newValues, int start)
        {
            // Writes newValues.Length bits; the target must already be long enough.
            for (int i = 0; i < newValues.Length; i++)
            {
                a[start + i] = newValues[i];
            }
        }

        /// <summary>
        /// Adds all of the source to the end of target, by increasing the size of target and then overwriting the new data from source.
        /// </summary>
        /// <param name="target">The array to be expanded and have data appended to it</param>
        /// <param name="source">The data to append to target</param>
        public static void Append(BitArray target, BitArray source)
        {
            int offset = target.Length;
            target.Length += source.Length;
            Overwrite(target, source, offset);
        }

        /// <summary>
        /// Reverses the order of the bits in the given bit array. If parameter bits has n elements, then bits[i] will be bits[n-i-1] in the returned BitArray.
        /// </summary>
        /// <param name="bits">The BitArray to reverse</param>
        /// <returns>The final bit array, reversed</returns>
        public static BitArray Reverse(BitArray bits)
        {
            int length = bits.Length;
            BitArray result = new BitArray(length);
            for (int i = 0; i < length; i++)
            {
                result[length - i - 1] = bits[i];
            }
            return result;
        }
    }
}
