/*
 * Declares the fixed layout of a root bank (no parent) holding trimming values, firmware versions,
 * key, manufacturer and calibration blocks, and update records for the WM, DSP and eight SM units.
 * Each field is created against this bank in constructor order, and IncreaseSize calls leave
 * unused gaps between them, so the order of statements in the constructor is the layout. A CRC-16
 * checksum object is attached after the last gap.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets {
	public class TrimmingDataBackupBank : Bank {
		public readonly UnsignedIntField Revision;

		/// <summary>
		/// ProcessorId is an interpreter over three separately created 8-wide banks, not a field of
		/// its own.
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

		public TrimmingDataBackupBank()
			: base(null) {
			Revision = new UnsignedIntField(this, 8);

			// The byte banks are created as byte3, byte1, byte0, but the CompoundBank joins them
			// as byte0, byte1, byte3, and no byte2 bank exists; changing either order changes the
			// value read.
			var processorIdByte3 = new Bank(this, 8);
			var processorIdByte1 = new Bank(this, 8);
			var processorIdByte0 = new Bank(this, 8);
			var processorId = new CompoundBank(processorIdByte0, processorIdByte1, processorIdByte3);

			ProcessorId = new UnsignedIntFieldInterpreter(processorId, true);
			TrBias = new UnsignedIntField(this, 8);

			// Unused gap; each IncreaseSize call must stay between the same two fields, or every
			// later field moves.
			IncreaseSize(6);

			Tk = new UnsignedIntField(this, 2);

			IncreaseSize(3);

			CompThr = new UnsignedIntField(this, 5);

			WmFwVer = new UnsignedIntField(this, 24);

			// Raw blocks such as this key, Mftr and CalibTables are fixed-width child Banks
			// exposed through a ByteArrayInterpreter rather than split into fields.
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

			Mftr = new ByteArrayInterpreter(new Bank(this, 768), true);

			// Both microphone weights use the same signed fixed-point format and default to 0.
			MicWeightFront = new FixedPointNumberField(this,
				new SignedFixedPointNumberFormat(3 + 21, 1), 0d, true);
			MicWeightBack = new FixedPointNumberField(this,
				new SignedFixedPointNumberFormat(3 + 21, 1), 0d, true);

			InputPreamps = new UnsignedIntField(this, 24);
			CalibTables = new ByteArrayInterpreter(new Bank(this, 1072), true);

			// Ten identical groups follow, for WM, DSP and SM1–SM8: a 24-wide update data field, a
			// 7-wide gap, and a boolean that defaults to false.
			UpdateDataWm = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoWm = new BoolField(this, false);
			UpdateDataDsp = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoDsp = new BoolField(this, false);
			UpdateDataSm1 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm1 = new BoolField(this, false);
			UpdateDataSm2 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm2 = new BoolField(this, false);
			UpdateDataSm3 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm3 = new BoolField(this, false);
			UpdateDataSm4 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm4 = new BoolField(this, false);
			UpdateDataSm5 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm5 = new BoolField(this, false);
			UpdateDataSm6 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm6 = new BoolField(this, false);
			UpdateDataSm7 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm7 = new BoolField(this, false);
			UpdateDataSm8 = new UnsignedIntField(this, 24);
			IncreaseSize(7);
			UpdateInfoSm8 = new BoolField(this, false);
			IncreaseSize(416);

			// Created after the full layout, including the trailing gap, with the CCITT polynomial
			// 0x1021 and initial value 0xFFFF over the range bounded by 0 and 382; it is not kept
			// in a field.
			new Crc16CcittChecksum(this, 0, 382, 0x1021, 0xFFFF);
		}
	}
}
