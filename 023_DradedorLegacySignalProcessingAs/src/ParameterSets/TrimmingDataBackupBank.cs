/*
 * Describes a fixed binary layout for a trimming-data backup. It holds a revision, a processor id,
 * trim values and firmware versions for WM, DSP and SM1 to SM8. It adds an encryption key,
 * manufacturing and calibration blocks, microphone weights, per-unit update data and flags,
 * reserved space and a CRC-16 CCITT checksum. The parameterless constructor creates every field
 * with this bank as parent, in order, and IncreaseSize calls leave gaps between them. The image
 * constructor first builds that layout and then loads values from a byte image.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Top-level bank: the base is given a null parent.
    /// </summary>
    public class TrimmingDataBackupBank : Bank
    {
       	public readonly UnsignedIntField Revision;
        /// <summary>
        /// ProcessorId is not a field of this bank directly but an interpreter over three sub-banks
        /// joined into one value.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter ProcessorId;
        public readonly UnsignedIntField TrBias;
		public readonly UnsignedIntField Tk;
		public readonly UnsignedIntField CompThr;
		public readonly UnsignedIntField WmFwVer;
		public readonly ByteArrayInterpreter KeyWmEncr;        
        public readonly UnsignedIntField DspFwVer;
        public readonly UnsignedIntField Sm1FwVer;
        public readonly UnsignedIntField Sm2FwVer;
        public readonly UnsignedIntField Sm3FwVer;
        public readonly UnsignedIntField Sm4FwVer;
        public readonly UnsignedIntField Sm5FwVer;
        public readonly UnsignedIntField Sm6FwVer;
        public readonly UnsignedIntField Sm7FwVer;
        public readonly UnsignedIntField Sm8FwVer;
        public readonly ByteArrayInterpreter Mftr;
		public readonly FixedPointNumberField MicWeightFront;
		public readonly FixedPointNumberField MicWeightBack;
		public readonly UnsignedIntField InputPreamps;
		public readonly ByteArrayInterpreter CalibTables;
		public readonly UnsignedIntField UpdateDataWm;
		public readonly BoolField UpdateInfoWm;
		public readonly UnsignedIntField UpdateDataDsp;
		public readonly BoolField UpdateInfoDsp;
		public readonly UnsignedIntField UpdateDataSm1;
		public readonly BoolField UpdateInfoSm1;
		public readonly UnsignedIntField UpdateDataSm2;
		public readonly BoolField UpdateInfoSm2;
		public readonly UnsignedIntField UpdateDataSm3;
		public readonly BoolField UpdateInfoSm3;
		public readonly UnsignedIntField UpdateDataSm4;
		public readonly BoolField UpdateInfoSm4;
		public readonly UnsignedIntField UpdateDataSm5;
		public readonly BoolField UpdateInfoSm5;
		public readonly UnsignedIntField UpdateDataSm6;
		public readonly BoolField UpdateInfoSm6;
		public readonly UnsignedIntField UpdateDataSm7;
		public readonly BoolField UpdateInfoSm7;
		public readonly UnsignedIntField UpdateDataSm8;
		public readonly BoolField UpdateInfoSm8;

        /// <summary>
        /// Adding, removing or reordering any line here moves everything created after it, so the
        /// sequence must match the stored image.
        /// </summary>
        public TrimmingDataBackupBank()
            : base(null)
        {
            Revision = new UnsignedIntField(this, 8);
            // Three 8-size sub-banks are created back to back as the raw storage for ProcessorId.
            var fw_versions1 = new Bank(this, 8);            
			var fw_versions2 = new Bank(this, 8);            
			var fw_versions3 = new Bank(this, 8);            
			// The compound lists the sub-banks last-created first, so fw_versions3 is the leading
			// part of the combined value.
			var fw_versions = new CompoundBank(fw_versions3, fw_versions2, fw_versions1);
			ProcessorId = new UnsignedIntFieldInterpreter(fw_versions, true);
			TrBias = new UnsignedIntField(this, 8);
			// Gap after TrBias; with the 3 below, 8 + 6 + 2 + 3 + 5 gives 24 for the run from
			// TrBias through CompThr.
			IncreaseSize(6);
			Tk = new UnsignedIntField(this, 2);
			IncreaseSize(3);
			CompThr = new UnsignedIntField(this, 5);
			WmFwVer = new UnsignedIntField(this, 24);
			// A 128-size sub-bank is reserved and exposed only as a byte array.
			KeyWmEncr = new ByteArrayInterpreter(new Bank(this, 128), true);
            DspFwVer = new UnsignedIntField(this, 8);
            Sm1FwVer = new UnsignedIntField(this, 24);
            Sm2FwVer = new UnsignedIntField(this, 24);
            Sm3FwVer = new UnsignedIntField(this, 24);
            Sm4FwVer = new UnsignedIntField(this, 24);
            Sm5FwVer = new UnsignedIntField(this, 24);
            Sm6FwVer = new UnsignedIntField(this, 24);
            Sm7FwVer = new UnsignedIntField(this, 24);
            Sm8FwVer = new UnsignedIntField(this, 24);
            // A 768-size sub-bank is exposed as raw bytes, like the key block above.
            Mftr = new ByteArrayInterpreter(new Bank(this, 768), true);

			// Both microphone weights use the same signed fixed-point format, so a change to one
			// usually belongs in both.
			MicWeightFront = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0);
			MicWeightBack = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0);

			InputPreamps = new UnsignedIntField(this, 24);
			// Calibration tables take a 1072-size sub-bank and are read as raw bytes.
			CalibTables = new ByteArrayInterpreter(new Bank(this, 1072), true);
			UpdateDataWm = new UnsignedIntField(this, 24);
			// Each unit gets 24 for data, 7 of padding and a flag; the pattern repeats ten times,
			// for WM, DSP and SM1 to SM8.
			IncreaseSize(7);
			UpdateInfoWm = new BoolField(this);
			UpdateDataDsp = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoDsp = new BoolField(this);
			UpdateDataSm1 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm1 = new BoolField(this);
			UpdateDataSm2 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm2 = new BoolField(this);
			UpdateDataSm3 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm3 = new BoolField(this);
			UpdateDataSm4 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm4 = new BoolField(this);
			UpdateDataSm5 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm5 = new BoolField(this);
			UpdateDataSm6 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm6 = new BoolField(this);
			UpdateDataSm7 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm7 = new BoolField(this);
			UpdateDataSm8 = new UnsignedIntField(this, 24);
			// Padding of the last repeated group, just before the reserved space.
			IncreaseSize(7);
			UpdateInfoSm8 = new BoolField(this);

            // Reserved
            IncreaseSize(13 * 32);
			
            // Checksum
            new Crc16CcittChecksum(this, 0, 382);


		}

        /// <summary>
        /// Chains to the parameterless constructor so that every field exists before SetFromImage
        /// writes values into them.
        /// </summary>
        public TrimmingDataBackupBank(byte[] image): this()
        {
            SetFromImage(image, true);
        }
    }
}
