/*
 * Describes an AGC and RC parameter block as fields attached to a Bank, in the order the
 * constructor creates them. The order is a gain lookup table, seven 8-bit detector coefficients, a
 * run of child Banks, a preset Sdm value, a Crc4Checksum and a last child Bank. Each child Bank
 * gathers flags and narrow integer fields. An UnsignedIntFieldInterpreter, created on that same
 * child Bank after its fields, offers the group as one unsigned value.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    internal class AgcRcParameterSet : Bank
    {
        #region Fields

        // Block 1
        public readonly ByteArrayField GainLookupTable;

        // Block 2
        public readonly UnsignedIntField FastPeakDetectorReleaseCoefficient;
        public readonly UnsignedIntField FastPeakDetectorAttackCoefficient;
        public readonly UnsignedIntField FastPeakDetectorGainCoefficient;

        public readonly UnsignedIntField SlowPeakDetectorReleaseCoefficient;
        public readonly UnsignedIntField SlowPeakDetectorAttackCoefficient;
        public readonly UnsignedIntField SlowPeakDetectorGainCoefficient;
        public readonly UnsignedIntField AverageDetectorGainCoefficient;

        // Block 3
        public readonly UnsignedIntFieldInterpreter AgcConfig;
        /// <summary>
        /// The flags listed above Grp are created in the reverse order in the constructor, with
        /// Sw_active first and Grp last. The constructor order, not this list, is the order they
        /// are attached to the child Bank.
        /// </summary>
        public readonly UnsignedIntField Grp;
        public readonly BoolField EnableFastPeakDetector;
        public readonly BoolField EnableSlowPeakDetector;
        public readonly BoolField Bit8SlowDetectorGainCoefficient;
        public readonly BoolField Bit8FastDetectorGainCoefficient;
        public readonly BoolField Sw_vol_thrz;
        public readonly BoolField Sw_active;

        // Block 4
        public readonly UnsignedIntFieldInterpreter Def_vol;
        public readonly UnsignedIntField Step_vol;
        public readonly UnsignedIntField Def_vol_;

        // Block 5
        public readonly UnsignedIntFieldInterpreter Def_thr;
        public readonly UnsignedIntField Step_thr;
        public readonly UnsignedIntField Def_thr_;

        // Block 6
        public readonly UnsignedIntFieldInterpreter A_vol;
        /// <summary>
        /// Each A_vol, K_vol, A_thr and K_thr group pairs a 2-bit Dont_care field, created first,
        /// with a 6-bit value field. The Dont_care fields are built with a width like any other
        /// field, so they still take part in their group.
        /// </summary>
        public readonly UnsignedIntField Dont_care_7_6;
        public readonly UnsignedIntField A_vol_;

        // Block 7
        public readonly UnsignedIntFieldInterpreter K_vol;
        public readonly UnsignedIntField Dont_care_5_4;
        public readonly UnsignedIntField K_vol_;

        // Block 8
        public readonly UnsignedIntFieldInterpreter A_thr;
        public readonly UnsignedIntField Dont_care_3_2;
        public readonly UnsignedIntField A_thr_;

        // Block 9
        public readonly UnsignedIntFieldInterpreter K_thr;
        public readonly UnsignedIntField Dont_care_1_0;
        public readonly UnsignedIntField K_thr_;

        // Block 10
        public readonly UnsignedIntField Sdm;

        // Block 11
        public readonly UnsignedIntFieldInterpreter RcConfig1;
        public readonly BoolField Eas;
        public readonly BoolField Ok;
        public readonly BoolField Warn;
        public readonly BoolField Ledprog;
        public readonly BoolField LedOn;
        public readonly UnsignedIntField BeepType;

        // Block 12
        public readonly UnsignedIntFieldInterpreter RcConfig2;
        public readonly BoolField Sdmp;
        public readonly BoolField Prep;
        public readonly BoolField Std_HFdata;
        public readonly BoolField Scaled_thr;
        public readonly BoolField Scaled_vol;
        public readonly BoolField Led_ok;
        public readonly BoolField Led_warn;

        // Block 13
        internal readonly UnsignedIntField blank;
        public readonly Crc4Checksum CheckSum;

        // Block 14
        public readonly UnsignedIntFieldInterpreter RcConfig3;
        public readonly BoolField Lowbatt_blk;
        public readonly BoolField Input_ov;
        public readonly UnsignedIntField Input_perm;

        #endregion
        #region Constructors


        /// <summary>
        /// Builds the layout as a fixed sequence of statements. Fields created on this attach
        /// directly, while each new Bank(this) starts a child group. That group's fields and
        /// interpreter are created together before the next group begins.
        /// </summary>
        public AgcRcParameterSet(Bank parent) : base(parent)
        {
            GainLookupTable = new ByteArrayField(this, 128, null, true);


            // The seven detector coefficients are each 8 bits wide and attach directly to this
            // bank, between the gain table and the first child Bank.
            FastPeakDetectorReleaseCoefficient = new UnsignedIntField(this, 8);
            FastPeakDetectorAttackCoefficient = new UnsignedIntField(this, 8);
            FastPeakDetectorGainCoefficient = new UnsignedIntField(this, 8);

            SlowPeakDetectorReleaseCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorAttackCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorGainCoefficient = new UnsignedIntField(this, 8);
            AverageDetectorGainCoefficient = new UnsignedIntField(this, 8);

            Bank agcConstantsBank = new Bank(this);
            Sw_active = new BoolField(agcConstantsBank);
            Sw_vol_thrz = new BoolField(agcConstantsBank);
            Bit8FastDetectorGainCoefficient = new BoolField(agcConstantsBank);
            Bit8SlowDetectorGainCoefficient = new BoolField(agcConstantsBank);
            EnableSlowPeakDetector = new BoolField(agcConstantsBank);
            EnableFastPeakDetector = new BoolField(agcConstantsBank);
            Grp = new UnsignedIntField(agcConstantsBank, 2);
            // The interpreter is created only after Sw_active through Grp exist. Every group below
            // follows the same rule: fields first, interpreter last.
            AgcConfig = new UnsignedIntFieldInterpreter(agcConstantsBank);

            Bank defVolBank = new Bank(this);
            Step_vol = new UnsignedIntField(defVolBank, 2);
            Def_vol_ = new UnsignedIntField(defVolBank, 6);
            Def_vol = new UnsignedIntFieldInterpreter(defVolBank);

            Bank defThrBank = new Bank(this);
            Step_thr = new UnsignedIntField(defThrBank, 2);
            Def_thr_ = new UnsignedIntField(defThrBank, 6);
            Def_thr = new UnsignedIntFieldInterpreter(defThrBank);

            Bank AVolBank = new Bank(this);
            Dont_care_7_6 = new UnsignedIntField(AVolBank, 2);
            A_vol_ = new UnsignedIntField(AVolBank, 6);
            A_vol = new UnsignedIntFieldInterpreter(AVolBank);

            Bank KVolBank = new Bank(this);
            Dont_care_5_4 = new UnsignedIntField(KVolBank, 2);
            K_vol_ = new UnsignedIntField(KVolBank, 6);
            K_vol = new UnsignedIntFieldInterpreter(KVolBank);

            Bank AThrBank = new Bank(this);
            Dont_care_3_2 = new UnsignedIntField(AThrBank, 2);
            A_thr_ = new UnsignedIntField(AThrBank, 6);
            A_thr = new UnsignedIntFieldInterpreter(AThrBank);

            Bank KThrBank = new Bank(this);
            Dont_care_1_0 = new UnsignedIntField(KThrBank, 2);
            K_thr_ = new UnsignedIntField(KThrBank, 6);
            K_thr = new UnsignedIntFieldInterpreter(KThrBank);

            // Sdm is created directly on this bank rather than in a child Bank, with 0b01010100
            // passed as its preset value.
            Sdm = new UnsignedIntField(this, 8, 0b01010100);

            Bank rcConfig1Bank = new Bank(this);
            Eas = new BoolField(rcConfig1Bank);
            Ok = new BoolField(rcConfig1Bank);
            Warn = new BoolField(rcConfig1Bank);
            Ledprog = new BoolField(rcConfig1Bank);
            LedOn = new BoolField(rcConfig1Bank);
            BeepType = new UnsignedIntField(rcConfig1Bank, 3);
            RcConfig1 = new UnsignedIntFieldInterpreter(rcConfig1Bank);

            Bank rcConfig2Bank = new Bank(this);
            blank = new UnsignedIntField(rcConfig2Bank, 1, 0);
            Sdmp = new BoolField(rcConfig2Bank);
            Prep = new BoolField(rcConfig2Bank);
            // Std_HFdata is the only flag in this group created with true as a second argument.
            Std_HFdata = new BoolField(rcConfig2Bank, true);
            Scaled_thr = new BoolField(rcConfig2Bank);
            Scaled_vol = new BoolField(rcConfig2Bank);
            Led_ok = new BoolField(rcConfig2Bank);
            Led_warn = new BoolField(rcConfig2Bank);
            RcConfig2 = new UnsignedIntFieldInterpreter(rcConfig2Bank);

            // The checksum attaches directly to this bank after the RcConfig2 group and before the
            // RcConfig3 group. Its numeric arguments are passed as given.
            CheckSum = new Crc4Checksum(this, 128, 18, 3, 5, true);

            Bank rcConfig3Bank = new Bank(this);
            Lowbatt_blk = new BoolField(rcConfig3Bank);
            Input_ov = new BoolField(rcConfig3Bank);
            // Input_perm is preset to 0b011, which is 3 and fits its 2 bits. It completes the
            // RcConfig3 group of two flags and this field.
            Input_perm = new UnsignedIntField(rcConfig3Bank, 2, 0b011);
            RcConfig3 = new UnsignedIntFieldInterpreter(rcConfig3Bank);
        }

        #endregion
    }
}
