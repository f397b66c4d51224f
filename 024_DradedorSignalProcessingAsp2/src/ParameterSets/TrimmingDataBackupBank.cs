/*
 * Maps a backup image of trimming data onto named fields: revision and processor id, trim values,
 * firmware versions, a key block, manufacturer and calibration byte blocks, microphone weights,
 * and one update data and flag pair per firmware unit. The parameterless constructor builds the
 * whole layout in sequence as a root bank with no parent. It inserts unnamed gaps through
 * IncreaseSize and creates a CRC-16-CCITT checksum last. The image constructor runs that layout
 * first and only then loads the bytes, so every field exists before SetFromImage is called.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    public class TrimmingDataBackupBank : Bank
    {
        public readonly UnsignedIntField Revision;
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
        /// Passing null makes this a top-level bank, unlike the parameter sets, which take a
        /// parent.
        /// </summary>
        public TrimmingDataBackupBank() : base(null)
        {
            Revision = new UnsignedIntField(this, 8);

            // These three 8-size banks follow Revision directly and are read only through
            // ProcessorId, not as fields of their own.
            IBank revisionMSB = new Bank(this, 8);
            IBank revisionInteger = new Bank(this, 8);
            IBank revisionLSB = new Bank(this, 8);

            // The parts are passed as revisionLSB, revisionInteger, revisionMSB, the reverse of
            // their creation order; this argument order defines how ProcessorId combines them.
            IBank revisionFull = new CompoundBank(revisionLSB, revisionInteger, revisionMSB);
            ProcessorId = new UnsignedIntFieldInterpreter(revisionFull, true);
            TrBias = new UnsignedIntField(this, 8);
            // The 5 + 1 gap plus the 8-size TrBias and the 2-size Tk add up to 8 + 6 + 2 = 16. The
            // gap of 3 that follows plus the 5-size CompThr add another 8.
            IncreaseSize(5 + 1);
            Tk = new UnsignedIntField(this, 2);
            IncreaseSize(3);
            CompThr = new UnsignedIntField(this, 5);
            WmFwVer = new UnsignedIntField(this, 24);

            // The 128-size key block is reachable only as raw bytes, through an interpreter over
            // its own sub-bank.
            KeyWmEncr = new ByteArrayInterpreter(new Bank(this, 128), true);

            // DspFwVer is 8 wide, while WmFwVer and the eight Sm firmware versions are 24 wide.
            DspFwVer = new UnsignedIntField(this, 8);
            Sm1FwVer = new UnsignedIntField(this, 24);
            Sm2FwVer = new UnsignedIntField(this, 24);
            Sm3FwVer = new UnsignedIntField(this, 24);
            Sm4FwVer = new UnsignedIntField(this, 24);
            Sm5FwVer = new UnsignedIntField(this, 24);
            Sm6FwVer = new UnsignedIntField(this, 24);
            Sm7FwVer = new UnsignedIntField(this, 24);
            Sm8FwVer = new UnsignedIntField(this, 24);

            // Mftr and CalibTables, like the key, are plain byte blocks of 768 and 1072 in their
            // own sub-banks rather than typed fields.
            Mftr = new ByteArrayInterpreter(new Bank(this, 768), true);
            // Both microphone weights use one signed fixed-point format built here with arguments
            // 24 and 1, not one of the predefined formats.
            MicWeightFront = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0, true);
            MicWeightBack = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0, true);
            InputPreamps = new UnsignedIntField(this, 24);
            CalibTables = new ByteArrayInterpreter(new Bank(this, 1072), true);
            // Ten pairs follow, for Wm, Dsp and Sm1 to Sm8. Each pair is a 24-size data field, a 5
            // + 2 gap and one flag, adding 24 + 7 + 1 = 32. Editing one pair without the others
            // breaks that repeating pattern.
            UpdateDataWm = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoWm = new BoolField(this);
            UpdateDataDsp = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoDsp = new BoolField(this);
            UpdateDataSm1 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm1 = new BoolField(this);
            UpdateDataSm2 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm2 = new BoolField(this);
            UpdateDataSm3 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm3 = new BoolField(this);
            UpdateDataSm4 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm4 = new BoolField(this);
            UpdateDataSm5 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm5 = new BoolField(this);
            UpdateDataSm6 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm6 = new BoolField(this);
            UpdateDataSm7 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm7 = new BoolField(this);
            UpdateDataSm8 = new UnsignedIntField(this, 24);
            IncreaseSize(5 + 2);
            UpdateInfoSm8 = new BoolField(this);
            // The trailing 416 has no fields. After it, a CRC-16-CCITT checksum is created with
            // polynomial 0x1021, start value 0xFFFF, and 0 and 382 as its range arguments.
            IncreaseSize(416);

            // checksum
            new Crc16CcittChecksum(this, 0, 382, 0x1021, 0xFFFF);
        }

        /// <summary>
        /// Chaining to the parameterless constructor builds every field first, so SetFromImage has
        /// the full layout to fill.
        /// </summary>
        public TrimmingDataBackupBank(byte[] image) : this()
        {
            SetFromImage(image, true);
        }
    }
}
