/*
 * Base for a fixed-size block of device memory that subclasses turn into bytes and back. Assemble
 * builds the byte image and SetFromImage parses one. MemoryImage and Hex call Assemble afresh on
 * every read. SetFromHex is the text inverse of Hex. Cloning depends on a public constructor that
 * takes the instance to copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    [DataContract]
    public abstract class ByteParameter : IHardwareDeviceMemory
    {
        /// <summary>
        /// Set once at construction; the copy constructor carries over only this value.
        /// </summary>
        public readonly int Size;

        protected ByteParameter(int size)
        {
            Size = size;
        }

        protected ByteParameter(ByteParameter byteParameter) : this(byteParameter.Size)
        {
        }

        protected void CheckNull(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }
        }

        public virtual byte[] MemoryImage => Assemble();

        /// <summary>
        /// BitConverter gives uppercase pairs joined by dashes; for example, bytes 0x0A and 0x1B
        /// give "0A-1B".
        /// </summary>
        public string Hex => BitConverter.ToString(Assemble());

        public void SetFromHex(string hex)
        {
            if (hex == null)
            {
                throw new ArgumentNullException(nameof(hex));
            }

            var bytes = new List<byte>();
            if (hex.IndexOf('-') != -1)
            {
                hex = hex.Replace("-", "");
            }

            // Reads digits in pairs, so an odd trailing digit is dropped; for example, "ABC"
            // yields the single byte 0xAB. Trace for "0A": '0' gives 0 and 'a' gives 10, so
            // (0<<4)|10 = 10.
            for (var i = 0; i < hex.Length - 1; i += 2)
            {
                var ms = char.ToLower(hex[i]);
                var ls = char.ToLower(hex[i + 1]);
                var data = (ms >= 'a' ? ms - 'a' + 10 : ms - '0') << 4 | (ls >= 'a' ? ls - 'a' + 10 : ls - '0');
                bytes.Add((byte)data);
            }

            SetFromImage(bytes.ToArray());
        }

        public object Clone(bool deep)
        {
            if (!deep)
            {
                return Clone();
            }

            return OnDeepClone();
        }

        protected virtual object OnDeepClone()
        {
            // Unlike Clone, this has no fallback: a type without a public constructor taking this
            // instance makes the deep clone throw.
            return Activator.CreateInstance(GetType(), this);
        }

        public object Clone()
        {
            try
            {
                // Activator finds only public constructors. When none accepts this instance, the
                // MemberAccessException branch makes a shallow memberwise copy instead.
                return Activator.CreateInstance(GetType(), this);
            }
            catch (MemberAccessException)
            {
                var clone = MemberwiseClone() as ByteParameter;
                if (clone == null)
                {
                    throw new Exception("Instantiation failed!");
                }
                return clone;
            }
        }

        protected abstract byte[] Assemble();

        public abstract void SetFromImage(byte[] image);
    }
}
