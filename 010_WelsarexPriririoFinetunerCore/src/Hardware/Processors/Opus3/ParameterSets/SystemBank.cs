/*
 * Converts the 32-byte EEPROM system bank to and from properties. Bytes 0–2 hold the processor id
 * and bytes 3–4 the enabled-command mask, both low byte first. Byte 5 is the packed configuration,
 * byte 6 an XOR checksum of bytes 0–5, and byte 7 the program. Bytes 8–15 hold volumes, bytes
 * 16–23 thresholds, byte 24 a second XOR checksum over bytes 7–23, and bytes 25–31 zero padding.
 * SetFromImage parses this layout and recomputes each checksum from the properties it has just
 * set, comparing it with the stored byte.
 */
using System;
using System.Collections.Generic;


namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets
{
    public class SystemBank : ByteParameter
    {
        private const int SystemBankLength = 32;

        public const int NumberOfBanks = 8;

        /// <summary>EEPROM address of the system bank.</summary>
        public const int Address = ProcessorOpus3Constants.SystemBankOffset;

        public SystemBank()
            : base(SystemBankLength)
        {
        }

        #region Primary Parameters

        public int ProcessorId { get; set; }
        /// <summary>
        /// Bits 0–7 are the command flags exposed as properties below, and bits 8–15 enable
        /// switching to programs 0–7.
        /// </summary>
        public ushort EnabledCommands { get; set; }

        public bool VolumeUp
        {
            get => GetCommandState(0);
            set => SetCommandState(0, value);
        }

        public bool VolumeDown
        {
            get => GetCommandState(1);
            set => SetCommandState(1, value);
        }

        public bool SensitivityDown
        {
            get => GetCommandState(2);
            set => SetCommandState(2, value);
        }

        public bool SensitivityUp
        {
            get => GetCommandState(3);
            set => SetCommandState(3, value);
        }

        public bool SetVolumeAndSensitivityToDefaultValues
        {
            get => GetCommandState(4);
            set => SetCommandState(4, value);
        }

        public bool ActivateMicrophone
        {
            get => GetCommandState(5);
            set => SetCommandState(5, value);
        }

        public bool ActivateTelecoil
        {
            get => GetCommandState(6);
            set => SetCommandState(6, value);
        }

        public bool ActivateMicrophoneTelecoilMix
        {
            get => GetCommandState(7);
            set => SetCommandState(7, value);
        }

        public bool GetSwitchToProgram(int program)
        {
            // Program n uses bit 8+n, e.g. program 3 gives mask 0x0800. Valid programs are 0–7;
            // for program 8 the shifted bit falls outside the ushort, the mask becomes 0, and the
            // result is false.
            var mask = (ushort) (1 << (8 + program));
            return (EnabledCommands & mask) != 0;
        }

        public void SetSwitchToProgram(int program, bool value)
        {
            // Uses the same bit mapping as GetSwitchToProgram, and setting or clearing touches
            // only that one bit.
            var mask = (ushort) (1 << (8 + program));
            if (value)
                EnabledCommands |= mask;
            else
                EnabledCommands &= (ushort) ~mask;
        }

        /// <summary>
        /// Reads bit id of EnabledCommands; the eight command properties above use ids 0–7.
        /// </summary>
        private bool GetCommandState(int id)
        {
            var mask = (ushort) (1 << id);
            return (EnabledCommands & mask) != 0;
        }

        private void SetCommandState(int id, bool value)
        {
            var mask = (ushort) (1 << id);
            if (value)
                EnabledCommands |= mask;
            else
                EnabledCommands &= (ushort) ~mask;
        }

        public bool ProcessorConfigurationThrLocGlobz { get; set; }

        public bool ProcessorConfigurationVolLocGlobz { get; set; }

        public bool ProcessorConfigurationWmRczUser { get; set; }

        public bool ProcessorConfigurationEnUser { get; set; }

        public bool ProcessorConfigurationNov { get; set; }

        /// <summary>
        /// Stored in the low bits of the configuration byte, but SetProcessorConfig reads back only
        /// value &amp; 0x03. Values outside 0–3 therefore set higher bits that do not round-trip,
        /// e.g. 8 would read back as side 0 with the Nov flag set.
        /// </summary>
        public int ProcessorConfigurationSide { get; set; }

        public byte Program { get; set; }

        /// <summary>
        /// 8 volume values 
        /// </summary>
        public int[] Volumes { get; private set; }

        /// <summary>
        /// 8 threshold values
        /// </summary>
        public int[] Thresholds { get; private set; }
        #endregion

        protected override byte[] Assemble()
        {
            // Bytes are appended in layout order. ChecksumA and ChecksumB are computed from the
            // current properties, not from the list being built.
            var image = new List<byte>();
            image.Add(ProcIdLow());
            image.Add(ProcIdMidLow());
            image.Add(ProcIdHigh());
            image.Add(EnCmdsLow());
            image.Add(EnCmdsHigh());
            image.Add(ProcConfig());
            image.Add(ChecksumA());
            image.Add(Program);

            for (var i = 0; i < 8; i++)
                image.Add((byte) Volumes[i]);

            for (var i = 0; i < 8; i++)
                image.Add((byte) Thresholds[i]);

            image.Add(ChecksumB());
            // Bytes 25–31 are zero padding: 8 header bytes, 16 level bytes and checksum B make 25.
            for (var i = 25; i <= 31; i++)
                image.Add(0x00);

            var res = image.ToArray();
            if (res.Length != SystemBankLength)
                throw new Exception("Assembly Error");

            return res;
        }

        public override void SetFromImage(byte[] image)
        {
            if (image.Length != SystemBankLength)
                throw new ArgumentOutOfRangeException(
                    string.Format("DeviceDescriptor class implementation assumes image size {2} while the image contains {1} bytes for {0}",
                        GetType().Name, image.Length, SystemBankLength));
            // offset advances one byte per field, in the same order Assemble writes them.
            var offset = 0;
            // The processor id is little-endian: bytes 03 02 01 give 0x010203.
            ProcessorId =  + image[offset++];
            ProcessorId |= image[offset++] << 8;
            ProcessorId |= image[offset++] << 16;

            EnabledCommands = image[offset++];
            EnabledCommands |= (ushort) (image[offset++] << 8);

            SetProcessorConfig(image[offset++]);
            // Checksum A is recomputed from the properties just set from bytes 0–5. A mismatch
            // throws with those properties already overwritten.
            if (ChecksumA() != image[offset++])
                throw new ArgumentException("Checksum A does not apply for " + GetType().Name);

            Program = image[offset++];

            for (var i = 0; i < 8; i++)
                Volumes[i] = image[offset++];

            for (var i = 0; i < 8; i++)
                Thresholds[i] = image[offset++];

            // Bytes 25–31 are neither read nor checked.
            if (ChecksumB() != image[offset++])
                throw new ArgumentException("Checksum B does not apply for " + GetType().Name);
        }

        private byte ProcIdLow()
        {
            return (byte) (ProcessorId & 0xFF);
        }

        private byte ProcIdMidLow()
        {
            return (byte) ((ProcessorId & 0xFF00) >> 8);
        }

        private byte ProcIdHigh()
        {
            return (byte) ((ProcessorId & 0xFF0000) >> 16);
        }

        private byte EnCmdsLow()
        {
            return (byte) (EnabledCommands & 0xFF);
        }

        private byte EnCmdsHigh()
        {
            return (byte) ((EnabledCommands & 0xFF00) >> 8);
        }


        private byte ProcConfig()
        {
            // The side value sits in the low bits, bit 2 is not set by any flag, and the five
            // flags occupy bits 3–7.
            var value = (byte) ProcessorConfigurationSide;
            if (ProcessorConfigurationNov)
                value |= 1 << 3;

            if (ProcessorConfigurationEnUser)
                value |= 1 << 4;

            if (ProcessorConfigurationWmRczUser)
                value |= 1 << 5;

            if (ProcessorConfigurationVolLocGlobz)
                value |= 1 << 6;

            if (ProcessorConfigurationThrLocGlobz)
                value |= 1 << 7;

            return value;
        }

        private void SetProcessorConfig(byte value)
        {
            ProcessorConfigurationSide = value & 0x03;
            ProcessorConfigurationNov = (value & (1 << 3)) != 0;
            ProcessorConfigurationEnUser = (value & (1 << 4)) != 0;
            ProcessorConfigurationWmRczUser = (value & (1 << 5)) != 0;
            ProcessorConfigurationVolLocGlobz = (value & (1 << 6)) != 0;
            ProcessorConfigurationThrLocGlobz = (value & (1 << 7)) != 0;
        }

        /// <summary>
        /// Return XOR-sum for Checksum A (processor id, enabled commands and configuration)
        /// </summary>
        /// <returns>XOR-Sum of Checksum A</returns>
        public byte ChecksumA()
        {
            // XOR of the six bytes 0–5 as Assemble produces them. For example, id 0x010203,
            // commands 0x00FF and config 0 give 03^02^01^FF^00^00 = 0xFF.
            return (byte) (ProcIdLow() ^ ProcIdMidLow() ^ ProcIdHigh() ^ EnCmdsLow() ^ EnCmdsHigh() ^
                           ProcConfig());
        }

        /// <summary>
        /// Return XOR-sum of checksum B (program, volumes and thresholds)
        /// </summary>
        /// <returns>XOR-sum of checksum B</returns>
        public byte ChecksumB()
        {
            // Each volume and threshold is truncated to its low byte, matching what Assemble
            // stores.
            byte value = Program;

            for (var i = 0; i < 8; i++)
                value ^= (byte) Volumes[i];

            for (var i = 0; i < 8; i++)
                value ^= (byte) Thresholds[i];

            // The result is XOR-ed with 0x72, so an all-zero program, volume and threshold block
            // gives 0x72, not 0.
            return (byte) (value ^ 0x72);
        }
    }
}
