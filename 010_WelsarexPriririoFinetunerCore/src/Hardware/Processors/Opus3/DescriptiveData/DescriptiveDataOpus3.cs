using Dradedor.Legacy.Core.Utility.Common;
using System.IO;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.DescriptiveData
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common;

    public class DescriptiveDataOpus3
    {
        /// <summary>
        /// Creates a new DescriptiveData object from raw data. The raw data is deserialized according to the Opus 3 protocol.
        /// </summary>
        /// <param name="data">A byte buffer containing an Opus 3 serialized DescriptiveData object.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The data array is larger than <see cref="MaxBufferSize"/>.</exception>
        /// <exception cref="System.IO.InvalidDataException">The checksum for of the buffer is incorrect</exception>
        public static DescriptiveData CreateFromByteArray(byte[] data)
        {
            // Records longer than 45 bytes are rejected before the checksum or decoding is
            // attempted.
            if (data.Length > MaxBufferSize)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            // The buffer includes its own CRC-16-CCITT at the end, so running the CRC over the
            // whole buffer gives zero when the data is intact.
            Crc16Ccitt crc = new Crc16Ccitt();

            crc.ComputeHash(data);

            // Any nonzero remainder means corruption; decoding is never attempted on such data.
            if (crc.ToNumber() != 0)
            {
                throw new InvalidDataException("Incorrect checksum of DescriptiveData.");
            }

            using (var stream = new MemoryStream(data))
            {
                return new DescriptiveDataSerializer().Deserialize(stream);
            }
        }
        /// <summary>
        /// A property that holds data for the new method of reading data from Opus 3 coils and processors.
        /// </summary>
        public ConfigurationData ConfigurationData
        {
            get { return _configurationData; }
            set { _configurationData = value; }
        }
        /// <summary>
        /// A property that holds data for the new method of reading data from Opus 3 coils and processors.
        /// </summary>
        public ConfigurationSubData ConfigurationSubData
        {
            get { return _configurationSubData;  }
            set { _configurationSubData = value; }  
        }

        private ConfigurationData _configurationData;
        private ConfigurationSubData _configurationSubData;

        /// <summary>
        /// Upper bound in bytes of a serialized record, checksum included.
        /// </summary>
        private const int MaxBufferSize = 45;
    }
}
