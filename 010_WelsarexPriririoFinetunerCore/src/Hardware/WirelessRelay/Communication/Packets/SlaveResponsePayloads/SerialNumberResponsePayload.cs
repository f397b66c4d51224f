using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// Reply carrying an 8-byte serial number followed by 13 single-byte fields in a fixed order.
    /// The payload is exactly 21 bytes, and decoding and encoding use the same layout.
    /// </summary>
    public sealed class SerialNumberResponsePayload : BasePacket
    {
        /// <summary>
        ///     The length of packet.
        /// </summary>
        private const int PacketLength = 21;

        /// <summary>
        ///     The length of the serial number.
        /// </summary>
        private const int SerialNumberLength = 8;

        /// <summary>
        ///     Backing field for <see cref="SerialNumber"/>.
        /// </summary>
        private byte[] serialNumber;

        /// <summary>
        ///     Backing field for <see cref="StmFirmwareRevisionMajor"/>.
        /// </summary>
        private byte stmFirmwareRevisionMajor;

        /// <summary>
        ///     Backing field for <see cref="StmFirmwareRevisionsMinor"/>.
        /// </summary>
        private byte stmFirmwareRevisionsMinor;

        /// <summary>
        ///     Backing field for <see cref="StmFirmwareBuildNumber"/>.
        /// </summary>
        private byte stmFirmwareBuildNumber;

        /// <summary>
        ///     Backing field for <see cref="StmDataFile"/>.
        /// </summary>
        private byte stmDataFile;

        /// <summary>
        ///     Backing field for <see cref="HardwareRevision"/>.
        /// </summary>
        private byte hardwareRevision;

        /// <summary>
        ///     Backing field for <see cref="NrfAFirmwareRevisionMajor"/>.
        /// </summary>
        private byte nrfAFirmwareRevisionMajor;

        /// <summary>
        ///     Backing field for <see cref="NrfAFirmwareRevisionsMinor"/>.
        /// </summary>
        private byte nrfAFirmwareRevisionsMinor;

        /// <summary>
        ///     Backing field for <see cref="NrfAFirmwareBuildNumber"/>.
        /// </summary>
        private byte nrfAFirmwareBuildNumber;

        /// <summary>
        ///     Backing field for <see cref="NrfADataFile"/>.
        /// </summary>
        private byte nrfADataFile;

        /// <summary>
        ///     Backing field for <see cref="NrfBFirmwareRevisionMajor"/>.
        /// </summary>
        private byte nrfBFirmwareRevisionMajor;

        /// <summary>
        ///     Backing field for <see cref="NrfBFirmwareRevisionsMinor"/>.
        /// </summary>
        private byte nrfBFirmwareRevisionsMinor;

        /// <summary>
        ///     Backing field for <see cref="NrfBFirmwareBuildNumber"/>.
        /// </summary>
        private byte nrfBFirmwareBuildNumber;

        /// <summary>
        ///     Backing field for <see cref="NrfBDataFile"/>.
        /// </summary>
        private byte nrfBDataFile;
        
        /// <summary>
        ///     Gets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public byte[] SerialNumber
        {
            get { return this.serialNumber; }
            private set { this.serialNumber = value; }
        }

        /// <summary>
        ///     Gets the STM firmware revision major.
        /// </summary>
        /// <value>The STM firmware revision major.</value>
        public byte StmFirmwareRevisionMajor
        {
            get { return this.stmFirmwareRevisionMajor; }
            private set { this.stmFirmwareRevisionMajor = value; }
        }

        /// <summary>
        ///     Gets the STM firmware revisions minor.
        /// </summary>
        /// <value>The STM firmware revisions minor.</value>
        public byte StmFirmwareRevisionsMinor
        {
            get { return this.stmFirmwareRevisionsMinor; }
            private set { this.stmFirmwareRevisionsMinor = value; }
        }

        /// <summary>
        ///     Gets the STM firmware build number.
        /// </summary>
        /// <value>The STM firmware build number.</value>
        public byte StmFirmwareBuildNumber
        {
            get { return this.stmFirmwareBuildNumber; }
            private set { this.stmFirmwareBuildNumber = value; }
        }

        /// <summary>
        ///     Gets the STM data file.
        /// </summary>
        /// <value>The STM data file.</value>
        public byte StmDataFile
        {
            get { return this.stmDataFile; }
            private set { this.stmDataFile = value; }
        }

        /// <summary>
        ///     Gets the hardware revision.
        /// </summary>
        /// <value>The hardware revision.</value>
        public byte HardwareRevision
        {
            get { return this.hardwareRevision; }
            private set { this.hardwareRevision = value; }
        }

        /// <summary>
        ///     Gets the NRF A firmware revision major.
        /// </summary>
        /// <value>The NRF A firmware revision major.</value>
        public byte NrfAFirmwareRevisionMajor
        {
            get { return this.nrfAFirmwareRevisionMajor; }
            private set { this.nrfAFirmwareRevisionMajor = value; }
        }

        /// <summary>
        ///     Gets the NRF A firmware revisions minor.
        /// </summary>
        /// <value>The NRF A firmware revisions minor.</value>
        public byte NrfAFirmwareRevisionsMinor
        {
            get { return this.nrfAFirmwareRevisionsMinor; }
            private set { this.nrfAFirmwareRevisionsMinor = value; }
        }

        /// <summary>
        ///     Gets the NRF A firmware build number.
        /// </summary>
        /// <value>The NRF A firmware build number.</value>
        public byte NrfAFirmwareBuildNumber
        {
            get { return this.nrfAFirmwareBuildNumber; }
            private set { this.nrfAFirmwareBuildNumber = value; }
        }

        /// <summary>
        ///     Gets the NRF A data file.
        /// </summary>
        /// <value>The NRF A data file.</value>
        public byte NrfADataFile
        {
            get { return this.nrfADataFile; }
            private set { this.nrfADataFile = value; }
        }

        /// <summary>
        ///     Gets the NRF B firmware revision major.
        /// </summary>
        /// <value>The NRF B firmware revision major.</value>
        public byte NrfBFirmwareRevisionMajor
        {
            get { return this.nrfBFirmwareRevisionMajor; }
            private set { this.nrfBFirmwareRevisionMajor = value; }
        }

        /// <summary>
        ///     Gets the NRF B firmware revisions minor.
        /// </summary>
        /// <value>The NRF B firmware revisions minor.</value>
        public byte NrfBFirmwareRevisionsMinor
        {
            get { return this.nrfBFirmwareRevisionsMinor; }
            private set { this.nrfBFirmwareRevisionsMinor = value; }
        }

        /// <summary>
        ///     Gets the NRF B firmware build number.
        /// </summary>
        /// <value>The NRF B firmware build number.</value>
        public byte NrfBFirmwareBuildNumber
        {
            get { return this.nrfBFirmwareBuildNumber; }
            private set { this.nrfBFirmwareBuildNumber = value; }
        }
        
        /// <summary>
        ///     Gets the NRF B data file.
        /// </summary>
        /// <value>The NRF B data file.</value>
        public byte NrfBDataFile
        {
            get { return this.nrfBDataFile; }
            private set { this.nrfBDataFile = value; }
        }

        public SerialNumberResponsePayload()
        {
        }

        public override void SetFromByteArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (data.Length != PacketLength)
            {
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, PacketLength, data.Length));
            }

            // Bytes 0 to 7 are the serial number. A new array is allocated, so the caller's buffer
            // is not kept.
            SerialNumber = new byte[SerialNumberLength];
            Buffer.BlockCopy(data, 0, SerialNumber, 0, SerialNumberLength);

            // The fields after the serial number sit at offsets 8 to 20: the four STM bytes, the
            // hardware revision, then four bytes for NRF A and four for NRF B.
            int startIndex = SerialNumberLength;

            StmFirmwareRevisionMajor = data[startIndex++];
            StmFirmwareRevisionsMinor = data[startIndex++];
            StmFirmwareBuildNumber = data[startIndex++];
            StmDataFile = data[startIndex++];

            HardwareRevision = data[startIndex++];

            NrfAFirmwareRevisionMajor = data[startIndex++];
            NrfAFirmwareRevisionsMinor = data[startIndex++];
            NrfAFirmwareBuildNumber = data[startIndex++];
            NrfADataFile = data[startIndex++];

            NrfBFirmwareRevisionMajor = data[startIndex++];
            NrfBFirmwareRevisionsMinor = data[startIndex++];
            NrfBFirmwareBuildNumber = data[startIndex++];
            // This is the last byte, index 20, so no increment is needed after it.
            NrfBDataFile = data[startIndex];
        }

        /// <summary>
        /// The field order here must match SetFromByteArray. Throws when SerialNumber is null, for
        /// example on a payload built with the default constructor and never decoded. A serial
        /// number shorter than 8 bytes also fails the copy.
        /// </summary>
        protected override byte[] ToByteArray()
        {
            byte[] payload = new byte[PacketLength];

            Buffer.BlockCopy(SerialNumber, 0, payload, 0, SerialNumberLength);

            int index = SerialNumberLength;

            payload[index++] = StmFirmwareRevisionMajor;
            payload[index++] = StmFirmwareRevisionsMinor;
            payload[index++] = StmFirmwareBuildNumber;
            payload[index++] = StmDataFile;
            payload[index++] = HardwareRevision;

            payload[index++] = NrfAFirmwareRevisionMajor;
            payload[index++] = NrfAFirmwareRevisionsMinor;
            payload[index++] = NrfAFirmwareBuildNumber;
            payload[index++] = NrfADataFile;

            payload[index++] = NrfBFirmwareRevisionMajor;
            payload[index++] = NrfBFirmwareRevisionsMinor;
            payload[index++] = NrfBFirmwareBuildNumber;
            payload[index] = NrfBDataFile;

            return payload;
        }

        /// <summary>
        /// The NRF A and NRF B build numbers are not included in this text, and the data file bytes
        /// are shown in decimal rather than hex.
        /// </summary>
        public override string ToString()
        {
            return
                "SerialNumberResponsePayload: " +
                "{SerialNumber: " + BitConverter.ToString(SerialNumber) +
                ", StmFirmwareRevisionMajor: " + string.Format("0x{0:X2}", StmFirmwareRevisionMajor) +
                ", StmFirmwareRevisionsMinor: " + string.Format("0x{0:X2}", StmFirmwareRevisionsMinor) +
                ", StmFirmwareBuildNumber: " + string.Format("0x{0:X2}", StmFirmwareBuildNumber) +
                ", StmDataFile: " + string.Format("'{0}'", StmDataFile) +
                ", HardwareRevision: " + string.Format("0x{0:X2}", HardwareRevision) +
                ", NrfAFirmwareRevisionMajor: " + string.Format("0x{0:X2}", NrfAFirmwareRevisionMajor) +
                ", NrfAFirmwareRevisionsMinor: " + string.Format("0x{0:X2}", NrfAFirmwareRevisionsMinor) +
                ", NrfADataFile: " + string.Format("'{0}'", NrfADataFile) +
                ", NrfBFirmwareRevisionMajor: " + string.Format("0x{0:X2}", NrfBFirmwareRevisionMajor) +
                ", NrfBFirmwareRevisionsMinor: " + string.Format("0x{0:X2}", NrfBFirmwareRevisionsMinor) +
                ", NrfBDataFile: " + string.Format("'{0}'", NrfBDataFile) +
                "}";
        }
    }
}
