/*
 * Checks a version-1 image with CRC16 over the bytes after the length prefix. It then parses the
 * data bag at a fixed absolute offset with the V1 reader.
 */
using Dradedor.Core.Utility.Common.Contracts.Hash;
using System;
using System.IO;

namespace Dradedor.Core.Hardware.Processors.DescriptiveData
{
    internal class DataBagBinaryDeserializerV1
    {
        public DataBag Deserialize(Stream stream, int length)
        {
            using (var reader = new BinaryReader(stream))
            {
                var byteArray = new byte[length];
                reader.Read(byteArray, 0, length);
                if (!HashFactory.CRC16().Verify(byteArray, new byte[2]))
                {
                    throw new ArgumentException("Data stream has a CRC error!");
                }

                // Disposing the reader afterwards also closes the stream passed in.
                stream.Seek(dataBagOffset, SeekOrigin.Begin);
                return DataBag.DeserializeV1(reader);
            }
        }

        private const int dataBagOffset = 29;
    }
}
