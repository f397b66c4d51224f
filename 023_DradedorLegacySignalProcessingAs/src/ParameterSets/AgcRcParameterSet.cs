/*
 * Lays out one parameter block as a Bank whose fields are all created in the constructor, in a
 * fixed sequence. It starts with a byte array and seven unsigned coefficient fields added directly
 * to this Bank. Then comes a run of child Banks. Each child Bank gathers a few small fields and is
 * followed by an UnsignedIntFieldInterpreter built on that same child Bank. Sdm and a Crc4Checksum
 * are added directly between the groups. Every member is readonly, so the set of field objects is
 * fixed once the constructor returns.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;

    /// <summary>
    /// Passing parent to the base constructor attaches this block under another Bank, just as the
    /// constructor attaches its own child Banks to this one.
    /// </summary>
    internal class AgcRcParameterSet : Bank
    {
        public readonly ByteArrayField GainLookupTable;
        public readonly UnsignedIntField FastPeakDetectorReleaseCoefficient;
        public readonly UnsignedIntField FastPeakDetectorAttackCoefficient;
        public readonly UnsignedIntField FastPeakDetectorGainCoefficient;
        public readonly UnsignedIntField SlowPeakDetectorReleaseCoefficient;
        public readonly UnsignedIntField SlowPeakDetectorAttackCoefficient;
        public readonly UnsignedIntField SlowPeakDetectorGainCoefficient;
        public readonly UnsignedIntField AverageDetectorGainCoefficient;
        /// <summary>
        /// Built on the same child Bank as the six BoolFields and Grp declared after it, which is
        /// why it is declared beside them.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter AgcConfig;
        public readonly UnsignedIntField Grp;
        public readonly BoolField EnableFastPeakDetector;
        public readonly BoolField EnableSlowPeakDetector;
        public readonly BoolField Bit8SlowDetectorGainCoefficient;
        public readonly BoolField Bit8FastDetectorGainCoefficient;
        public readonly BoolField Sw_vol_thrz;
        public readonly BoolField Sw_active;
        /// <summary>
        /// Def_vol and Def_vol_ are different objects: Def_vol is the interpreter built on the
        /// child Bank that holds Step_vol and Def_vol_, while Def_vol_ is one field inside it, so
        /// swapping the names targets something else.
        /// </summary>
        public readonly UnsignedIntFieldInterpreter Def_vol;
        public readonly UnsignedIntField Step_vol, Def_vol_;
        public readonly UnsignedIntFieldInterpreter Def_thr;
        public readonly UnsignedIntField Step_thr, Def_thr_;
        public readonly UnsignedIntFieldInterpreter A_vol;
        /// <summary>
        /// Dont_care_7_6 through Dont_care_1_0 each take the first 2-wide slot of their child Bank,
        /// ahead of the 6-wide A_ or K_ field, so removing one changes what that Bank holds.
        /// </summary>
        public readonly UnsignedIntField Dont_care_7_6, A_vol_;
        public readonly UnsignedIntFieldInterpreter K_vol;
        public readonly UnsignedIntField Dont_care_5_4, K_vol_;
        public readonly UnsignedIntFieldInterpreter A_thr;
        public readonly UnsignedIntField Dont_care_3_2, A_thr_;
        public readonly UnsignedIntFieldInterpreter K_thr;
        public readonly UnsignedIntField Dont_care_1_0, K_thr_;
        public readonly UnsignedIntField Sdm;
        public readonly UnsignedIntFieldInterpreter RcConfig1;
        public readonly BoolField Eas;
        public readonly BoolField Ok;
        public readonly BoolField Warn;
        public readonly BoolField Ledprog;
        public readonly BoolField LedOn;
        public readonly UnsignedIntField BeepType;
        public readonly UnsignedIntFieldInterpreter RcConfig2;
        public readonly BoolField Sdmp;
        public readonly BoolField Prep;
        public readonly BoolField Std_HFdata;
        public readonly BoolField Scaled_thr;
        public readonly BoolField Scaled_vol;
        public readonly BoolField Led_ok;
        public readonly BoolField Led_warn;
        public readonly UnsignedIntFieldInterpreter RcConfig3;
        public readonly BoolField Lowbatt_blk;
        public readonly BoolField Input_ov;
        public readonly UnsignedIntField Input_perm;
        /// <summary>
        /// blank is internal, unlike its neighbours, and is the first field added to the e3 Bank.
        /// </summary>
        internal readonly UnsignedIntField blank;
        public readonly Crc4Checksum CheckSum;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AgcRcParameterSet"/> class.
        /// </summary>
        /// <param name="parent">Parent bank.</param>
        public AgcRcParameterSet(Bank parent) : base(parent)
        {
            // Created first and directly on this Bank, before any child Bank exists.
            GainLookupTable = new ByteArrayField(this, 128);
            FastPeakDetectorReleaseCoefficient = new UnsignedIntField(this, 8);
            FastPeakDetectorAttackCoefficient = new UnsignedIntField(this, 8);
            FastPeakDetectorGainCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorReleaseCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorAttackCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorGainCoefficient = new UnsignedIntField(this, 8);
            AverageDetectorGainCoefficient = new UnsignedIntField(this, 8);
            // The fields of e are created in the reverse of their declaration order above,
            // Sw_active first and EnableFastPeakDetector last, and the Bank receives them in
            // creation order.
            var e = new Bank(this);
            Sw_active = new BoolField(e);
            Sw_vol_thrz = new BoolField(e);
            Bit8FastDetectorGainCoefficient = new BoolField(e);
            Bit8SlowDetectorGainCoefficient = new BoolField(e);
            EnableSlowPeakDetector = new BoolField(e);
            EnableFastPeakDetector = new BoolField(e);
            Grp = new UnsignedIntField(e, 2);
            // Created after every field of e, so the group is complete when the interpreter is
            // built on it; moving this line up changes what e holds at that moment.
            AgcConfig = new UnsignedIntFieldInterpreter(e, true);
            // f1 to f6 repeat one pattern: a 2-wide field, then a 6-wide field (2 + 6 = 8), then
            // an interpreter on the same child Bank.
            var f1 = new Bank(this);
            Step_vol = new UnsignedIntField(f1, 2);
            Def_vol_ = new UnsignedIntField(f1, 6);
            Def_vol = new UnsignedIntFieldInterpreter(f1, true);
            var f2 = new Bank(this);
            Step_thr = new UnsignedIntField(f2, 2);
            Def_thr_ = new UnsignedIntField(f2, 6);
            Def_thr = new UnsignedIntFieldInterpreter(f2, true);
            var f3 = new Bank(this);
            Dont_care_7_6 = new UnsignedIntField(f3, 2);
            A_vol_ = new UnsignedIntField(f3, 6);
            A_vol = new UnsignedIntFieldInterpreter(f3, true);
            var f4 = new Bank(this);
            Dont_care_5_4 = new UnsignedIntField(f4, 2);
            K_vol_ = new UnsignedIntField(f4, 6);
            K_vol = new UnsignedIntFieldInterpreter(f4, true);
            var f5 = new Bank(this);
            Dont_care_3_2 = new UnsignedIntField(f5, 2);
            A_thr_ = new UnsignedIntField(f5, 6);
            A_thr = new UnsignedIntFieldInterpreter(f5, true);
            var f6 = new Bank(this);
            Dont_care_1_0 = new UnsignedIntField(f6, 2);
            K_thr_ = new UnsignedIntField(f6, 6);
            K_thr = new UnsignedIntFieldInterpreter(f6, true);
            // Added straight to this Bank rather than to a child group, so it falls between the f6
            // and e2 groups.
            Sdm = new UnsignedIntField(this, 8, 84);
            var e2 = new Bank(this);
            Eas = new BoolField(e2);
            Ok = new BoolField(e2);
            Warn = new BoolField(e2);
            Ledprog = new BoolField(e2);
            LedOn = new BoolField(e2);
            // BeepType follows the five BoolFields of e2 and is passed 3 where the other fields
            // here get their width.
            BeepType = new UnsignedIntField(e2, 3);
            RcConfig1 = new UnsignedIntFieldInterpreter(e2, true);
            var e3 = new Bank(this);
            blank = new UnsignedIntField(e3, 1);
            Sdmp = new BoolField(e3);
            Prep = new BoolField(e3);
            // The only BoolField here given a second argument, true; the others use the
            // one-argument form.
            Std_HFdata = new BoolField(e3, true);
            Scaled_thr = new BoolField(e3);
            Scaled_vol = new BoolField(e3);
            Led_ok = new BoolField(e3);
            Led_warn = new BoolField(e3);
            RcConfig2 = new UnsignedIntFieldInterpreter(e3, true);
            // Created after e3 and before e4, so it sits between those two groups in creation
            // order; its arguments are passed as given.
            CheckSum = new Crc4Checksum(this, 128, 18, 3, 5, true);
            var e4 = new Bank(this);
            Lowbatt_blk = new BoolField(e4);
            Input_ov = new BoolField(e4);
            // Like Sdm, Input_perm takes a third argument. It is the last field before RcConfig3
            // is built on e4.
            Input_perm = new UnsignedIntField(e4, 2, 3);
            RcConfig3 = new UnsignedIntFieldInterpreter(e4, true);
        }
    }
}
