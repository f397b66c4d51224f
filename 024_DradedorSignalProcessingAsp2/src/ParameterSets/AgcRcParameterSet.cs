/*
 * Describes the 146-byte AGC and remote-control parameter block as a chain of fields whose
 * positions follow the order in which they are constructed. A 128-byte gain lookup table comes
 * first. Single-byte detector coefficients follow it, then small child banks that split a byte
 * into flag and sub-value fields, each paired with an interpreter built over the whole group. A
 * CRC-4 checksum over the 18 bytes after the table is constructed between the second and third
 * remote-control groups. LoadForCalculations builds a parentless instance and fills it from a raw
 * image, and AVol and KVol expose the six-bit volume parts.
 */
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.SignalProcessing.Asp2.Utility;
using Dradedor.SignalProcessing.Asp2.Image;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    /// <seealso cref="Dradedor.SignalProcessing.Asp2.Banks.Bank" />
    public class AgcRcParameterSet : Banks.Bank
    {
        #region Part 1 of the dsp_agc_rc_par data structure

        /// <summary>
        /// Occupies bytes 0 to 127, so the checksum range that starts at byte 128 begins right
        /// after it.
        /// </summary>
        internal readonly ByteArrayField GainLookupTable;
        internal readonly UnsignedIntField FastPeakDetectorReleaseCoefficient;
        internal readonly UnsignedIntField FastPeakDetectorAttackCoefficient;
        internal readonly UnsignedIntField FastPeakDetectorGainCoefficient;
        internal readonly UnsignedIntField SlowPeakDetectorReleaseCoefficient;
        internal readonly UnsignedIntField SlowPeakDetectorAttackCoefficient;
        internal readonly UnsignedIntField SlowPeakDetectorGainCoefficient;
        internal readonly UnsignedIntField AverageDetectorGainCoefficient;
        /// <summary>
        /// Interpreter built over the whole AGC config group that holds the six flags and Grp
        /// declared below; Def_vol, Def_thr, A_vol, K_vol, A_thr, K_thr and the three RcConfig
        /// fields repeat this pattern for their own groups.
        /// </summary>
        internal readonly UnsignedIntFieldInterpreter AgcConfig;
        internal readonly UnsignedIntField Grp;
        internal readonly BoolField EnableFastPeakDetector;
        internal readonly BoolField EnableSlowPeakDetector;
        internal readonly BoolField Bit8SlowDetectorGainCoefficient;
        internal readonly BoolField Bit8FastDetectorGainCoefficient;
        internal readonly BoolField Sw_vol_thrz;
        internal readonly BoolField Sw_active;
        internal readonly UnsignedIntFieldInterpreter Def_vol;
        internal readonly UnsignedIntField Step_vol;
        internal readonly UnsignedIntField Def_vol_;
        internal readonly UnsignedIntFieldInterpreter Def_thr;
        internal readonly UnsignedIntField Step_thr;
        internal readonly UnsignedIntField Def_thr_;
        internal readonly UnsignedIntFieldInterpreter A_vol;
        /// <summary>
        /// Each Dont_care field fills the two-bit slot beside a six-bit value in the same group, so
        /// the group stays fully covered; AVol and KVol read only the six-bit part.
        /// </summary>
        internal readonly UnsignedIntField Dont_care_7_6;
        internal readonly UnsignedIntField A_vol_;
        internal readonly UnsignedIntFieldInterpreter K_vol;
        internal readonly UnsignedIntField Dont_care_5_4;
        internal readonly UnsignedIntField K_vol_;
        internal readonly UnsignedIntFieldInterpreter A_thr;
        internal readonly UnsignedIntField Dont_care_3_2;
        internal readonly UnsignedIntField A_thr_;
        internal readonly UnsignedIntFieldInterpreter K_thr;
        internal readonly UnsignedIntField Dont_care_1_0;
        internal readonly UnsignedIntField K_thr_;
        internal readonly UnsignedIntField Sdm; 
        internal readonly UnsignedIntFieldInterpreter RcConfig1;
        internal readonly BoolField Eas;
        internal readonly BoolField Ok;
        internal readonly BoolField Warn;
        internal readonly BoolField Ledprog;
        internal readonly BoolField LedOn;
        internal readonly UnsignedIntField BeepType;
        internal readonly UnsignedIntFieldInterpreter RcConfig2;
        internal readonly BoolField Sdmp;
        internal readonly BoolField Prep;
        internal readonly BoolField Std_HFdata;
        internal readonly BoolField Scaled_thr;
        internal readonly BoolField Scaled_vol;
        internal readonly BoolField Led_ok;
        internal readonly BoolField Led_warn;
        internal readonly UnsignedIntFieldInterpreter RcConfig3;
        internal readonly BoolField Lowbatt_blk;
        internal readonly BoolField Input_ov;
        internal readonly UnsignedIntField Input_perm;
        internal readonly UnsignedIntField blank;
        internal readonly Crc4Checksum CheckSum;

        #endregion


        /// <summary>
        /// Equals the 128-byte gain table plus the 18 bytes the checksum covers: 128 + 18 = 146.
        /// </summary>
        public const int SizeInBytes = 146;

        /// <summary>
        /// Reads only the six-bit A_vol_ field and skips its two-bit Dont_care_7_6 neighbour in
        /// that group.
        /// </summary>
        public int AVol { get { return A_vol_.Get(); } }

        public int KVol { get { return K_vol_.Get(); } }

        /// <summary>
        ///     Construct a new parameter set
        /// </summary>
        /// <param name="parent">The parent.</param>
        internal AgcRcParameterSet(Banks.Bank parent)
            : base(parent)
        {
            #region Initialize the array fields
            // Constructed first, so the table starts at the very beginning of the block.
            GainLookupTable = new ByteArrayField(this, 128);
            #endregion

            #region Peak detector lower byte

            // Seven 8-bit coefficients follow the table, one per byte, filling bytes 128 to 134.
            FastPeakDetectorReleaseCoefficient = new UnsignedIntField(this, 8);
            FastPeakDetectorAttackCoefficient = new UnsignedIntField(this, 8);
            FastPeakDetectorGainCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorReleaseCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorAttackCoefficient = new UnsignedIntField(this, 8);
            SlowPeakDetectorGainCoefficient = new UnsignedIntField(this, 8);
            AverageDetectorGainCoefficient = new UnsignedIntField(this, 8);
            {
                // The child bank groups the six flags and the two-bit Grp; the interpreter is
                // constructed last, after all of the group's fields exist.
                var agcConfig = new Banks.Bank(this);
                Sw_active = new BoolField(agcConfig);
                Sw_vol_thrz = new BoolField(agcConfig);
                Bit8FastDetectorGainCoefficient = new BoolField(agcConfig);
                Bit8SlowDetectorGainCoefficient = new BoolField(agcConfig);
                EnableSlowPeakDetector = new BoolField(agcConfig);
                EnableFastPeakDetector = new BoolField(agcConfig);
                Grp = new UnsignedIntField(agcConfig, 2);
                AgcConfig = new UnsignedIntFieldInterpreter(agcConfig);
            }


            #endregion

            #region Foo
            {
                // Each of the six blocks from here on builds its own child bank with a two-bit
                // field and then a six-bit field, followed by an interpreter over that bank; the
                // blocks land one after another in the order written.
                var defVol1 = new Banks.Bank(this);
                Step_vol = new UnsignedIntField(defVol1, 2);
                Def_vol_ = new UnsignedIntField(defVol1, 6);
                Def_vol = new UnsignedIntFieldInterpreter(defVol1);
            }
            {
                var defThr1 = new Banks.Bank(this);
                Step_thr = new UnsignedIntField(defThr1, 2);
                Def_thr_ = new UnsignedIntField(defThr1, 6);
                Def_thr = new UnsignedIntFieldInterpreter(defThr1);
            }
            {
                var aVol1 = new Banks.Bank(this);
                Dont_care_7_6 = new UnsignedIntField(aVol1, 2);
                A_vol_ = new UnsignedIntField(aVol1, 6);
                A_vol = new UnsignedIntFieldInterpreter(aVol1);
            }
            {
                var kVol1 = new Banks.Bank(this);
                Dont_care_5_4 = new UnsignedIntField(kVol1, 2);
                K_vol_ = new UnsignedIntField(kVol1, 6);
                K_vol = new UnsignedIntFieldInterpreter(kVol1);
            }
            {
                var aThr1 = new Banks.Bank(this);
                Dont_care_3_2 = new UnsignedIntField(aThr1, 2);
                A_thr_ = new UnsignedIntField(aThr1, 6);
                A_thr = new UnsignedIntFieldInterpreter(aThr1);
            }
            {
                var kThr1 = new Banks.Bank(this);
                Dont_care_1_0 = new UnsignedIntField(kThr1, 2);
                K_thr_ = new UnsignedIntField(kThr1, 6);
                K_thr = new UnsignedIntFieldInterpreter(kThr1);
            }
            // Added directly to this bank rather than to a child group, between the volume and
            // threshold groups and RC_CONFIG_1.
            Sdm = new UnsignedIntField(this, 8, 84);

            // RC_CONFIG_1
            {
                // Five flags and the three-bit BeepType share this group, in the order they are
                // constructed.
                var rc1 = new Banks.Bank(this);
                Eas = new BoolField(rc1);
                Ok = new BoolField(rc1);
                Warn = new BoolField(rc1);
                Ledprog = new BoolField(rc1);
                LedOn = new BoolField(rc1);
                BeepType = new UnsignedIntField(rc1, 3);
                RcConfig1 = new UnsignedIntFieldInterpreter(rc1);
            }
          
            {
                var rc2 = new Banks.Bank(this);
                // The one-bit filler is constructed first, so the seven flags after it take the
                // remaining positions of the group.
                blank = new UnsignedIntField(rc2, 1);
                Sdmp = new BoolField(rc2);
                Prep = new BoolField(rc2);
                // This is the only flag in the block constructed with an extra true argument;
                // every other BoolField uses the single-argument form.
                Std_HFdata = new BoolField(rc2, true);
                Scaled_thr = new BoolField(rc2);
                Scaled_vol = new BoolField(rc2);
                Led_ok = new BoolField(rc2);
                Led_warn = new BoolField(rc2);
                RcConfig2 = new UnsignedIntFieldInterpreter(rc2);
            }
            // Covers 18 bytes starting at byte 128 (polynomial 3, initial CRC 5); it is
            // constructed between RC_CONFIG_2 and RC_CONFIG_3, so moving this line changes where
            // later fields land.
            CheckSum = new Crc4Checksum(this, 128, 18, 3, 5, true);
            // RC_CONFIG_3
            {
                // Constructed after the checksum, so this group comes after it in the layout; the
                // checksum range ends at byte 145, the last byte counted by SizeInBytes.
                var rc3 = new Banks.Bank(this);
                Lowbatt_blk = new BoolField(rc3);
                Input_ov = new BoolField(rc3);
                Input_perm = new UnsignedIntField(rc3, 2, 3);
                RcConfig3 = new UnsignedIntFieldInterpreter(rc3);
            }
            #endregion
        }


        /// <summary>
        ///     Creates a parameter set from an image for calculations
        /// </summary>
        /// <param name="image">The image.</param>
        public static AgcRcParameterSet LoadForCalculations(byte[] image)
        {
            // A null parent makes the set stand alone rather than sit inside a larger bank, so a
            // raw image can be loaded on its own for calculations.
            var temp = new AgcRcParameterSet(null);
            temp.SetFromImage(image, true);
            return temp;
        }

    }
}
