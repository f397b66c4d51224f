/*
 * Reads a binary stream into a DescriptiveData tree. The public Deserialize consumes a header made
 * of a length-prefixed string and a version byte and logs it. It then hands the reader to a
 * recursive private Deserialize, which reads one node at a time: an Int32 type code, its values
 * and then its nested nodes.
 */
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.DescriptiveData;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common
{
    public class DescriptiveDataSerializer
    {
        /// <summary>
        /// The values mirror System.TypeCode. Each member name must equal a System type name and
        /// the suffix of a BinaryReader Read method, since both are looked up by name.
        /// </summary>
        private enum TypeCode
        {
            Empty = 0,
            Object = 1,
            DBNull = 2,
            Boolean = 3,
            Char = 4,
            SByte = 5,
            Byte = 6,
            Int16 = 7,
            UInt16 = 8,
            Int32 = 9,
            UInt32 = 10,
            Int64 = 11,
            UInt64 = 12,
            Single = 13,
            Double = 14,
            Decimal = 15,
            DateTime = 16,
            String = 18,
        };



        #region Methods
        /// <summary>
        /// Deserializes the <see cref="stream"/> into a <see cref="DescriptiveData"/> object.
        /// </summary>
        /// <returns>A deserialized <see cref="DescriptiveData"/> object.</returns>
        /// 
        public DescriptiveData Deserialize(System.IO.Stream stream)
        {
            // Disposing the BinaryReader also closes the stream that was passed in.
            using (BinaryReader reader = new BinaryReader(stream))
            {
                string key = reader.ReadString();

                byte version = reader.ReadByte();

                PortableLogger.Instance.Debug("ConfigurationData", $"Key: {key} Version: {version}");

                return Deserialize(reader);
            }
        }

        private static DescriptiveData Deserialize(BinaryReader reader)
        {
            int typeHashCode = reader.ReadInt32();

            DescriptiveData descriptiveData = new DescriptiveData(typeHashCode);

            // A type code of 0 marks an empty node, and no value or item counts follow it.
            if (typeHashCode == 0)
            {
                return descriptiveData;
            }

            int valueCount = reader.ReadInt32();

            for (int i = 0; i < valueCount; i++)
            {
                int id = reader.ReadInt32();

                TypeCode typeCode = (TypeCode)reader.ReadByte();

                object value;

                // Code 1 introduces an array: an Int32 length and one element code follow. For
                // example, length 16 with code 6 yields a byte[16] filled by sixteen ReadByte
                // calls.
                if (typeCode == TypeCode.Object)
                {
                    int numberOfItems = reader.ReadInt32();

                    typeCode = (TypeCode)reader.ReadByte();

                    string typeName = typeCode.ToString();

                    Array dataArray = Array.CreateInstance(Type.GetType("System." + typeName), numberOfItems);

                    for (int j = 0; j < numberOfItems; j++)
                    {
                        // A code outside the enum formats as digits, so no Read method is found
                        // and the Invoke call throws.
                        dataArray.SetValue(reader.GetType().GetTypeInfo().GetDeclaredMethod("Read" + typeName).Invoke(reader, new object[0]), j);
                    }

                    value = dataArray;
                }

                else
                {
                    string typeName = typeCode.ToString();

                    value = reader.GetType().GetTypeInfo().GetDeclaredMethod("Read" + typeName).Invoke(reader, new object[0]);
                }

                IdValue idValue = new IdValue(id, value);

                descriptiveData.Values.Add(idValue);
            }

            int nestedObjectsCount = reader.ReadInt32();

            for (int i = 0; i < nestedObjectsCount; i++)
            {
                // Children use the same layout recursively, so the stream is a depth-first listing
                // of the tree.
                DescriptiveData nestedInfo = Deserialize(reader);

                descriptiveData.Items.Add(nestedInfo);
            }

            return descriptiveData;
        }
        #endregion
    }
}
