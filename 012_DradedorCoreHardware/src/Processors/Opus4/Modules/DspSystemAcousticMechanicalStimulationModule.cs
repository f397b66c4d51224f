/*
 * Fills the system bank's acoustic mechanical stimulation calibration. The fade step and threshold
 * are always set, followed by either the legacy table or one of four operation-mode tables. Each
 * table writes some combination of per-band input power calibration, bin-to-band aggregation with
 * its weighting, a flat system calibration curve and per-bin maximum output power. Where a fill
 * helper runs, it resets a whole array to one value first, and the explicit entries then overwrite
 * only the leading bins. GetBindToBandAggregation returns per-mode aggregation counts as a plain
 * array without touching a bank.
 */
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using System;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DspSystemAcousticMechanicalStimulationModule
    {
        /// <summary>
        /// Writes into bank in place. The legacy flag takes precedence, and metadata.OperationMode
        /// is ignored completely when it is set. An OperationMode value outside the four handled
        /// cases leaves everything except the fade values unchanged.
        /// </summary>
        internal static void Assemble(DspSystemAcousticMechanicalStimulationMetadata metadata,
            DspSystemDefaultsMetadata defaultsMetadata, DspSystemBankParameterSet bank)
        {
            // The fade values are set first, so they are written on every path, including the
            // early returns below.
            bank.FadeStepStandard.Set(1.0);
            bank.FadeThresholdStandard.Set(-40.0);

            var isLegacy = defaultsMetadata.Opus3Legacy;

            // The legacy path writes the same input power and system curve values as
            // SevenBandsLegacy, but integer output limits for bins 0 to 7.
            if (isLegacy)
            {
                // Nine band entries are written here but no aggregation or weighting, so the bank
                // keeps whatever aggregation it already holds.
                bank.SwiftInputPowerCalibration_Band[0].Set(45.12359619140625);
                bank.SwiftInputPowerCalibration_Band[1].Set(46.12359619140625);
                bank.SwiftInputPowerCalibration_Band[2].Set(46.12359619140625);
                bank.SwiftInputPowerCalibration_Band[3].Set(46.12359619140625);
                bank.SwiftInputPowerCalibration_Band[4].Set(46.12359619140625);
                bank.SwiftInputPowerCalibration_Band[5].Set(46.12359619140625);
                bank.SwiftInputPowerCalibration_Band[6].Set(46.12359619140625);
                bank.SwiftInputPowerCalibration_Band[7].Set(41.36643981933594);
                bank.SwiftInputPowerCalibration_Band[8].Set(41.36643981933594);
                // Flattens the entire system calibration curve to one value. Only this path and
                // SevenBandsLegacy write the curve.
                SetAllSwiftSystemCalibrationCurve(bank, -4.6500091552734375);
                // Every output power bin is set to -128.0 first, so bins from index 10 onward keep
                // that value and only bins 0 to 9 receive real limits.
                SetAllSwiftMaxoutpowCalibration(bank, -128.0);

                bank.SwiftMaxoutpowCalibration_Bin[0].Set(-5);
                bank.SwiftMaxoutpowCalibration_Bin[1].Set(-5);
                bank.SwiftMaxoutpowCalibration_Bin[2].Set(-8);
                bank.SwiftMaxoutpowCalibration_Bin[3].Set(-9);
                bank.SwiftMaxoutpowCalibration_Bin[4].Set(-6);
                bank.SwiftMaxoutpowCalibration_Bin[5].Set(-6);
                bank.SwiftMaxoutpowCalibration_Bin[6].Set(-5);
                bank.SwiftMaxoutpowCalibration_Bin[7].Set(-9);
                // The closing pair -21 and -80 also ends the written bins of SevenBandsLegacy,
                // SevenBandsConfig1 and EightBandsConfig1.
                bank.SwiftMaxoutpowCalibration_Bin[8].Set(-21);
                bank.SwiftMaxoutpowCalibration_Bin[9].Set(-80);
            }
            else
            {
                switch (metadata.OperationMode)
                {
                    // NineBandsDefault writes only output power bins 0 to 31. It does no -128.0
                    // reset and writes no aggregation, band input calibration or system curve, so
                    // those keep their prior bank values. Its bins 0 to 7 equal those of
                    // SevenBandsLegacy.
                    case AmsOperationMode.NineBandsDefault:
                        bank.SwiftMaxoutpowCalibration_Bin[0].Set(-2.7146531190691903);
                        bank.SwiftMaxoutpowCalibration_Bin[1].Set(-7.686380324889672);
                        bank.SwiftMaxoutpowCalibration_Bin[2].Set(-6.163412139511024);
                        bank.SwiftMaxoutpowCalibration_Bin[3].Set(-5.331539157478435);
                        bank.SwiftMaxoutpowCalibration_Bin[4].Set(-5.019865536739406);
                        bank.SwiftMaxoutpowCalibration_Bin[5].Set(-5.059257000397164);
                        bank.SwiftMaxoutpowCalibration_Bin[6].Set(-8.47087250533447);
                        bank.SwiftMaxoutpowCalibration_Bin[7].Set(-7.269108522338826);
                        bank.SwiftMaxoutpowCalibration_Bin[8].Set(-3.7615586744684926);
                        bank.SwiftMaxoutpowCalibration_Bin[9].Set(-2.4787375749670844);
                        bank.SwiftMaxoutpowCalibration_Bin[10].Set(-4.143474162152216);
                        bank.SwiftMaxoutpowCalibration_Bin[11].Set(-4.193860759547963);
                        bank.SwiftMaxoutpowCalibration_Bin[12].Set(-1.7928010902564502);
                        bank.SwiftMaxoutpowCalibration_Bin[13].Set(-4.9440512805643575);
                        bank.SwiftMaxoutpowCalibration_Bin[14].Set(-8.327977280995537);
                        bank.SwiftMaxoutpowCalibration_Bin[15].Set(-8.654105442901315);
                        bank.SwiftMaxoutpowCalibration_Bin[16].Set(-4.772919525343237);
                        bank.SwiftMaxoutpowCalibration_Bin[17].Set(-1.9157504159102743);
                        bank.SwiftMaxoutpowCalibration_Bin[18].Set(-4.091967591906432);
                        bank.SwiftMaxoutpowCalibration_Bin[19].Set(-3.9138059196593886);
                        bank.SwiftMaxoutpowCalibration_Bin[20].Set(-3.094755645870478);
                        bank.SwiftMaxoutpowCalibration_Bin[21].Set(-3.8103049233741455);
                        bank.SwiftMaxoutpowCalibration_Bin[22].Set(-3.361113196601643);
                        bank.SwiftMaxoutpowCalibration_Bin[23].Set(-3.508256694500714);
                        bank.SwiftMaxoutpowCalibration_Bin[24].Set(-3.7240418350305227);
                        bank.SwiftMaxoutpowCalibration_Bin[25].Set(-3.3887510838662003);
                        bank.SwiftMaxoutpowCalibration_Bin[26].Set(-3.7306558328708377);
                        bank.SwiftMaxoutpowCalibration_Bin[27].Set(-3.3055637954578536);
                        bank.SwiftMaxoutpowCalibration_Bin[28].Set(-3.409678604410537);
                        bank.SwiftMaxoutpowCalibration_Bin[29].Set(-3.3882060692403186);
                        bank.SwiftMaxoutpowCalibration_Bin[30].Set(-5.311323069922381);
                        bank.SwiftMaxoutpowCalibration_Bin[31].Set(-2.3923629467328844);
                        return;
                    case AmsOperationMode.SevenBandsConfig1:
                        // Aggregation counts per band are 1, 1, 1, 1, 1, 2, 4, 6 and 15, which sum
                        // to 32 bins.
                        bank.SwiftBinToBandAggregation_Band[0].Set(1);
                        bank.SwiftBinToBandAggregation_Band[1].Set(1);
                        bank.SwiftBinToBandAggregation_Band[2].Set(1);
                        bank.SwiftBinToBandAggregation_Band[3].Set(1);
                        bank.SwiftBinToBandAggregation_Band[4].Set(1);
                        bank.SwiftBinToBandAggregation_Band[5].Set(2);
                        bank.SwiftBinToBandAggregation_Band[6].Set(4);
                        bank.SwiftBinToBandAggregation_Band[7].Set(6);
                        bank.SwiftBinToBandAggregation_Band[8].Set(15);
                        // Each band's weighting is the reciprocal of its aggregation count. For
                        // example, band 6 aggregates 4 bins and gets 1/4 = 0.25, while single-bin
                        // bands get 0.9999998807907104 rather than 1.0.
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[0].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[1].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[2].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[3].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[4].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[5].Set(1.0 / 2.0);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[6].Set(1.0 / 4.0);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[7].Set(1.0 / 6.0);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[8].Set(1.0 / 15.0);
                        // Only band 6 differs from EightBandsConfig1, at about 40.79 here against
                        // about 41.35 there.
                        bank.SwiftInputPowerCalibration_Band[0].Set(42.82148742675781);
                        bank.SwiftInputPowerCalibration_Band[1].Set(45.113800048828125);
                        bank.SwiftInputPowerCalibration_Band[2].Set(45.19731140136719);
                        bank.SwiftInputPowerCalibration_Band[3].Set(45.19731140136719);
                        bank.SwiftInputPowerCalibration_Band[4].Set(45.19731140136719);
                        bank.SwiftInputPowerCalibration_Band[5].Set(42.53813171386719);
                        bank.SwiftInputPowerCalibration_Band[6].Set(40.792510986328125);
                        bank.SwiftInputPowerCalibration_Band[7].Set(40.440155029296875);
                        bank.SwiftInputPowerCalibration_Band[8].Set(40.440155029296875);
                        // The reset comes first because the list below stops at bin 12, so bins
                        // from 13 onward keep -128.0.
                        SetAllSwiftMaxoutpowCalibration(bank, -128.0);
                        bank.SwiftMaxoutpowCalibration_Bin[0].Set(-2.6757511486379926);
                        bank.SwiftMaxoutpowCalibration_Bin[1].Set(-7.55441518900694);
                        bank.SwiftMaxoutpowCalibration_Bin[2].Set(-6.081808915629967);
                        bank.SwiftMaxoutpowCalibration_Bin[3].Set(-5.5020070951696916);
                        bank.SwiftMaxoutpowCalibration_Bin[4].Set(-5.350879949734566);
                        bank.SwiftMaxoutpowCalibration_Bin[5].Set(-4.874876833161885);
                        bank.SwiftMaxoutpowCalibration_Bin[6].Set(-8.415149193994317);
                        bank.SwiftMaxoutpowCalibration_Bin[7].Set(-6.378442015432196);
                        bank.SwiftMaxoutpowCalibration_Bin[8].Set(-3.2414285453815275);
                        bank.SwiftMaxoutpowCalibration_Bin[9].Set(-2.9620676621265005);
                        bank.SwiftMaxoutpowCalibration_Bin[10].Set(-8.132835972856093);
                        bank.SwiftMaxoutpowCalibration_Bin[11].Set(-21);
                        bank.SwiftMaxoutpowCalibration_Bin[12].Set(-80);
                        return;
                    case AmsOperationMode.EightBandsConfig1:
                        // This differs from SevenBandsConfig1 only in bands 6 and 7, which
                        // aggregate 3 and 7 bins instead of 4 and 6. The total stays at 32.
                        bank.SwiftBinToBandAggregation_Band[0].Set(1);
                        bank.SwiftBinToBandAggregation_Band[1].Set(1);
                        bank.SwiftBinToBandAggregation_Band[2].Set(1);
                        bank.SwiftBinToBandAggregation_Band[3].Set(1);
                        bank.SwiftBinToBandAggregation_Band[4].Set(1);
                        bank.SwiftBinToBandAggregation_Band[5].Set(2);
                        bank.SwiftBinToBandAggregation_Band[6].Set(3);
                        bank.SwiftBinToBandAggregation_Band[7].Set(7);
                        bank.SwiftBinToBandAggregation_Band[8].Set(15);
                        // The weightings again follow 1/count, giving 1/3 for band 6 and 1/7 for
                        // band 7.
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[0].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[1].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[2].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[3].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[4].Set(0.9999998807907104);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[5].Set(1.0 / 2.0);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[6].Set(1.0 / 3.0);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[7].Set(1.0 / 7.0);
                        bank.SwiftBinToBandInputCalibrationWeighting_Band[8].Set(1.0 / 15.0);
                        bank.SwiftInputPowerCalibration_Band[0].Set(42.82148742675781);
                        bank.SwiftInputPowerCalibration_Band[1].Set(45.113800048828125);
                        bank.SwiftInputPowerCalibration_Band[2].Set(45.19731140136719);
                        bank.SwiftInputPowerCalibration_Band[3].Set(45.19731140136719);
                        bank.SwiftInputPowerCalibration_Band[4].Set(45.19731140136719);
                        bank.SwiftInputPowerCalibration_Band[5].Set(42.53813171386719);
                        bank.SwiftInputPowerCalibration_Band[6].Set(41.34629821777344);
                        bank.SwiftInputPowerCalibration_Band[7].Set(40.440155029296875);
                        bank.SwiftInputPowerCalibration_Band[8].Set(40.440155029296875);
                        // After the reset, bins 0 to 18 are written and bins from 19 onward stay
                        // at -128.0.
                        SetAllSwiftMaxoutpowCalibration(bank, -128.0);
                        bank.SwiftMaxoutpowCalibration_Bin[0].Set(-2.745413588618341);
                        bank.SwiftMaxoutpowCalibration_Bin[1].Set(-7.540177398396816);
                        bank.SwiftMaxoutpowCalibration_Bin[2].Set(-5.841502029451203);
                        bank.SwiftMaxoutpowCalibration_Bin[3].Set(-5.771648576954227);
                        bank.SwiftMaxoutpowCalibration_Bin[4].Set(-5.293334514956509);
                        bank.SwiftMaxoutpowCalibration_Bin[5].Set(-4.932397585455181);
                        bank.SwiftMaxoutpowCalibration_Bin[6].Set(-7.568793898067657);
                        bank.SwiftMaxoutpowCalibration_Bin[7].Set(-5.29865373943915);
                        bank.SwiftMaxoutpowCalibration_Bin[8].Set(-4.638586830317333);
                        bank.SwiftMaxoutpowCalibration_Bin[9].Set(-4.598713162451913);
                        bank.SwiftMaxoutpowCalibration_Bin[10].Set(-8.801564647713235);
                        bank.SwiftMaxoutpowCalibration_Bin[11].Set(-6.1973699978741195);
                        bank.SwiftMaxoutpowCalibration_Bin[12].Set(-2.0407881968460835);
                        bank.SwiftMaxoutpowCalibration_Bin[13].Set(-2.9185797225297723);
                        bank.SwiftMaxoutpowCalibration_Bin[14].Set(-3.1257467787097895);
                        bank.SwiftMaxoutpowCalibration_Bin[15].Set(-5.029146862923167);
                        bank.SwiftMaxoutpowCalibration_Bin[16].Set(-8.170336135694715);
                        bank.SwiftMaxoutpowCalibration_Bin[17].Set(-21);
                        bank.SwiftMaxoutpowCalibration_Bin[18].Set(-80);
                        return;
                    // Uses the same input power and system curve values as the legacy path. Only
                    // output bins 0 to 7 differ, and they take the NineBandsDefault values.
                    case AmsOperationMode.SevenBandsLegacy:
                        bank.SwiftInputPowerCalibration_Band[0].Set(45.12359619140625);
                        bank.SwiftInputPowerCalibration_Band[1].Set(46.12359619140625);
                        bank.SwiftInputPowerCalibration_Band[2].Set(46.12359619140625);
                        bank.SwiftInputPowerCalibration_Band[3].Set(46.12359619140625);
                        bank.SwiftInputPowerCalibration_Band[4].Set(46.12359619140625);
                        bank.SwiftInputPowerCalibration_Band[5].Set(46.12359619140625);
                        bank.SwiftInputPowerCalibration_Band[6].Set(46.12359619140625);
                        bank.SwiftInputPowerCalibration_Band[7].Set(41.36643981933594);
                        bank.SwiftInputPowerCalibration_Band[8].Set(41.36643981933594);
                        SetAllSwiftSystemCalibrationCurve(bank, -4.6500091552734375);
                        SetAllSwiftMaxoutpowCalibration(bank, -128.0);

                        bank.SwiftMaxoutpowCalibration_Bin[0].Set(-2.7146531190691903);
                        bank.SwiftMaxoutpowCalibration_Bin[1].Set(-7.686380324889672);
                        bank.SwiftMaxoutpowCalibration_Bin[2].Set(-6.163412139511024);
                        bank.SwiftMaxoutpowCalibration_Bin[3].Set(-5.331539157478435);
                        bank.SwiftMaxoutpowCalibration_Bin[4].Set(-5.019865536739406);
                        bank.SwiftMaxoutpowCalibration_Bin[5].Set(-5.059257000397164);
                        bank.SwiftMaxoutpowCalibration_Bin[6].Set(-8.47087250533447);
                        bank.SwiftMaxoutpowCalibration_Bin[7].Set(-7.269108522338826);
                        bank.SwiftMaxoutpowCalibration_Bin[8].Set(-21);
                        bank.SwiftMaxoutpowCalibration_Bin[9].Set(-80);
                        return;
                }
            }
        }

        /// <summary>
        /// Returns a new array on each call, and the counts always sum to 32. For SevenBandsConfig1
        /// and EightBandsConfig1 they equal what Assemble writes. NineBandsDefault and
        /// SevenBandsLegacy share 1, 1, 1, 1, 1, 1, 1, 8, 17, which Assemble never writes to the
        /// bank. Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        internal static uint[] GetBindToBandAggregation(AmsOperationMode amsMode)
        {
            switch (amsMode)
            {
                case AmsOperationMode.NineBandsDefault:
                    return new uint[] {1, 1, 1, 1, 1, 1, 1, 8, 17};
                case AmsOperationMode.SevenBandsLegacy:
                    return new uint[] {1, 1, 1, 1, 1, 1, 1, 8, 17};
                case AmsOperationMode.SevenBandsConfig1:
                    return new uint[] {1, 1, 1, 1, 1, 2, 4, 6, 15};
                case AmsOperationMode.EightBandsConfig1:
                    return new uint[] {1, 1, 1, 1, 1, 2, 3, 7, 15};
                default:
                    throw new ArgumentOutOfRangeException(nameof(amsMode));
            }
        }

        /// <summary>
        /// Overwrites every element of the curve, however many the bank holds. It is used by the
        /// legacy path and by SevenBandsLegacy.
        /// </summary>
        private static void SetAllSwiftSystemCalibrationCurve(DspSystemBankParameterSet bank, double value)
        {
            foreach (var field in bank.SwiftSystemCalibrationCurve_Bin)
            {
                field.Set(value);
            }
        }

        /// <summary>
        /// Callers run this before writing a prefix of bins so that the remaining bins keep this
        /// value. NineBandsDefault does not call it.
        /// </summary>
        private static void SetAllSwiftMaxoutpowCalibration(DspSystemBankParameterSet bank, double value)
        {
            foreach (var field in bank.SwiftMaxoutpowCalibration_Bin)
            {
                field.Set(value);
            }
        }
    }
}
