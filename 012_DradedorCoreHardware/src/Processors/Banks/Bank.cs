using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Banks
{
    /// <summary>
    /// A virtual register that contains addressable bits. This class provides the scaffolding used in domain specific context.
    /// </summary>
    /// also provides the bit-banging functions which interpreter classes can use when providing meaning to those bits. 
    public class Bank : IBank
    {
        /// <summary>
        /// Absolute bit position of this bank within the root's shared buffer.
        /// </summary>
        internal readonly int offset;
        /// <summary>
        /// The root owns the BitArray. Every descendant holds the same instance and addresses it
        /// through its own offset.
        /// </summary>
        private readonly BitArray buffer;
        protected readonly Bank Parent;
        private int sizeInBits = 0;

        /// <summary>
        /// Look up table for bit reversal
        /// </summary>
        private static readonly byte[] BitReverseTable;

        /// <summary>
        /// Static constructor
        /// </summary>
        static Bank()
        {
            // pre-calculate bit reversed bytes and store in look-up table
            BitReverseTable = new byte[256];
            // Covers all 256 byte values, so ReverseBitsInByte is a single table lookup.
            for (int i = 0; i <= 255; i++)
            {
                BitReverseTable[i] = ByteUtility.ReverseBitOrder((byte)i);
            }
        }

        /// <summary>
        /// Allows for creation of a bank with an initial size
        /// </summary>
        public Bank(Bank parent, int sizeInBits) : this(parent)
        {
            // Grows this bank and every ancestor. A child's size must be fixed before the next
            // sibling is created, because a sibling's offset is taken from its parent's current
            // size.
            IncreaseSize(sizeInBits);
        }

        private readonly IList<Bank> children = new List<Bank>();

        /// <summary>
        /// Create an empty bank child of the specified parent bank. A null parent indicates that this bank is the parent of all others.
        /// </summary>
        /// <param name="parent">The parent bank in the register-block hierarchy</param>
        public Bank(Bank parent)
        {
            // A root bank starts empty at offset 0. Its buffer grows only through IncreaseSize.
            if (parent == null)
            {
                offset = 0;
                buffer = new BitArray(0);
                return;
            }
            Parent = parent;
            // The child is placed right after everything already in the parent. Creation order
            // therefore decides bit layout. For example, if the parent holds 8 bits at offset 0,
            // the new child gets offset 8.
            offset = Parent.offset + Parent.SizeInBits();
            buffer = Parent.buffer;
            // Registers the child so image notifications reach it.
            Parent.children.Add(this);
        }

        /// <summary>
        /// Children are notified before this bank's own PreImageGet, depth first, so a parent's
        /// hook sees children that are already up to date.
        /// </summary>
        private void NotifyImageGet()
        {
            foreach (var child in children)
            {
                child.NotifyImageGet();
            }
            PreImageGet();
        }

        /// <summary>
        /// Same depth-first order as NotifyImageGet: children run their PostImageSet before this
        /// bank does.
        /// </summary>
        private void NotifyImageSet()
        {
            foreach (var child in children)
            {
                child.NotifyImageSet();
            }
            PostImageSet();
        }



        /// <summary>
        /// An optional method that is called before this <see cref="Bank"/> image is created with <see cref="Bank.CreateBitImage"/> or 
        /// or <see cref="Bank.CreateImage"/> method. By default this does nothing.
        /// </summary>
        protected virtual void PreImageGet()
        {
        }

        /// <summary>
        /// An optional method that is called after an image has been set in <see cref="Bank"/> with <see cref="Bank.SetFromBitImage"/> or 
        /// or <see cref="Bank.SetFromImage"/> method. By default this does nothing.
        /// </summary>
        protected virtual void PostImageSet()
        {
        }

        /// <inheritdoc />
        public int SizeInBits()
        {
            return sizeInBits;
        }

        /// <summary>
        /// Increases the size of the bank by the specified number of bits in the bit width of the bank.
        /// </summary>
        /// <param name="numBits">The number of bits to increase bank size by</param>
        protected void IncreaseSize(int numBits)
        {
            // A bank's size only ever grows. Offsets of banks created earlier are never moved, so
            // growing a bank after a sibling has been created makes their ranges overlap.
            sizeInBits += numBits;
            if (Parent == null)
            {
                // Only the root resizes the shared buffer. Every nested bank adds its growth here
                // through the chain of parents.
                buffer.Length += numBits;
            }
            else
            {
                Parent.IncreaseSize(numBits);
            }
        }


        /// <summary>
        /// Creates a new System.Collections.BitArray containing the bits of this bank
        /// </summary>
        public BitArray CreateBitImage()
        {
            // Hooks run before the bits are read, so derived values can be written into the buffer
            // first.
            NotifyImageGet();
            return GetBits();
        }

        /// <summary>
        /// Sets the value of the bit bank from the specified System.Collections.BitArray.
        /// </summary>
        /// <param name="bitImage">The bit array image of bit values from which to read</param>
        public void SetFromBitImage(BitArray bitImage)
        {
            // Bits are written before PostImageSet runs, so hooks see the new image.
            SetBits(bitImage);
            NotifyImageSet();
        }

        /// <summary>
        /// Creates a new System.Byte[] containing the bits of this bank
        /// </summary>
        /// <param name="serialiseFromHighBitToLowBit">If true, bit values begin at the high bit of the first byte and continue to the lowest
        /// bit of the last byte, otherwise the inverse is performed. By default this is true.</param>
        public byte[] CreateImage(bool serialiseFromHighBitToLowBit = true)
        {
            NotifyImageGet();
            // Bit 0 of the bank becomes the lowest bit of byte 0. The size must be a multiple of
            // 8, or BitArrayToByteArray throws.
            var image = BitArrayToByteArray(GetBits());
            if (serialiseFromHighBitToLowBit)
            {
                // Flips each byte so bank bit 0 becomes the highest bit. For example, 0x01 becomes
                // 0x80.
                image = ReverseBitsInBytes(image);
            }
            return image;
        }

        /// <summary>
        /// Sets the value of the bit bank from the specified byte array.
        /// </summary>
        /// <param name="image">The byte array image of bit values from which to read</param>
        /// <param name="deserialiseFromHighBitToLowBit">If true, bit values begin at the high bit of the first byte and continue to the lowest
        /// bit of the last byte, otherwise the inverse is performed. By default this is true.</param>
        public void SetFromImage(byte[] image, bool deserialiseFromHighBitToLowBit = true)
        {
            // The image must cover the bank exactly. A bank whose size is not a multiple of 8 can
            // never be set from bytes.
            if (image.Length * 8 != SizeInBits())
            {
                throw new ArgumentException($"Cannot set with a different number of bit values: {image.Length * 8}, but was expecting {SizeInBits()}");
            }
            if (deserialiseFromHighBitToLowBit)
            {
                // Undoes the high-to-low ordering before conversion, matching CreateImage.
                image = ReverseBitsInBytes(image);
            }
            SetBits(ByteArrayToBitArray(image));
            NotifyImageSet();
        }

        /// <summary>
        /// Gets the value of this <see cref="Bank"/> as a single bit value.
        /// Use this for a single bit width bank, if the length is not 1 this method will still only read the first bit.
        /// </summary>
        protected bool GetBit()
        {
            // Reads the first bit of this bank. An empty bank reads the bit belonging to the next
            // bank, or throws at the end of the buffer.
            return buffer[offset];
        }

        /// <summary>
        /// Sets the value of this <see cref="Bank"/> using a single bit value.
        /// Use this for a single bit width bank.
        /// </summary>
        protected void SetBit(bool value)
        {
            buffer[offset] = value;
        }

        /// <summary>
        /// Gets the bits of this <see cref="Bank"/> in a <see cref="BitArray"/>
        /// </summary>
        /// <returns>The bits of this <see cref="Bank"/> in a <see cref="BitArray"/></returns>
        public BitArray GetBits()
        {
            return Subset(buffer, offset, SizeInBits());
        }

        /// <summary>
        /// Sets the bits of this <see cref="Bank"/> from a <see cref="BitArray"/>
        /// </summary>
        /// <param name="value">The bits to set this <see cref="Bank"/> to</param>
        public void SetBits(BitArray value)
        {
            if (value.Length != SizeInBits())
            {
                throw new ArgumentException($"Cannot set with a different number of bit values: {value.Length}, but was expecting {SizeInBits()}");
            }
            // The length check above keeps writes inside this bank's range of the shared buffer.
            Overwrite(buffer, value, offset);
        }

        /// <summary>
        /// Gets a subset of the bits of this <see cref="Bank"/> in a <see cref="BitArray"/>
        /// </summary>
        /// <param name="start">The zero based bit index in this <see cref="Bank"/> to start with</param>
        /// <param name="length">The length of bits to get</param>
        public BitArray GetBitsInRange(int start, int length)
        {
            // The range is checked against this bank's size, not the buffer's, so a read cannot
            // reach a sibling's bits. A negative length is not rejected here.
            if (start < 0 || start + length > SizeInBits())
            {
                throw new ArgumentException($"Cannot get when out of range: start={start}, length={length}, offset={offset}, SizeInBits={SizeInBits()}");
            }
            return Subset(buffer, start + offset, length);
        }

        /// <summary>
        ///  Sets a subset of the bits of this <see cref="Bank"/> from a <see cref="BitArray"/>
        /// </summary>
        /// <param name="start">The zero based bit index in this <see cref="Bank"/> to start at</param>
        /// <param name="value">The bits to set this <see cref="Bank"/> to</param>        
        public void SetBitsInRange(int start, BitArray value)
        {
            var length = value.Length;
            if (start < 0 || start + length > SizeInBits())
            {
                throw new ArgumentException($"Cannot set when out of range: start={start}, length={length}, offset={offset}, SizeInBits={SizeInBits()}");
            }
            Overwrite(buffer, value, start + offset);
        }

        /// <summary>
        /// Converts byte array to <see cref="BitArray"/> using a least significant bit first convention.
        /// </summary>
        /// <param name="value">The <see cref="byte"/> representing the bit values</param>
        public static BitArray ByteArrayToBitArray(byte[] value)
        {
            // BitArray(byte[]) places the lowest bit of byte 0 at index 0.
            var bits = new BitArray(value);
            return bits;
        }

        /// <summary>
        /// Converts <see cref="BitArray"/> to <see cref="byte"/> array using a least significant bit first convention.
        /// </summary>
        /// <param name="value">The <see cref="BitArray"/> representing the bit values</param>
        public static byte[] BitArrayToByteArray(BitArray value)
        {
            // Partial bytes are rejected instead of being padded.
            if (value.Length % 8 != 0)
            {
                throw new ArgumentException("Length BitArray parameter must be a multiple of 8 bits");
            }
            var output = new byte[value.Length / 8];
            for (int i = 0, j = 0; i < value.Length; i += 8, j++)
            {
                output[j] = BitArrayToByte(value, i);
            }
            return output;
        }

        /// <summary>
        /// Reverses the bit order between bytes.
        /// </summary>
        /// Example: 00001111 00110011 01010101 10001000 becomes 00010001 10101010 11001100 11110000
        /// <param name="input">The byte array to reverse bit order from</param>
        /// <returns>Bit reversed byte array</returns>
        public static byte[] ReverseBitsInBytes(byte[] input)
        {
            // horizontal flip
            var output = new byte[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                // Bytes stay in the same order. Only the bits inside each byte are mirrored.
                output[i] = ReverseBitsInByte(input[i]);
            }
            return output;
        }

        /// <summary>
        /// Reverses the bit order in a byte.
        /// </summary>
        /// <example>11[0]1 0100 &lt;-> 0010 1[0]11</example>
        /// <param name="input">The byte array to reverse bit order from</param>
        public static byte ReverseBitsInByte(byte input)
        {
            return BitReverseTable[input];
        }

        /// <summary>
        /// Converts a byte to an <see cref="BitArray"/>.
        /// </summary>
        /// <param name="value">The byte value to convert</param>
        /// <returns>An <see cref="BitArray"/> of length 8</returns>
        public static BitArray ByteToBitArray(byte value)
        {
            var bits = new BitArray(8);
            byte mask = 1;
            for (var i = 0; i < 8; i++)
            {
                if ((value & mask) != 0)
                {
                    bits.Set(i, true);
                }
                mask <<= 1;
            }
            return bits;
        }

        /// <summary>
        /// Converts a uint to an <see cref="BitArray"/>.
        /// </summary>
        /// <param name="value">The uint value to convert</param>        
        /// <param name="numBits">The number of bits to convert this value to</param>
        /// <returns>An <see cref="BitArray"/> of the specified length</returns>
        public static BitArray UintToBitArray(uint value, int numBits)
        {
            // Bits above numBits are dropped. For example, value 0x1F with numBits 4 gives 1111.
            if (numBits > 32 || numBits < 0)
            {
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            }
            var bits = new BitArray(numBits);
            uint mask = 1;
            for (var i = 0; i < numBits; i++)
            {
                if ((value & mask) != 0)
                {
                    bits.Set(i, true);
                }
                mask <<= 1;
            }
            return bits;
        }

        /// <summary>
        /// Converts a ulong to an <see cref="BitArray"/>.
        /// </summary>
        /// <param name="value">The ulong value to convert</param>        
        /// <param name="numBits">The number of bits to convert this value to</param>
        /// <returns>An <see cref="BitArray"/> of the specified length</returns>
        public static BitArray UlongToBitArray(ulong value, int numBits)
        {
            if (numBits > 64 || numBits < 0)
            {
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            }
            var bits = new BitArray(numBits);
            ulong mask = 1;
            for (var i = 0; i < numBits; i++)
            {
                if ((value & mask) != 0)
                {
                    bits.Set(i, true);
                }
                mask <<= 1;
            }
            return bits;
        }

        /// <summary>
        /// Converts an <see cref="BitArray"/> to an byte.
        /// This will trim any excess bits from availible 8 bits. Accordingly you will have a possible overflow problem here.
        /// The length of the the <see cref="BitArray"/> must be 8 or greater.
        /// </summary>
        /// <param name="value">The <see cref="BitArray"/> to convert</param>
        /// <returns>The byte value of the <see cref="BitArray"/></returns>
        public static byte BitArrayToByte(BitArray value)
        {
            return BitArrayToByte(value, 0);
        }

        /// <summary>
        /// Converts an <see cref="BitArray"/> to an byte.
        /// This will trim any excess bits from availible 8 bits.
        /// You must also provide the offset to where the bits you wish to convert are located.
        /// The length of the the <see cref="BitArray"/> must be 8 or greater to start with.
        /// </summary>
        /// <param name="value">The <see cref="BitArray"/> to convert</param>
        /// <param name="offset">The offset value for where the bit you wish to convert is located</param>
        /// <returns>The byte value of the <see cref="BitArray"/></returns>
        public static byte BitArrayToByte(BitArray value, int offset)
        {
            // Reads 8 bits starting at offset. Fewer than 8 bits after offset makes Get throw
            // ArgumentOutOfRangeException.
            byte result = 0;
            byte mask = 1;
            for (var i = 0; i < 8; i++)
            {
                if (value.Get(i + offset))
                {
                    result |= mask;
                }
                mask <<= 1;
            }
            return result;
        }

        /// <summary>
        /// Converts an <see cref="BitArray"/> to an uint.
        /// </summary>
        /// <param name="value">The <see cref="BitArray"/> to convert</param>
        /// <param name="numBits">The number of bits to interpret from the array</param>
        /// <returns>The uint value of the <see cref="BitArray"/></returns>
        public static uint BitArrayToUint(BitArray value, int numBits)
        {
            // Index 0 is the least significant bit. value must hold at least numBits bits.
            if (numBits > 32 || numBits < 0)
            {
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            }
            uint result = 0;
            uint mask = 1;
            for (var i = 0; i < numBits; i++)
            {
                if (value.Get(i))
                {
                    result |= mask;
                }
                mask <<= 1;
            }
            return result;
        }

        /// <summary>
        /// Converts an <see cref="BitArray"/> to an ulong.
        /// </summary>
        /// <param name="value">The <see cref="BitArray"/> to convert</param>
        /// <param name="numBits">The number of bits to interpret from the array</param>
        /// <returns>The uint value of the <see cref="BitArray"/></returns>
        public static ulong BitArrayToUlong(BitArray value, int numBits)
        {
            if (numBits > 64 || numBits < 0)
            {
                throw new ArgumentException($"Number of bits {numBits} is invalid");
            }
            ulong result = 0;
            ulong mask = 1;
            for (var i = 0; i < numBits; i++)
            {
                if (value.Get(i))
                {
                    result |= mask;
                }
                mask <<= 1;
            }
            return result;
        }

        /// <summary>
        /// Determines if the two given BitArrays are identical.
        /// If they have different lenghts, then they are considered different and false is returned
        /// </summary>
        /// <param name="a">The first BitArray</param>
        /// <param name="b">The second BitArray</param>
        /// <returns>True if the BitArrays are identical, false otherwise</returns>
        public static bool Identical(BitArray a, BitArray b)
        {
            // A null operand always compares as not identical, even when both are null.
            if (a == null || b == null)
            {
                return false;
            }
            if (a.Length != b.Length)
            {
                return false;
            }
            for (var i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a new BitArray that is a subset of the specified BitArray
        /// </summary>
        /// <param name="a">The BitArray to get a subset of</param>
        /// <param name="start">The start bit index in the BitArray</param>
        /// <param name="length">The length of the subset</param>
        public static BitArray Subset(BitArray a, int start, int length)
        {
            // No range check is done here. An out-of-range start or length throws from the
            // BitArray indexer.
            var ret = new BitArray(length);
            for (var i = 0; i < length; i++)
            {
                ret[i] = a[start + i];
            }
            return ret;
        }

        /// <summary>
        /// Returns cardinality of the specified BitArray (number of bits set to one)
        /// </summary>
        /// <param name="a">The BitArray</param>
        public static int Cardinality(BitArray a)
        {
            int cardinality = 0;
            for (var i = 0; i < a.Length; i++)
            {
                if (a[i])
                {
                    ++cardinality;
                }
            }
            return cardinality;
        }

        /// <summary>
        /// Overwrite a BitArray at a location with another BitArray
        /// </summary>
        /// <param name="a">The BitArray to set bits in</param>
        /// <param name="newValues">The BitArray containing the new bit values</param>
        /// <param name="start">The starting index to overwrite</param>
        public static void Overwrite(BitArray a, BitArray newValues, int start)
        {
            for (int i = 0; i < newValues.Length; i++)
            {
                a[start + i] = newValues[i];
            }
        }

        /// <summary>
        /// Appends source BitArray to the end of the target BitArray's length.
        /// </summary>
        /// <param name="target">The BitArray to append to</param>
        /// <param name="source">The BitArray containing the new bit values to append</param>
        public static void Append(BitArray target, BitArray source)
        {
            var oldLength = target.Length;
            // Growing a BitArray fills the new bits with false, and Overwrite then fills them.
            target.Length += source.Length;
            Overwrite(target, source, oldLength);
        }

        /// <summary>
        /// Creates a bit order reversed copy of a given BitArray
        /// </summary>
        /// <param name="bits">This original copy of the BitArray</param>
        /// <returns>A bit reversed BitArray</returns>
        public static BitArray Reverse(BitArray bits)
        {
            var length = bits.Length;
            var reversed = new BitArray(length);
            for (var i = 0; i < length; i++)
            {
                reversed[length - i - 1] = bits[i];
            }
            return reversed;
        }

        /// <summary>
        /// Creates an array of <see cref="UnsignedIntField"/> that have the respective type sizes and default values and are sequentially stored into this bank.
        /// </summary>
        /// <param name="count">The number of <see cref="UnsignedIntField"/> to create</param>
        /// <param name="itemNumBits">The bit width of each <see cref="UnsignedIntField"/> to create</param>
        /// <param name="defVal">The default value of each <see cref="UnsignedIntField"/> to create</param>
        protected UnsignedIntField[] CreateUnsignedIntFieldArray(int count, int itemNumBits, int defVal = 0)
        {
            var fieldArray = new UnsignedIntField[count];
            for (var i = 0; i < count; i++)
            {
                // Each field is created in turn, so the fields lie next to each other in creation
                // order.
                fieldArray[i] = new UnsignedIntField(this, itemNumBits, defVal);
            }
            return fieldArray;
        }

        /// <summary>
        /// Creates an array of <see cref="UnsignedIntField"/> that have the respective type sizes and default values and are sequentially stored into this bank.
        /// </summary>
        /// <param name="count">The number of <see cref="UnsignedIntField"/> to create</param>
        /// <param name="itemNumBits">The bit width of each <see cref="UnsignedIntField"/> to create</param>
        /// <param name="min">The value of the UnsignedIntField minimum. Must be greater or equal to zero.</param>
        /// <param name="max">The value of the UnsignedIntField maximum. Must be less or equal to 2^width of the field minus one.</param>
        /// <param name="defVal">The default value of each <see cref="UnsignedIntField"/> to create</param>
        protected UnsignedIntField[] CreateUnsignedIntFieldArray(int count, int itemNumBits, int min, int max, int defVal = 0)
        {
            var fieldArray = new UnsignedIntField[count];
            for (var i = 0; i < count; i++)
            {
                fieldArray[i] = new UnsignedIntField(this, itemNumBits, min, max, defVal);
            }
            return fieldArray;
        }

        /// <summary>
        /// Creates an array of <see cref="BoolField"/> that have the respective type sizes and default values and are sequentially stored into this bank.
        /// </summary>
        /// <param name="count">The number of <see cref="BoolField"/> to create</param>
        /// <param name="defVal">The default value of each <see cref="BoolField"/> to create</param>
        protected BoolField[] CreateBoolFieldArray(int count, bool defVal = false)
        {
            var fieldArray = new BoolField[count];
            for (var i = 0; i < count; i++)
            {
                fieldArray[i] = new BoolField(this, defVal);
            }
            return fieldArray;
        }

        /// <summary>
        /// Creates an array of <see cref="FixedPointNumberField"/> that have the respective type sizes and default values and are sequentially stored into this bank.
        /// </summary>
        /// <param name="count">The number of <see cref="FixedPointNumberField"/> to create</param>
        /// <param name="format">The format of each <see cref="FixedPointNumberField"/> to create</param>
        /// <param name="defVal">The default value of each <see cref="FixedPointNumberField"/> to create</param>
        protected FixedPointNumberField[] CreateFixedPointNumberFieldArray(int count, FixedPointNumberFormat format, double defVal = 0)
        {
            return CreateFixedPointNumberFieldArray(count, format, format.MinimumValue, format.MaximumValue, defVal);
        }

        /// <summary>
        /// Creates an array of <see cref="FixedPointNumberField"/> that have the respective type sizes and default values and are sequentially stored into this bank.
        /// </summary>
        /// <param name="count">The number of <see cref="FixedPointNumberField"/> to create</param>
        /// <param name="format">The format of each <see cref="FixedPointNumberField"/> to create</param>
        /// <param name="min">The value of each <see cref="FixedPointNumberField"/> minimum</param>
        /// <param name="max">The value of each <see cref="FixedPointNumberField"/> maximum</param>
        /// <param name="defVal">The default value of each <see cref="FixedPointNumberField"/> to create</param>
        protected FixedPointNumberField[] CreateFixedPointNumberFieldArray(int count, FixedPointNumberFormat format, double min, double max, double defVal = 0)
        {
            var fieldArray = new FixedPointNumberField[count];
            for (var i = 0; i < count; i++)
            {
                // Every element gets the same format and range.
                fieldArray[i] = new FixedPointNumberField(this, format, defVal, min, max, true);
            }
            return fieldArray;
        }
    }
}
