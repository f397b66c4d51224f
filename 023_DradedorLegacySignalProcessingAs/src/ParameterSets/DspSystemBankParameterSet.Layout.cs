using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Parameter set that exactly reflects the DSP system bank as defined in the FDW
    /// (Flash Data Writer). This set contains all parameters that can theoretically be
    /// needed by the DSP. Depending on the use case, only subsets of these are loaded
    /// into instances of <see cref="DspSystemParameterSet"/>.
    /// </summary>
    public partial class DspSystemBankParameterSet : Bank
    {
        /// <summary>
        /// These arrays are only allocated here. Their elements are created in the constructor at
        /// the position each one occupies in the layout, not at this declaration.
        /// </summary>
        public readonly UnsignedIntField[] SwiftBinToBandAggregation_Band       = new UnsignedIntField[9];
        /// <summary>
        /// Index k here, in SwiftInputPowerCalibration_Band and in SwiftBinToBandAggregation_Band
        /// belongs to band k, so all three arrays keep the same length of 9.
        /// </summary>
        public readonly FixedPointNumberField[] SwiftBinToBandInputCalibrationWeighting_Band   = new FixedPointNumberField[9];
        /// <summary>
        /// The constructor builds aggregation, then weighting, then calibration, so this array
        /// comes last of the three in the layout.
        /// </summary>
        public readonly FixedPointNumberField[] SwiftInputPowerCalibration_Band                = new FixedPointNumberField[9];
        /// <summary>
        /// Both per-bin arrays have 32 entries. The aggregation counts in
        /// SwiftBinToBandAggregation_Band must sum to this bin count.
        /// </summary>
        public readonly FixedPointNumberField[] SwiftSystemCalibrationCurve_Bin = new FixedPointNumberField[32];
        /// <summary>
        /// The constructor assigns each of the 32 indices in its own statement. An element without
        /// a statement stays null and takes no place in the layout.
        /// </summary>
        public readonly FixedPointNumberField[] SwiftMaxoutpowCalibration_Bin   = new FixedPointNumberField[32];
        /// <summary>
        /// The elements of this array are created from index 3 down to 0 in the constructor, so the
        /// array index runs opposite to the layout order.
        /// </summary>
        public readonly FixedPointNumberField[] AbfPrefilterCoefficients_B    = new FixedPointNumberField[4];

        /// <summary>
        /// The constructor only lays out the bank. Every field registers itself on this bank in the
        /// order it is constructed, so statement order is the memory layout. Moving, inserting or
        /// deleting any statement shifts every field after it. The constructor is private and
        /// passes null to the base.
        /// </summary>
        private DspSystemBankParameterSet()
            : base(null)
        {
            // Fields are packed into 24-bit words. These three 8-bit fields fill Word0 exactly (3
            // × 8 = 24). They are declared from the highest index down, so keep IndexSetting2, 1,
            // 0 in this order.
            RamSettingsIndexList_IndexList_Word0_IndexSetting2 = new UnsignedIntField(this, 8, 0, 255, 0);
            RamSettingsIndexList_IndexList_Word0_IndexSetting1 = new UnsignedIntField(this, 8, 0, 255, 0);
            // IndexSetting0 is created last, so it follows IndexSetting2 and IndexSetting1. All
            // five index settings use the full 8-bit range 0..255.
            RamSettingsIndexList_IndexList_Word0_IndexSetting0 = new UnsignedIntField(this, 8, 0, 255, 0);

            // Word1 holds only two 8-bit fields. The 8 bits added here plus 2 × 8 complete the
            // 24-bit word, and the fields are again declared from the highest index down.
            IncreaseSize(8);
            // Five settings take two words: 3 × 8 = 24 bits in Word0, then 8 padding bits and 2 ×
            // 8 bits in Word1, 48 bits in all.
            RamSettingsIndexList_IndexList_Word1_IndexSetting4 = new UnsignedIntField(this, 8, 0, 255, 0);
            RamSettingsIndexList_IndexList_Word1_IndexSetting3 = new UnsignedIntField(this, 8, 0, 255, 0);

            // Start of AbfParameters
            VolumeRampUpStart = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -60, -128, 0);
            // The format is Signed(24, 8): 8 integer bits including sign and 16 fraction bits.
            // That gives a step of 2^-16 = 0.0000152587890625 and a range of -128 to 128 - 2^-16 =
            // 127.99998474121094. Every 24/8 field in this bank uses the same bounds.
            VolumeRampUpStep = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 48, 0, 127.99998474121094);

            // BeepLevel is 18 bits wide, so 6 padding bits come first to fill the 24-bit word (6 +
            // 18 = 24).
            IncreaseSize(6);
            // The format is unsigned with one integer bit, but the allowed maximum is held at 1.
            // The default 0.0625 is 2^-4.
            BeepLevel = new FixedPointNumberField(this, new UnsignedFixedPointNumberFormat(18, 1), 0.0625, 0, 1);

            // Each beep's count word is 6 + 9 + 9 = 24 bits. NumberTones is therefore capped at 63
            // and the two durations at 511.
            ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones = new UnsignedIntField(this, 6, 0, 63, 0);
            // Each beep block is three 24-bit words: the count word, then Inphase, then Quadratur,
            // 3 × 24 = 72 bits. The seven blocks from here to BootBeep take 7 × 72 = 504 bits.
            // NumberTones defaults to 0 in every block.
            ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 16);
            ProgramChangeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 13);
            // The Signed(24, 1) range is -1 to 1 - 2^-23 = 0.99999988079071045, so +1.0 cannot be
            // stored. The in-phase/quadrature pair has unit magnitude: 0.962455² + 0.271441² ≈ 1.
            // Change both together so the magnitude stays at 1.
            ProgramChangeBeep_SineData_Inphase = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.962455153465271, -1, 0.99999988079071045);
            // In every beep block Inphase is positive and Quadratur negative. The lower bound -1
            // can itself be stored.
            ProgramChangeBeep_SineData_Quadratur = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.27144050598144531, -1, 0.99999988079071045);

            // Each later block repeats the same count word, 6-bit tones then 9-bit high and 9-bit
            // low durations. Only the defaults differ.
            PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones = new UnsignedIntField(this, 6, 0, 63, 0);
            // PlusVolumeBeep and MinusVolumeBeep share the durations 10 and 1.
            PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 10);
            PlusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 1);
            // Example pair: 0.9238795 and -0.3826835 are cos and -sin of 22.5°. The Plus and
            // Maximum beeps share this pair.
            PlusVolumeBeep_SineData_Inphase = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.9238795042037964, -1, 0.99999988079071045);
            PlusVolumeBeep_SineData_Quadratur = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.38268351554870605, -1, 0.99999988079071045);

            // MinusVolumeBeep differs from PlusVolumeBeep only in its sine pair.
            MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones = new UnsignedIntField(this, 6, 0, 63, 0);
            MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 10);
            MinusVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 1);
            // Example pair: 0.9807853 and -0.1950904 are cos and -sin of 11.25°. The Minus and
            // Minimum beeps share this pair.
            MinusVolumeBeep_SineData_Inphase = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.9807852506637573, -1, 0.99999988079071045);
            MinusVolumeBeep_SineData_Quadratur = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.1950904130935669, -1, 0.99999988079071045);

            // MaximumVolumeBeep, MinimumVolumeBeep and MiddleVolumeBeep share the count defaults
            // 0, 20 and 1.
            MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones = new UnsignedIntField(this, 6, 0, 63, 0);
            MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 20);
            MaximumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 1);
            // This is the same 22.5° pair as PlusVolumeBeep. Change both blocks together to keep
            // them alike.
            MaximumVolumeBeep_SineData_Inphase = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.9238795042037964, -1, 0.99999988079071045);
            MaximumVolumeBeep_SineData_Quadratur = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.38268351554870605, -1, 0.99999988079071045);

            MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones = new UnsignedIntField(this, 6, 0, 63, 0);
            MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 20);
            MinimumVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 1);
            // This is the same 11.25° pair as MinusVolumeBeep. Change both blocks together to keep
            // them alike.
            MinimumVolumeBeep_SineData_Inphase = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.9807852506637573, -1, 0.99999988079071045);
            MinimumVolumeBeep_SineData_Quadratur = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.1950904130935669, -1, 0.99999988079071045);

            MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_NumberTones = new UnsignedIntField(this, 6, 0, 63, 0);
            MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 20);
            MiddleVolumeBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 1);
            // Example pair: 0.8910065 and -0.4539906 are cos and -sin of 27°.
            MiddleVolumeBeep_SineData_Inphase = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.8910064697265625, -1, 0.99999988079071045);
            // Check: 0.8910065² + 0.4539906² = 0.7938926 + 0.2061074 ≈ 1.0000, so this pair keeps
            // unit magnitude.
            MiddleVolumeBeep_SineData_Quadratur = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.4539905786514282, -1, 0.99999988079071045);

            // Apart from ProgramChangeBeep (16 and 13), this is the only block whose low duration
            // is above 1. Here the durations are 15 and 10.
            BootBeep_NumberOfBeeps_NumberOfBeeps_NumberTones = new UnsignedIntField(this, 6, 0, 63, 0);
            BootBeep_NumberOfBeeps_NumberOfBeeps_HighPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 15);
            BootBeep_NumberOfBeeps_NumberOfBeeps_LowPeriodDuration = new UnsignedIntField(this, 9, 0, 511, 10);
            // Check: 0.9701² + 0.2429² ≈ 1.0000, so this pair also has unit magnitude.
            BootBeep_SineData_Inphase = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.970099925994873, -1, 0.99999988079071045);
            BootBeep_SineData_Quadratur = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24290001392364502, -1, 0.99999988079071045);

            // End of AbfParameters
            // Start of AbfGlobalParameters15

            AbfStep = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.0009765625, 0, 0.99999988079071045);
            // This is a signed shift count limited to -23..23, one less than the 24-bit word width
            // in either direction.
            AbfShift = new SignedIntField(this, 24, -23, 23, 0);

            // The leakage default is just below 1 (1 - 0.0003357). The lower bound 0 excludes
            // negative values even though the format would allow them.
            AbfLeakage = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99966430664062500, 0, 0.99999988079071045);

            // The four weights are limited to 0..0.99999988, so none may be negative. A weight of
            // 1.0 is stored as the format maximum, as AdcGf3Weight shows.
            AdcGf0Weight = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.63826346397399902, 0, 0.99999988079071045);
            // AdcGf1Weight and AdcGf2Weight share 0.79429996. Change them together if they are to
            // stay equal.
            AdcGf1Weight = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.7942999601364136, 0, 0.99999988079071045);
            AdcGf2Weight = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.7942999601364136, 0, 0.99999988079071045);
            AdcGf3Weight = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            // End of AbfGlobalParameters15
            // Start of LinearPowerEstimationParameters
            SwiftBinToBandAggregation_Band[0] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 1);
            // Bands 0–6 each aggregate 1 bin, band 7 aggregates 8 bins and band 8 aggregates 17. 7
            // + 8 + 17 = 32, which matches the 32 bins in the per-bin arrays. Keep the sum at 32
            // if any count changes.
            SwiftBinToBandAggregation_Band[1] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 1);
            SwiftBinToBandAggregation_Band[2] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 1);
            SwiftBinToBandAggregation_Band[3] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 1);
            SwiftBinToBandAggregation_Band[4] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 1);
            SwiftBinToBandAggregation_Band[5] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 1);
            SwiftBinToBandAggregation_Band[6] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 1);
            // Band 7's count of 8 pairs with its weighting 0.125 = 1/8. A new count needs the
            // weighting 1/count and a matching change elsewhere to keep the total at 32.
            SwiftBinToBandAggregation_Band[7] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 8);
            // Band 8's 17 pairs with the weighting 0.0588235 ≈ 1/17. The bounds 0..2^24 - 1 check
            // each count on its own, never the total.
            SwiftBinToBandAggregation_Band[8] = new UnsignedIntField(this, 24, 0, (1 << 24) - 1, 17);

            // Each weighting is the reciprocal of its band's bin count from
            // SwiftBinToBandAggregation_Band. A count of 1 gives 1, stored as the format maximum
            // 0.99999988.
            SwiftBinToBandInputCalibrationWeighting_Band[0] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            SwiftBinToBandInputCalibrationWeighting_Band[1] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            SwiftBinToBandInputCalibrationWeighting_Band[2] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            SwiftBinToBandInputCalibrationWeighting_Band[3] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            SwiftBinToBandInputCalibrationWeighting_Band[4] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            SwiftBinToBandInputCalibrationWeighting_Band[5] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            SwiftBinToBandInputCalibrationWeighting_Band[6] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            // 0.125 is 1/8, matching the 8 bins aggregated into band 7.
            SwiftBinToBandInputCalibrationWeighting_Band[7] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.125, 0, 0.99999988079071045);
            // 0.0588235 is about 1/17, matching the 17 bins aggregated into band 8.
            SwiftBinToBandInputCalibrationWeighting_Band[8] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.058823466300964355, 0, 0.99999988079071045);

            // Values are in Signed(24, 8). Bands that share an aggregation count do not all share
            // a calibration: bands 2–6 are equal, while band 0 and band 1 differ.
            SwiftInputPowerCalibration_Band[0] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 42.836151123046875, -128, 127.99998474121094);
            SwiftInputPowerCalibration_Band[1] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 45.113800048828125, -128, 127.99998474121094);
            SwiftInputPowerCalibration_Band[2] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 45.19731140136719, -128, 127.99998474121094);
            SwiftInputPowerCalibration_Band[3] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 45.19731140136719, -128, 127.99998474121094);
            SwiftInputPowerCalibration_Band[4] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 45.19731140136719, -128, 127.99998474121094);
            SwiftInputPowerCalibration_Band[5] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 45.19731140136719, -128, 127.99998474121094);
            SwiftInputPowerCalibration_Band[6] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 45.19731140136719, -128, 127.99998474121094);
            // Bands 7 and 8 share 40.440155029296875, although they aggregate 8 and 17 bins.
            SwiftInputPowerCalibration_Band[7] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 40.440155029296875, -128, 127.99998474121094);
            SwiftInputPowerCalibration_Band[8] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 40.440155029296875, -128, 127.99998474121094);

            // All 32 bins take the same default of -3.52154541015625, so a loop builds them. The
            // loop still creates the fields in index order, which fixes their layout position.
            for (int i = 0; i < SwiftSystemCalibrationCurve_Bin.Length; i++)
            {
                // -3.52154541015625 is exactly -230788 × 2^-16, a whole number of Signed(24, 8)
                // steps. The loop runs to the array length, so resizing the array changes how many
                // fields precede everything after it.
                SwiftSystemCalibrationCurve_Bin[i] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.52154541015625, -128, 127.99998474121094);
            }

            // Each bin has its own default, so these fields are written out one by one in index
            // order 0–31.
            SwiftMaxoutpowCalibration_Bin[0] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -4.100006103515625, -128, 127.99998474121094);
            // -4.100006103515625 is -4.1 on the 2^-16 grid: 4.1 × 65536 = 268697.6, stored as
            // 268698 steps. -5.600006103515625 (367002 steps), -5.3000030517578125 (347341) and
            // -7.399993896484375 (484966) arise the same way.
            SwiftMaxoutpowCalibration_Bin[1] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -5.600006103515625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[2] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[3] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -5.600006103515625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[4] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -5.5, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[5] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -5.3000030517578125, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[6] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[7] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.399993896484375, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[8] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.9915924072265625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[9] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.610504150390625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[10] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.9514007568359375, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[11] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.95989990234375, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[12] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.126495361328125, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[13] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -4.6757965087890625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[14] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.3572998046875, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[15] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.620101928710938, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[16] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -4.61480712890625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[17] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.19439697265625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[18] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.80230712890625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[19] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.9091033935546875, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[20] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.2613067626953125, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[21] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.657806396484375, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[22] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.39599609375, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[23] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.5485992431640625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[24] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.686492919921875, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[25] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.416107177734375, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[26] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.7100982666015625, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[27] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.3603973388671875, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[28] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.5052032470703125, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[29] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.3535003662109375, -128, 127.99998474121094);
            SwiftMaxoutpowCalibration_Bin[30] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -4.2263946533203125, -128, 127.99998474121094);
            // Bin 31 closes the list. Adding a bin means growing both per-bin arrays, writing one
            // more statement here and raising the aggregation total above 32.
            SwiftMaxoutpowCalibration_Bin[31] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.5, -128, 127.99998474121094);
            // End of LinearPowerEstimationParameters
            // Start of I2CParameters
            I2cWatchdogTimeout = new SignedIntField(this, 24, 0, 2097151, 150000);
            // End of I2CParameters

            //Start of AbfUserPrefilterParameters
            AbfPrefilterCoefficients_B[3] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0, -1, 0.99999988079071045);
            AbfPrefilterCoefficients_B[2] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0, -1, 0.99999988079071045);
            AbfPrefilterCoefficients_B[1] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0, -1, 0.99999988079071045);
            // Only B[0] is non-zero by default, at the format maximum, the nearest value to 1.
            // B[1..3] default to 0.
            AbfPrefilterCoefficients_B[0] = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, -1, 0.99999988079071045);
            //End of AbfUserPrefilterParameters

            // Start of InputPowerEstimationDistributionMinMaxParameters
            InputPowerEstimationMinPow = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -34, -128, 127.99998474121094);
            // The Msw and Lsw words are consecutive fields. The Msw takes Signed(24, 1) and
            // defaults to the format maximum.
            LongTermInputPowerSmoothingFactor_Word_Msw = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            // Unsigned(24, 0) has no integer bits. Its step is 2^-24 and its maximum is 1 - 2^-24
            // = 0.99999994039535522.
            LongTermInputPowerSmoothingFactor_Word_Lsw = new FixedPointNumberField(this, new UnsignedFixedPointNumberFormat(24, 0), 0.05859375, 0, 0.99999994039535522);
            // End of InputPowerEstimationDistributionMinMax

            // Start of DynamicScParametersCount
            DatalogWnrCountThreshold = new SignedIntField(this, 24, -8388608, 8388607, 100);
            // The four datalog thresholds use the full signed 24-bit range, -2^23 = -8388608 to
            // 2^23 - 1 = 8388607, and all default to 100.
            DatalogUartCountThreshold = new SignedIntField(this, 24, -8388608, 8388607, 100);
            DatalogAbfCountThreshold = new SignedIntField(this, 24, -8388608, 8388607, 100);
            DatalogDaiCountThreshold = new SignedIntField(this, 24, -8388608, 8388607, 100);
            // End of DynamicScParametersCount

            // Start of DynamicScParameters
            DatalogPowestWeightingCurve_1_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            // The two weighting curves each have indices 0..8, 18 fields in all, and every one
            // defaults to 0. Curve 1 is laid out in full before curve 2.
            DatalogPowestWeightingCurve_1_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_1_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_1_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_1_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_1_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_1_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_1_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_1_8 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            // Curve 2 starts directly after index 8 of curve 1.
            DatalogPowestWeightingCurve_2_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            DatalogPowestWeightingCurve_2_8 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            // End of DynamicScParameters
            //Start of InputAudioStrengthParameters
            FadeStepStandard = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 1, 0, 127.99998474121094);
            // The default 0.0000152587890625 is 2^-16, exactly one least significant bit of
            // Signed(24, 8) and the smallest positive step the field can hold.
            FadeStepSc = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.0000152587890625, 0, 127.99998474121094);
            // The fade thresholds are limited to -128..0, so positive values are rejected even
            // though the format could hold them.
            FadeThresholdStandard = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -40, -128, 0);
            // The default 0 is the upper bound, the highest value allowed.
            FadeThresholdSc = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 0);
            //End of InputAudioStrengthParameters

            IncreaseSize(8);
            // Each coil threshold word is 8 padding bits, then Max, then Min: 8 + 8 + 8 = 24.
            // Every default pair keeps Max above Min (3 and 2 here), but the field bounds do not
            // enforce this.
            DlCoilCountThresholds_CiEas_Standard_Max = new UnsignedIntField(this, 8, 0, 255, 3);
            DlCoilCountThresholds_CiEas_Standard_Min = new UnsignedIntField(this, 8, 0, 255, 2);
            // The CiEas double pair has the same layout, with defaults 5 and 4.
            IncreaseSize(8);
            DlCoilCountThresholds_CiEas_Double_Max = new UnsignedIntField(this, 8, 0, 255, 5);
            DlCoilCountThresholds_CiEas_Double_Min = new UnsignedIntField(this, 8, 0, 255, 4);
            // The Ems standard pair defaults to 5 and 4, the same as the CiEas double pair.
            IncreaseSize(8);
            DlCoilCountThresholds_Ems_Standard_Max = new UnsignedIntField(this, 8, 0, 255, 5);
            DlCoilCountThresholds_Ems_Standard_Min = new UnsignedIntField(this, 8, 0, 255, 4);
            // The Ems double pair defaults to 10 and 8, the widest gap of the four pairs.
            IncreaseSize(8);
            DlCoilCountThresholds_Ems_Double_Max = new UnsignedIntField(this, 8, 0, 255, 10);
            DlCoilCountThresholds_Ems_Double_Min = new UnsignedIntField(this, 8, 0, 255, 8);

            // The range stops at 4194303 = 2^22 - 1, below the 24-bit unsigned limit.
            DlCoilOffEventsTime = new UnsignedIntField(this, 24, 0, 4194303, 7500);
            // The range is the full 24-bit unsigned span, 0 to 2^24 - 1 = 16777215.
            DlCoilNoDataThreshold = new UnsignedIntField(this, 24, 0, 16777215, 30);
            // Start of AccessorySwitchLiveAudioSmoothingParameters
            AccessorySwitchSmoothingFactor = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);
            // End of AccessorySwitchLiveAudioSmoothingParameters

            // Start of BatteryPackParameters
            BatteryPackSmoothingFactor = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.99999988079071045, 0, 0.99999988079071045);

            // 16 padding bits and one 8-bit field fill this 24-bit word. The signed field is
            // limited to 0..100.
            IncreaseSize(16);
            BatteryPackChargeCycleCountThreshold = new SignedIntField(this, 8, 0, 100, 1);

            // Three signed bytes make one 24-bit word, declared from step 8 down to step 6. Each
            // offset is limited to ±15.
            VddcOffset_Steps_678_8 = new SignedIntField(this, 8, -15, 15, 0);
            VddcOffset_Steps_678_7 = new SignedIntField(this, 8, -15, 15, -2);
            // Steps 7 and 6 both default to -2, while step 8 defaults to 0.
            VddcOffset_Steps_678_6 = new SignedIntField(this, 8, -15, 15, -2);

            // This word is also declared in descending step order, 11, 10, 9.
            VddcOffset_Steps_91011_11 = new SignedIntField(this, 8, -15, 15, 3);
            // The defaults fall by one per step: 3, 2 and 1 for steps 11, 10 and 9.
            VddcOffset_Steps_91011_10 = new SignedIntField(this, 8, -15, 15, 2);
            VddcOffset_Steps_91011_9 = new SignedIntField(this, 8, -15, 15, 1);

            // 8 padding bits plus two 8-bit offsets complete this 24-bit word. The offsets are
            // declared in the order 13, 12.
            IncreaseSize(8);
            // Steps 13 and 12 default to 6 and 4.
            VddcOffset_Steps_1213_13 = new SignedIntField(this, 8, -15, 15, 6);
            VddcOffset_Steps_1213_12 = new SignedIntField(this, 8, -15, 15, 4);
            // End of BatteryPackParameters

            // Start of StageOneBiquadEnergyDurationFilter01Part01Coeffs
            ScStage1TimeDomainFilter01_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.00056731700897216797, -1, 0.99999988079071045);
            // B1 is exactly 2 × B0 (0.000567317 × 2 = 0.001134634) and B2 equals B0. Change all
            // three together to keep that pattern.
            ScStage1TimeDomainFilter01_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.0011346340179443359, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter01_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.00056731700897216797, -1, 0.99999988079071045);
            // No A0 field is stored. Each section is B0, B1, B2, A1, A2 and a ScaleFactor, six
            // 24-bit words laid out in that order.
            ScStage1TimeDomainFilter01_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.95124149322509766, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter01_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.45351088047027588, -1, 0.99999988079071045);
            // The ScaleFactor is a signed integer in -24..24 and belongs to the five coefficients
            // above it. Change it together with them.
            ScStage1TimeDomainFilter01_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageOneBiquadEnergyDurationFilter01Part01Coeffs
            // Start of StageOneBiquadEnergyDurationFilter01Part02Coeffs
            ScStage1TimeDomainFilter02_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.23808968067169189, -1, 0.99999988079071045);
            // B1 is exactly -2 × B0 (0.23808968 × 2 = 0.47617936) and B2 equals B0. The sign of B1
            // is the opposite of the section above.
            ScStage1TimeDomainFilter02_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.47617936134338379, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter02_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.23808968067169189, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter02_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.95235884189605713, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter02_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.45499181747436523, -1, 0.99999988079071045);
            // The ScaleFactor range -24..24 is the 24-bit word width in either direction.
            ScStage1TimeDomainFilter02_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageOneBiquadEnergyDurationFilter01Part02Coeffs
            // Start of StageOneBiquadEnergyDurationFilter01Part03Coeffs
            ScStage1TimeDomainFilter02_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.086649060249328613, -1, 0.99999988079071045);
            // B1 = 0.17329824 is close to, but not exactly, 2 × B0 = 0.17329812. In each filter,
            // Bq01 is laid out before Bq02.
            ScStage1TimeDomainFilter02_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.17329823970794678, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter02_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.086649060249328613, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter02_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.52493035793304443, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter02_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.2030109167098999, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter02_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageOneBiquadEnergyDurationFilter01Part03Coeffs
            // Start of StageOneBiquadEnergyDurationFilter01Part04Coeffs
            ScStage1TimeDomainFilter03_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.13880836963653564, -1, 0.99999988079071045);
            // B1 is exactly -2 × B0 (0.13880837 × 2 = 0.27761674), and B2 equals B0.
            ScStage1TimeDomainFilter03_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.2776167392730713, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter03_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.13880836963653564, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter03_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.55523347854614258, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter03_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.33902013301849365, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter03_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageOneBiquadEnergyDurationFilter01Part04Coeffs
            // Start of StageOneBiquadEnergyDurationFilter01Part05Coeffs
            ScStage1TimeDomainFilter03_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.24775421619415283, -1, 0.99999988079071045);
            // B1 is exactly 2 × B0 (0.24775422 × 2 = 0.49550843), and B2 equals B0.
            ScStage1TimeDomainFilter03_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.49550843238830566, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter03_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.24775421619415283, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter03_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.39787888526916504, -1, 0.99999988079071045);
            ScStage1TimeDomainFilter03_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.60268175601959229, -1, 0.99999988079071045);
            // This section's ScaleFactor is 0, unlike the -1 of the three stage-one sections
            // before it.
            ScStage1TimeDomainFilter03_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, 0);
            // End of StageOneBiquadEnergyDurationFilter01Part05Coeffs
            // Start of StageOneEnergyDurationLowPassPart01Coeffs
            ScStage1TimeDomainLpFilter_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.031267642974853516, -1, 0.99999988079071045);
            // B2 and A2 are 0 in this section, so only B0, B1 and A1 carry values. The section
            // still takes all six words.
            ScStage1TimeDomainLpFilter_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.031232237815856934, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.9520790576934814, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, 0);
            // End of StageOneEnergyDurationLowPassPart01Coeffs
            // Start of StageOneEnergyDurationLowPassPart02Coeffs
            ScStage1TimeDomainLpFilter_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.015610575675964355, -1, 0.99999988079071045);
            // B1 equals B0 + B2 exactly: 0.015610576 + 0.015639305 = 0.031249881.
            ScStage1TimeDomainLpFilter_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.03124988079071045, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.015639305114746094, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.960660457611084, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.461819052696228, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageOneEnergyDurationLowPassPart02Coeffs
            // Start of StageOneEnergyDurationLowPassPart03Coeffs
            ScStage1TimeDomainLpFilter_Bq03_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.00026988983154296875, -1, 0.99999988079071045);
            // Here too B1 equals B0 + B2 exactly: 0.00026988983 + 0.00026965141 = 0.00053954124.
            ScStage1TimeDomainLpFilter_Bq03_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.0005395412445068359, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq03_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.0002696514129638672, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq03_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.9838770627975464, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq03_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.48506367206573486, -1, 0.99999988079071045);
            ScStage1TimeDomainLpFilter_Bq03_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageOneEnergyDurationLowPassPart03Coeffs
            // Start of StageTwoModulationLowPassFilterCoeffs
            ScStage2ModulationLpFilter_Coeff_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.19999992847442627, 0, 0.99999988079071045);
            // A1 is limited to -1..0 and B0 to 0..max. These bounds are narrower than for the
            // biquad coefficients, which may take either sign.
            ScStage2ModulationLpFilter_Coeff_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.94999992847442627, -1, 0);
            // End of StageTwoModulationLowPassFilterCoeffs
            // Start of StageTwoBiquadModulationFilter01Part01Coeffs
            ScStage2ModulationFilter01_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12500071525573730, -1, 0.99999988079071045);
            // In every stage-two section B2 equals B0. Each first section has B0 between 0.125 and
            // 0.138 and B1 between -0.25 and -0.22, except filter 09.
            ScStage2ModulationFilter01_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24999845027923584, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12500071525573730, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.99188983440399170, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.49199724197387695, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter01Part01Coeffs
            // Start of StageTwoBiquadModulationFilter01Part02Coeffs
            ScStage2ModulationFilter01_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.048046827316284180, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.092372417449951172, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.048046827316284180, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.94796705245971680, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.45200204849243164, -1, 0.99999988079071045);
            ScStage2ModulationFilter01_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter01Part02Coeffs
            // Start of StageTwoBiquadModulationFilter02Part01Coeffs
            ScStage2ModulationFilter02_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12504124641418457, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24991726875305176, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12504124641418457, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.94712924957275391, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.452392578125, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter02Part01Coeffs
            // Start of StageTwoBiquadModulationFilter02Part02Coeffs
            ScStage2ModulationFilter02_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.052249193191528320, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.048250913619995117, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.052249193191528320, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.76881074905395508, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.33948194980621338, -1, 0.99999988079071045);
            ScStage2ModulationFilter02_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter02Part02Coeffs
            // Start of StageTwoBiquadModulationFilter03Part01Coeffs
            ScStage2ModulationFilter03_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12599360942840576, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24801254272460938, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12599360942840576, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.73830556869506836, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.33381450176239014, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter03Part01Coeffs
            // Start of StageTwoBiquadModulationFilter03Part02Coeffs
            ScStage2ModulationFilter03_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.19723486900329590, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.25801169872283936, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.19723486900329590, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.32488954067230225, -1, 0.99999988079071045);
            ScStage2ModulationFilter03_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.41108393669128418, -1, 0.99999988079071045);
            // ScaleFactor 0 appears here, in filter 05 section 2 and in both filter 06 sections.
            // Every other stage-two section uses -1.
            ScStage2ModulationFilter03_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, 0);
            // End of StageTwoBiquadModulationFilter03Part02Coeffs
            // Start of StageTwoBiquadModulationFilter04Part01Coeffs
            ScStage2ModulationFilter04_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12507390975952148, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24985206127166748, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12507390975952148, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.97401225566864014, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.47860050201416016, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter04Part01Coeffs
            // Start of StageTwoBiquadModulationFilter04Part02Coeffs
            ScStage2ModulationFilter04_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.048015832901000977, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.091042399406433105, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.048015832901000977, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.95163941383361816, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.46450376510620117, -1, 0.99999988079071045);
            ScStage2ModulationFilter04_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter04Part02Coeffs
            // Start of StageTwoBiquadModulationFilter05Part01Coeffs
            ScStage2ModulationFilter05_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12511992454528809, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24976003170013428, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12511992454528809, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.89562916755676270, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.41132652759552002, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter05Part01Coeffs
            // Start of StageTwoBiquadModulationFilter05Part02Coeffs
            ScStage2ModulationFilter05_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.16540169715881348, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12688982486724854, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.16540169715881348, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.848694920539856, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.4082918167114258, -1, 0.99999988079071045);
            ScStage2ModulationFilter05_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, 0);
            // End of StageTwoBiquadModulationFilter05Part02Coeffs
            // Start of StageTwoBiquadModulationFilter06Part01Coeffs
            ScStage2ModulationFilter06_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.13737356662750244, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.22525262832641602, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.13737356662750244, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.90638589859008789, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.7348400354385376, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, 0);
            // End of StageTwoBiquadModulationFilter06Part01Coeffs
            // Start of StageTwoBiquadModulationFilter06Part02Coeffs
            ScStage2ModulationFilter06_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.21329224109649658, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.16404497623443604, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.21329224109649658, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.2882828712463379, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.69972956180572510, -1, 0.99999988079071045);
            ScStage2ModulationFilter06_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, 0);
            // End of StageTwoBiquadModulationFilter06Part02Coeffs
            // Start of StageTwoBiquadModulationFilter07Part01Coeffs
            ScStage2ModulationFilter07_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12500643730163574, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24998700618743896, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12500643730163574, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.97416341304779053, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.47512745857238770, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter07Part01Coeffs
            // Start of StageTwoBiquadModulationFilter07Part02Coeffs
            ScStage2ModulationFilter07_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.051139116287231445, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.056024312973022461, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.051139116287231445, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.7872458696365356, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.33696234226226807, -1, 0.99999988079071045);
            ScStage2ModulationFilter07_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter07Part02Coeffs
            // Start of StageTwoBiquadModulationFilter08Part01Coeffs
            ScStage2ModulationFilter08_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12602007389068604, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.24795961380004883, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12602007389068604, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.84070110321044922, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.40813910961151123, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter08Part01Coeffs
            // Start of StageTwoBiquadModulationFilter08Part02Coeffs
            ScStage2ModulationFilter08_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.053956866264343262, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.023066520690917969, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.053956866264343262, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.64627122879028320, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.35164082050323486, -1, 0.99999988079071045);
            ScStage2ModulationFilter08_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter08Part02Coeffs
            // Start of StageTwoBiquadModulationFilter09Part01Coeffs
            ScStage2ModulationFilter09_Bq01_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12522983551025391, -1, 0.99999988079071045);
            // Filter 09's first section is the only one with a positive B1 and a positive A1
            // (0.2495 and 0.8261). Every other section has A1 below zero.
            ScStage2ModulationFilter09_Bq01_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.24954020977020264, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq01_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.12522983551025391, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq01_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.8260600566864014, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq01_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.35674428939819336, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq01_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter09Part01Coeffs
            // Start of StageTwoBiquadModulationFilter09Part02Coeffs
            ScStage2ModulationFilter09_Bq02_B0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.25512051582336426, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq02_B1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.49415385723114014, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq02_B2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.25512051582336426, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq02_A1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.50634431838989258, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq02_A2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.1975395679473877, -1, 0.99999988079071045);
            ScStage2ModulationFilter09_Bq02_ScaleFactor = new SignedIntField(this, 24, -24, 24, -1);
            // End of StageTwoBiquadModulationFilter09Part02Coeffs
            // Start of EnergyDurationParametersPerChip
            ScStage1EnergyInputCorr = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.125, 0, 0.99999988079071045);
            // The subsampling factor is limited to 8..32768 and defaults to 64.
            ScSubsamplingFactor = new UnsignedIntField(this, 24, 8, 32768, 64);
            // ScStage2EnergyCorr below is derived from this default, so change both together.
            ScStage2FeatureCorr = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.077187061309814453, 0, 0.99999988079071045);
            // This default is exactly half of ScStage2FeatureCorr: 0.0771870613 / 2 =
            // 0.0385935307.
            ScStage2EnergyCorr = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.038593530654907227, 0, 0.99999988079071045);
            // The integration length is limited to 1..2^15 = 32768 and defaults to 78.
            ScStage3IntegrationLength = new UnsignedIntField(this, 24, 1, (1 << 15), 78);
            // End of EnergyDurationParametersPerChip

            // Start of EnergyDurationSmoothingParameters
            ScStage2EnergySmoothingOneMinusA1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.75, 0, 0.99999988079071045);
            ScStage2NormalizedFeatureSmoothingOneMinusA1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.5, 0, 0.99999988079071045);
            // End of EnergyDurationSmoothingParameters

            // Start of EnergyDurationStageThreeGaussianSilenceOverdriveParameters
            ScStage3NClassesActive = new UnsignedIntField(this, 24, 2, 8, 6);
            // There are 54 U entries. Entries 01–36 carry values and 37–54 default to 0.
            ScStage3U_ScStage3U_01 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.2757110595703125, -128, 127.99998474121094);
            // Every U default is a whole number of 2^-16 steps. For example, 0.0835113525390625 ×
            // 65536 = 5473.
            ScStage3U_ScStage3U_02 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.0835113525390625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_03 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.170928955078125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_04 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.596954345703125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_05 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 1.2530670166015625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_06 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.93145751953125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_07 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.0628204345703125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_08 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.0653839111328125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_09 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.6759033203125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_10 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 1.0297088623046875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_11 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.6629791259765625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_12 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.1360015869140625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_13 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.4242706298828125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_14 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 1.697021484375, -128, 127.99998474121094);
            ScStage3U_ScStage3U_15 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.0305633544921875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_16 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.3195343017578125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_17 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.2709197998046875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_18 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.48681640625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_19 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.3454132080078125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_20 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.710174560546875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_21 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.6274871826171875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_22 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 1.4325103759765625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_23 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.6616973876953125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_24 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.4038238525390625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_25 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 1.0437469482421875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_26 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3886871337890625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_27 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.7313079833984375, -128, 127.99998474121094);
            ScStage3U_ScStage3U_28 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.08966064453125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_29 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.585601806640625, -128, 127.99998474121094);
            ScStage3U_ScStage3U_30 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.6262054443359375, -128, 127.99998474121094);
            ScStage3U_ScStage3U_31 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.47705078125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_32 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.8180389404296875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_33 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -3.0307464599609375, -128, 127.99998474121094);
            ScStage3U_ScStage3U_34 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.254364013671875, -128, 127.99998474121094);
            ScStage3U_ScStage3U_35 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.541290283203125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_36 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0.7627716064453125, -128, 127.99998474121094);
            ScStage3U_ScStage3U_37 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_38 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_39 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_40 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_41 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_42 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_43 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_44 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_45 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_46 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_47 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_48 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_49 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_50 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_51 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_52 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            ScStage3U_ScStage3U_53 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            // U_54 is the last entry. Adding or removing an entry shifts the V values and every
            // field after them.
            ScStage3U_ScStage3U_54 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), 0, -128, 127.99998474121094);
            // Signed(24, 15) has 15 integer bits and 9 fraction bits. Its step is 2^-9 and its
            // range is -16384 to 16383.998046875.
            ScStage3V_ScStage3V_01 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 15), -2.744140625, -16384, 16383.998046875);
            // V defaults are whole 2^-9 steps: 1.12890625 × 512 = 578 and -2.744140625 × 512 =
            // -1405.
            ScStage3V_ScStage3V_02 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 15), 1.12890625, -16384, 16383.998046875);
            ScStage3V_ScStage3V_03 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 15), -1.3359375, -16384, 16383.998046875);
            ScStage3V_ScStage3V_04 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 15), 2.951171875, -16384, 16383.998046875);
            // V_05 and V_06 default to -16384, the lowest value the format allows.
            ScStage3V_ScStage3V_05 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 15), -16384, -16384, 16383.998046875);
            ScStage3V_ScStage3V_06 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 15), -16384, -16384, 16383.998046875);
            // The silence threshold and the overdrive threshold are limited to -128..0. The
            // silence slope is limited to -1..0 and the overdrive slope to 0..1.
            ScLogEnergySilenceUpperThreshold = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -50, -128, 0);
            // -0.049999952316284229 is -0.05 on the 2^-23 grid: 0.05 × 8388608 = 419430.4, stored
            // as 419430 steps.
            ScLogEnergySilenceSlope = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.049999952316284229, -1, 0);
            // The overdrive threshold -12 lies above the silence threshold -50, and both stay
            // within -128..0.
            ScLogEnergyOverdriveLowerThreshold = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -12, -128, 0);
            // 0.1666666 is about 1/6.
            ScLogEnergyOverdriveSlope = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.16666662693023682, 0, 0.99999988079071045);
            // End of EnergyDurationStageThreeParameters

            // Start of EnergyDurationStageThreeGaussianParametersHighSilence
            ScLogEnergySilenceUpperThresholdHighSilence = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -42, -128, 0);
            // The HighSilence set matches the standard set except for the silence threshold, which
            // is -42 here against -50.
            ScLogEnergySilenceSlopeHighSilence = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), -0.049999952316284229, -1, 0);
            ScLogEnergyOverdriveLowerThresholdHighSilence = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -12, -128, 0);
            ScLogEnergyOverdriveSlopeHighSilence = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 1), 0.16666662693023682, 0, 0.99999988079071045);
            // This is an 8 × 8 table indexed _row_col. -128 is the lowest Signed(24, 8) value, and
            // rows 6 and 7 hold it in every column. Worked numbers: 2^-2.5849609375 ≈ 1/6 and
            // 2^-1.3219 ≈ 0.4.
            ScStage3LogA_0_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.3219146728515625, -128, 127.99998474121094);
            // In row 0, -128 appears only in column 1. Columns 2..5 hold -9.6438, and 2^-9.6438 ≈
            // 0.00125.
            ScStage3LogA_0_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_0_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_0_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_0_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_0_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_0_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_0_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            // Row 1 mirrors row 0 with columns 0 and 1 swapped.
            ScStage3LogA_1_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_1_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.3219146728515625, -128, 127.99998474121094);
            ScStage3LogA_1_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_1_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_1_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_1_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -9.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_1_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_1_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            // Rows 2..5 share one pattern. Columns 0 and 1 hold -2.737 (2^-2.737 ≈ 0.15), the
            // diagonal holds -0.0145 (≈ 0.99), the rest of columns 2..5 hold -8.6438 (≈ 0.0025),
            // and columns 6 and 7 hold -2.585.
            ScStage3LogA_2_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            ScStage3LogA_2_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            // The diagonal entry moves one column to the right with each row from 2 to 5.
            ScStage3LogA_2_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.014495849609375, -128, 127.99998474121094);
            ScStage3LogA_2_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_2_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_2_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_2_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_2_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_3_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            ScStage3LogA_3_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            ScStage3LogA_3_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_3_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.014495849609375, -128, 127.99998474121094);
            ScStage3LogA_3_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_3_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_3_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_3_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_4_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            ScStage3LogA_4_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            ScStage3LogA_4_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_4_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_4_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.014495849609375, -128, 127.99998474121094);
            ScStage3LogA_4_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_4_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_4_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_5_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            ScStage3LogA_5_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.7369537353515625, -128, 127.99998474121094);
            ScStage3LogA_5_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_5_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_5_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -8.643844604492188, -128, 127.99998474121094);
            ScStage3LogA_5_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.014495849609375, -128, 127.99998474121094);
            ScStage3LogA_5_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogA_5_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            // Row 6 starts the two rows that are -128 throughout. Rows 0..5 are the six with other
            // values, which matches the default ScStage3NClassesActive of 6.
            ScStage3LogA_6_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_6_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_6_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_6_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_6_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_6_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_6_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_6_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_7_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_7_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_7_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_7_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_7_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_7_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogA_7_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            // LogA_7_7 ends the table, and ScStage3LogAlphaInit follows directly.
            ScStage3LogA_7_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            // There are eight initial values, one per possible class. Values 6 and 7 sit at the
            // format minimum -128, and 2^-0.263031 ≈ 5/6.
            ScStage3LogAlphaInit_Value_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.263031005859375, -128, 127.99998474121094);
            ScStage3LogAlphaInit_Value_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.263031005859375, -128, 127.99998474121094);
            // Values 2..5 share -1.5704498291015625, and values 0 and 1 share -0.263031005859375.
            ScStage3LogAlphaInit_Value_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.5704498291015625, -128, 127.99998474121094);
            ScStage3LogAlphaInit_Value_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.5704498291015625, -128, 127.99998474121094);
            ScStage3LogAlphaInit_Value_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.5704498291015625, -128, 127.99998474121094);
            ScStage3LogAlphaInit_Value_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -1.5704498291015625, -128, 127.99998474121094);
            ScStage3LogAlphaInit_Value_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAlphaInit_Value_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            // The stored value is 1 - a1, so 0.25 means a1 = 0.75. The maximum is 1.
            ScStage3LogprobabilitySmoothingOneMinusA1 = new FixedPointNumberField(this, new UnsignedFixedPointNumberFormat(24, 1), 0.25, 0, 1);
            // The stage-three subsampling factor is limited to 1..32.
            ScStage3SubsamplingFactor = new UnsignedIntField(this, 24, 1, 32, 2);
            // 7 padding bits, a 1-bit bool and two 8-bit fields fill one 24-bit word (7 + 1 + 8 +
            // 8 = 24).
            IncreaseSize(7);
            ScStage3Smoothing_WaitForReloadFinished = new BoolField(this, false);
            // Both counts are limited to 0..8. The backtracking default is 3 here and 1 in the
            // fast set.
            ScStage3Smoothing_NPreviousEqual = new UnsignedIntField(this, 8, 0, 8, 0);
            ScStage3Smoothing_NBacktracking = new UnsignedIntField(this, 8, 0, 8, 3);
            // The fast table has the same 8 × 8 shape and the same -128 rows 6 and 7 as
            // ScStage3LogA. Its values are separate defaults.
            ScStage3LogAFast_0_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            // The fast table has -128 at [0][1] and [1][0], as the slow table does. For example,
            // 2^-2.3219 ≈ 0.2 and 2^-7.6438 ≈ 0.005.
            ScStage3LogAFast_0_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_0_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            ScStage3LogAFast_0_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            ScStage3LogAFast_0_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            ScStage3LogAFast_0_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            // In rows 0..5, columns 6 and 7 hold -2.5849609375 in both the fast and the slow
            // table.
            ScStage3LogAFast_0_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_0_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_1_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_1_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_1_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            ScStage3LogAFast_1_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            ScStage3LogAFast_1_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            ScStage3LogAFast_1_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -7.6438446044921875, -128, 127.99998474121094);
            ScStage3LogAFast_1_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_1_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            // Columns 0 and 1 of rows 2..5 hold -2.3219, the same value as the diagonal of rows 0
            // and 1.
            ScStage3LogAFast_2_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_2_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            // The fast diagonal -0.0816 gives 2^-0.0816 ≈ 0.945, and the off-diagonal -6.0589
            // gives ≈ 0.015. The slow table has ≈ 0.99 and ≈ 0.0025 at these places.
            ScStage3LogAFast_2_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.08160400390625, -128, 127.99998474121094);
            ScStage3LogAFast_2_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_2_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_2_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_2_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_2_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_3_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_3_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_3_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_3_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.08160400390625, -128, 127.99998474121094);
            ScStage3LogAFast_3_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_3_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_3_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_3_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_4_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_4_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_4_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_4_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_4_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.08160400390625, -128, 127.99998474121094);
            ScStage3LogAFast_4_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_4_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_4_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_5_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_5_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.3219146728515625, -128, 127.99998474121094);
            ScStage3LogAFast_5_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_5_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_5_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -6.0588836669921875, -128, 127.99998474121094);
            ScStage3LogAFast_5_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.08160400390625, -128, 127.99998474121094);
            ScStage3LogAFast_5_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_5_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5849609375, -128, 127.99998474121094);
            ScStage3LogAFast_6_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_6_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_6_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_6_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_6_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_6_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_6_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_6_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAFast_7_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            // Fast initial values 0 and 1 match the slow set at -0.263031005859375.
            ScStage3LogAlphaInitFast_Value_0 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.263031005859375, -128, 127.99998474121094);
            ScStage3LogAlphaInitFast_Value_1 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -0.263031005859375, -128, 127.99998474121094);
            // The fast initial values for classes 2–5 differ from the slow set (-2.5033 vs
            // -1.5704).
            ScStage3LogAlphaInitFast_Value_2 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5033416748046875, -128, 127.99998474121094);
            ScStage3LogAlphaInitFast_Value_3 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5033416748046875, -128, 127.99998474121094);
            ScStage3LogAlphaInitFast_Value_4 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5033416748046875, -128, 127.99998474121094);
            ScStage3LogAlphaInitFast_Value_5 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -2.5033416748046875, -128, 127.99998474121094);
            // Values 6 and 7 hold -128, as in the slow set.
            ScStage3LogAlphaInitFast_Value_6 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            ScStage3LogAlphaInitFast_Value_7 = new FixedPointNumberField(this, new SignedFixedPointNumberFormat(24, 8), -128, -128, 127.99998474121094);
            // This has the same 0.25 default and 0..1 bounds as the slow smoothing factor.
            ScStage3LogprobabilitySmoothingOneMinusA1Fast = new FixedPointNumberField(this, new UnsignedFixedPointNumberFormat(24, 1), 0.25, 0, 1);
            // This has the same 1..32 range and default of 2 as ScStage3SubsamplingFactor.
            ScStage3SubsamplingFactorFast = new UnsignedIntField(this, 24, 1, 32, 2);
            // This word has the same layout as the slow set: 7 + 1 + 8 + 8 = 24 bits.
            IncreaseSize(7);
            // The fast word mirrors the slow one field for field. Only NBacktracking's default
            // differs.
            ScStage3Smoothing_WaitForReloadFinishedFast = new BoolField(this, false);
            ScStage3Smoothing_NPreviousEqualFast = new UnsignedIntField(this, 8, 0, 8, 0);
            ScStage3Smoothing_NBacktrackingFast = new UnsignedIntField(this, 8, 0, 8, 1);
            // 15 padding bits, five 1-bit flags and a 4-bit field fill the final 24-bit word (15 +
            // 5 + 4 = 24). A new flag must take a padding bit.
            IncreaseSize(15);
            // The five flags follow the padding in this order, and all default to false.
            SystemFlags_EnablePowerOffMe1550 = new BoolField(this, false);
            SystemFlags_EnableAccessoryWeight = new BoolField(this, false);
            SystemFlags_EnableDatalog = new BoolField(this, false);
            SystemFlags_DisableSMicCoilMechanism = new BoolField(this, false);
            SystemFlags_WeepromAsicBatlowCheck = new BoolField(this, false);
            // The 4-bit field holds 0..15 and defaults to 5.
            SystemFlags_NumberSettings = new UnsignedIntField(this, 4, 0, 15, 5);

            // The checksum is constructed last, after every field above. 4129 is 0x1021 and 65535
            // is 0xFFFF, the CCITT polynomial and initial value of CRC-16/CCITT. If fields are
            // added above, the 0 and 1665 arguments must still describe the bank.
            new Crc16CcittChecksum(this, 0, 1665, 4129, 65535);
        }
    }
}
