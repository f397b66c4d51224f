/*
 * Writes the Swift calibration tables of the system bank for the selected operation mode. The
 * legacy flag in the defaults metadata takes a fixed path and returns early; otherwise
 * GetBinToBandAggregation supplies nine per-band bin counts that are written along with their
 * reciprocal weights before the per-mode tables. Most modes first fill every max-output-power bin
 * with -128 and then overwrite the low bins, so the order of those calls matters. The fade flag
 * only alters the high bins in the three Config modes. Each helper writes one value to every entry
 * of one bank array.
 */
using System;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Acoustic Mechanical Stimulation / Swift FADE
    /// [DSP_System.Swift]
    /// </summary>
    internal class DspSystemAcousticMechanicalStimulationModule
    {
        /// <summary>
        /// Assemble Acoustic Mechanical Stimulation module.
        /// </summary>
        /// <param name="metadata">AMS metadata.</param>
        /// <param name="defaultsMetadata">System levels metadata.</param>
        /// <param name="bank">The bank to assembly into.</param>
        internal static void Assemble(DspSystemAcousticMechanicalStimulationMetadata metadata,
            DspSystemDefaultsMetadata defaultsMetadata,
            DspSystemBankParameterSet bank)
        {
            // These two fade entries are written before the legacy check, so the legacy path sets
            // them too.
            bank.FadeStepStandard.Set(1.0);
            bank.FadeThresholdStandard.Set(-40.0);
            
            // The legacy path does not look at the operation mode, so even an unknown mode does
            // not throw here, and the bin-to-band aggregation entries are left unwritten.
            if(defaultsMetadata.Opus3Legacy)
            {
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
                // The fill must come before the per-bin writes below; bins past index 9 keep -128.
                SetAllSwiftMaxoutpowCalibration(bank, -128);
                // Bins 0 to 7 hold calibration values, then -21 at bin 8 and -80 at bin 9, with
                // -128 from the fill above after that.
                bank.SwiftMaxoutpowCalibration_Bin[0].Set(-5.0);
                bank.SwiftMaxoutpowCalibration_Bin[1].Set(-5.0);
                bank.SwiftMaxoutpowCalibration_Bin[2].Set(-8.0);
                bank.SwiftMaxoutpowCalibration_Bin[3].Set(-9.0);
                bank.SwiftMaxoutpowCalibration_Bin[4].Set(-6.0);
                bank.SwiftMaxoutpowCalibration_Bin[5].Set(-6.0);
                bank.SwiftMaxoutpowCalibration_Bin[6].Set(-5.0);
                bank.SwiftMaxoutpowCalibration_Bin[7].Set(-9.0);
                bank.SwiftMaxoutpowCalibration_Bin[8].Set(-21.0);
                bank.SwiftMaxoutpowCalibration_Bin[9].Set(-80.0);
                
                // Returning here skips the aggregation loop and the mode switch below.
                return;
            }
            
            // Only the SevenBandsConfig1, EightBandsConfig1 and EightBandsConfig2 branches read
            // this flag.
            bool fadeMaximumOutputPower = metadata.FadeMaximumOutputPower;
            int[] binToBandAggregation;
            // An unknown mode throws ArgumentOutOfRangeException here, after the two fade entries
            // are already written but before any aggregation entry is.
            binToBandAggregation = GetBinToBandAggregation(metadata.OperationMode);

            // The loop assumes nine entries, and every array the helper returns has nine.
            for (int i = 0; i < 9; i++)
            {
                bank.SwiftBinToBandAggregation_Band[i].Set(binToBandAggregation[i]);
                // The int count becomes a double, so the division is floating point. The result is
                // capped just under 1, so a count of 1 gives 1.0 capped to 0.9999998807907104,
                // while 8 gives 0.125 and 17 gives about 0.0588.
                bank.SwiftBinToBandInputCalibrationWeighting_Band[i].Set(Math.Min(1.0 / binToBandAggregation[i], 0.9999998807907104));
            }
            
            // This switch has no default branch; unknown modes have already thrown in
            // GetBinToBandAggregation.
            switch (metadata.OperationMode)
            {
                // This mode writes bins 0 to 31 directly without a -128 fill. It leaves the input
                // power calibration and the system calibration curve untouched and ignores the
                // fade flag.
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
                    break;
                // Bins 0 to 10 here cover the first seven bands of the aggregation
                // {1,1,1,1,1,2,4,6,15}, whose running total is 11 after band 6.
                case AmsOperationMode.SevenBandsConfig1:
                    bank.SwiftInputPowerCalibration_Band[0].Set(42.82148742675781);
                    bank.SwiftInputPowerCalibration_Band[1].Set(45.113800048828125);
                    bank.SwiftInputPowerCalibration_Band[2].Set(45.19731140136719);
                    bank.SwiftInputPowerCalibration_Band[3].Set(45.19731140136719);
                    bank.SwiftInputPowerCalibration_Band[4].Set(45.19731140136719);
                    bank.SwiftInputPowerCalibration_Band[5].Set(42.53813171386719);
                    bank.SwiftInputPowerCalibration_Band[6].Set(40.792510986328125);
                    bank.SwiftInputPowerCalibration_Band[7].Set(40.440155029296875);
                    bank.SwiftInputPowerCalibration_Band[8].Set(40.440155029296875);
                    
                    // Fill first, so that with the fade flag set, bins 13 to 31 stay at -128.
                    SetAllSwiftMaxoutpowCalibration(bank, -128);
                    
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
                    // Without the fade flag, bins 11 to 31 get their own values; with it, only
                    // bins 11 and 12 are written.
                    if (!fadeMaximumOutputPower)
                    {
                        bank.SwiftMaxoutpowCalibration_Bin[11].Set(-9.084159068146327);
                        bank.SwiftMaxoutpowCalibration_Bin[12].Set(-3.908527693416591);
                        bank.SwiftMaxoutpowCalibration_Bin[13].Set(-2.4896838089935223);
                        bank.SwiftMaxoutpowCalibration_Bin[14].Set(-3.1530530497171334);
                        bank.SwiftMaxoutpowCalibration_Bin[15].Set(-5.12042630802382);
                        bank.SwiftMaxoutpowCalibration_Bin[16].Set(-7.865132993934592);
                        bank.SwiftMaxoutpowCalibration_Bin[17].Set(-6.897531572107891);
                        bank.SwiftMaxoutpowCalibration_Bin[18].Set(-5.162952933726739);
                        bank.SwiftMaxoutpowCalibration_Bin[19].Set(-2.93332750917401);
                        bank.SwiftMaxoutpowCalibration_Bin[20].Set(-3.01539645724662);
                        bank.SwiftMaxoutpowCalibration_Bin[21].Set(-3.9531828838830485);
                        bank.SwiftMaxoutpowCalibration_Bin[22].Set(-3.355118018145845);
                        bank.SwiftMaxoutpowCalibration_Bin[23].Set(-3.539419311921268);
                        bank.SwiftMaxoutpowCalibration_Bin[24].Set(-3.7189395398092806);
                        bank.SwiftMaxoutpowCalibration_Bin[25].Set(-3.29241198270692);
                        bank.SwiftMaxoutpowCalibration_Bin[26].Set(-3.7739986654164532);
                        bank.SwiftMaxoutpowCalibration_Bin[27].Set(-3.2707229474451154);
                        bank.SwiftMaxoutpowCalibration_Bin[28].Set(-3.6613199320031065);
                        bank.SwiftMaxoutpowCalibration_Bin[29].Set(-3.4127228773532643);
                        bank.SwiftMaxoutpowCalibration_Bin[30].Set(-4.1666360722305775);
                        bank.SwiftMaxoutpowCalibration_Bin[31].Set(-3.0447444887746897);
                    }
                    else
                    {
                        // With fade set, the bin right after the seven-band span gets -21, the
                        // next gets -80, and the rest keep -128, the same -21, -80, -128 run the
                        // legacy path uses.
                        bank.SwiftMaxoutpowCalibration_Bin[11].Set(-21.0);
                        bank.SwiftMaxoutpowCalibration_Bin[12].Set(-80.0);
                    }
                    break;
                // The aggregation {1,1,1,1,1,2,3,7,15} reaches 17 bins after band 7, so bins 0 to
                // 16 always get values and the fade split starts at bin 17.
                case AmsOperationMode.EightBandsConfig1:
                    bank.SwiftInputPowerCalibration_Band[0].Set(42.82148742675781);
                    bank.SwiftInputPowerCalibration_Band[1].Set(45.113800048828125);
                    bank.SwiftInputPowerCalibration_Band[2].Set(45.19731140136719);
                    bank.SwiftInputPowerCalibration_Band[3].Set(45.19731140136719);
                    bank.SwiftInputPowerCalibration_Band[4].Set(45.19731140136719);
                    bank.SwiftInputPowerCalibration_Band[5].Set(42.53813171386719);
                    bank.SwiftInputPowerCalibration_Band[6].Set(41.34629821777344);
                    bank.SwiftInputPowerCalibration_Band[7].Set(40.440155029296875);
                    bank.SwiftInputPowerCalibration_Band[8].Set(40.440155029296875);
                    
                    // Fill first, so that with fade set, bins 19 to 31 stay at -128.
                    SetAllSwiftMaxoutpowCalibration(bank, -128);
                    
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
                    // Without fade, bins 17 to 31 get per-bin values; with fade, only 17 and 18
                    // are written.
                    if (!fadeMaximumOutputPower)
                    {
                        bank.SwiftMaxoutpowCalibration_Bin[17].Set(-7.1949556224001245);
                        bank.SwiftMaxoutpowCalibration_Bin[18].Set(-5.2266765354753435);
                        bank.SwiftMaxoutpowCalibration_Bin[19].Set(-2.6893393753376564);
                        bank.SwiftMaxoutpowCalibration_Bin[20].Set(-3.1228945649155087);
                        bank.SwiftMaxoutpowCalibration_Bin[21].Set(-4.010973401037653);
                        bank.SwiftMaxoutpowCalibration_Bin[22].Set(-3.327061950745641);
                        bank.SwiftMaxoutpowCalibration_Bin[23].Set(-3.5628470622710875);
                        bank.SwiftMaxoutpowCalibration_Bin[24].Set(-3.565779599882781);
                        bank.SwiftMaxoutpowCalibration_Bin[25].Set(-3.3941946323665046);
                        bank.SwiftMaxoutpowCalibration_Bin[26].Set(-3.7188984502599602);
                        bank.SwiftMaxoutpowCalibration_Bin[27].Set(-3.3021564177354037);
                        bank.SwiftMaxoutpowCalibration_Bin[28].Set(-3.7107354268019783);
                        bank.SwiftMaxoutpowCalibration_Bin[29].Set(-3.2843937274639465);
                        bank.SwiftMaxoutpowCalibration_Bin[30].Set(-3.8042824008280363);
                        bank.SwiftMaxoutpowCalibration_Bin[31].Set(-3.3387515864313038);
                    }
                    else
                    {
                        bank.SwiftMaxoutpowCalibration_Bin[17].Set(-21.0);
                        bank.SwiftMaxoutpowCalibration_Bin[18].Set(-80.0);
                    }
                    break;
                // The aggregation {1,1,1,2,2,3,4,5,13} reaches 19 bins after band 7, so bins 0 to
                // 18 always get values and the fade split starts at bin 19.
                case AmsOperationMode.EightBandsConfig2:
                    bank.SwiftInputPowerCalibration_Band[0].Set(42.82149);
                    bank.SwiftInputPowerCalibration_Band[1].Set(45.11380);
                    bank.SwiftInputPowerCalibration_Band[2].Set(45.19731);
                    bank.SwiftInputPowerCalibration_Band[3].Set(42.53813);
                    bank.SwiftInputPowerCalibration_Band[4].Set(42.53813);
                    bank.SwiftInputPowerCalibration_Band[5].Set(41.34630);
                    bank.SwiftInputPowerCalibration_Band[6].Set(40.79251);
                    bank.SwiftInputPowerCalibration_Band[7].Set(40.55449);
                    bank.SwiftInputPowerCalibration_Band[8].Set(40.44016);
                    
                    // Fill first, so that with fade set, bins 21 to 31 stay at -128.
                    SetAllSwiftMaxoutpowCalibration(bank, -128);
                    
                    bank.SwiftMaxoutpowCalibration_Bin[0].Set(-2.76717);
                    bank.SwiftMaxoutpowCalibration_Bin[1].Set(-8.33163);
                    bank.SwiftMaxoutpowCalibration_Bin[2].Set(-5.96681);
                    bank.SwiftMaxoutpowCalibration_Bin[3].Set(-5.29053);
                    bank.SwiftMaxoutpowCalibration_Bin[4].Set(-5.09587);
                    bank.SwiftMaxoutpowCalibration_Bin[5].Set(-5.27168);
                    bank.SwiftMaxoutpowCalibration_Bin[6].Set(-7.90752);
                    bank.SwiftMaxoutpowCalibration_Bin[7].Set(-5.04816);
                    bank.SwiftMaxoutpowCalibration_Bin[8].Set(-4.67390);
                    bank.SwiftMaxoutpowCalibration_Bin[9].Set(-5.04138);
                    bank.SwiftMaxoutpowCalibration_Bin[10].Set(-8.26725);
                    bank.SwiftMaxoutpowCalibration_Bin[11].Set(-4.54144);
                    bank.SwiftMaxoutpowCalibration_Bin[12].Set(-2.80389);
                    bank.SwiftMaxoutpowCalibration_Bin[13].Set(-7.88990);
                    bank.SwiftMaxoutpowCalibration_Bin[14].Set(-7.54455);
                    bank.SwiftMaxoutpowCalibration_Bin[15].Set(-3.90225);
                    bank.SwiftMaxoutpowCalibration_Bin[16].Set(-3.05790);
                    bank.SwiftMaxoutpowCalibration_Bin[17].Set(-4.44358);
                    bank.SwiftMaxoutpowCalibration_Bin[18].Set(-7.77477);

                    // Without fade, bins 19 to 31 get per-bin values; with fade, only bins 19 and
                    // 20 are written.
                    if ( !fadeMaximumOutputPower )
                    {
                        bank.SwiftMaxoutpowCalibration_Bin[19].Set(-6.86135);
                        bank.SwiftMaxoutpowCalibration_Bin[20].Set(-4.86616);
                        bank.SwiftMaxoutpowCalibration_Bin[21].Set(-3.64106);
                        bank.SwiftMaxoutpowCalibration_Bin[22].Set(-2.88938);
                        bank.SwiftMaxoutpowCalibration_Bin[23].Set(-3.54928);
                        bank.SwiftMaxoutpowCalibration_Bin[24].Set(-3.66403);
                        bank.SwiftMaxoutpowCalibration_Bin[25].Set(-3.50365);
                        bank.SwiftMaxoutpowCalibration_Bin[26].Set(-3.73088);
                        bank.SwiftMaxoutpowCalibration_Bin[27].Set(-3.28855);
                        bank.SwiftMaxoutpowCalibration_Bin[28].Set(-3.78988);
                        bank.SwiftMaxoutpowCalibration_Bin[29].Set(-3.33835);
                        bank.SwiftMaxoutpowCalibration_Bin[30].Set(-3.79504);
                        bank.SwiftMaxoutpowCalibration_Bin[31].Set(-3.36500);
                    }
                    else
                    {
                        bank.SwiftMaxoutpowCalibration_Bin[19].Set(-21.0);
                        bank.SwiftMaxoutpowCalibration_Bin[20].Set(-80.0);
                    }
                    break;
                // The input power values and system curve match the legacy path above. Bins 0 to 7
                // match NineBandsDefault, and the fade flag is not consulted.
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
                    // Fill first, so that bins 10 to 31 stay at -128.
                    SetAllSwiftMaxoutpowCalibration(bank, -128);
                    
                    bank.SwiftMaxoutpowCalibration_Bin[0].Set(-2.7146531190691903);
                    bank.SwiftMaxoutpowCalibration_Bin[1].Set(-7.686380324889672);
                    bank.SwiftMaxoutpowCalibration_Bin[2].Set(-6.163412139511024);
                    bank.SwiftMaxoutpowCalibration_Bin[3].Set(-5.331539157478435);
                    bank.SwiftMaxoutpowCalibration_Bin[4].Set(-5.019865536739406);
                    bank.SwiftMaxoutpowCalibration_Bin[5].Set(-5.059257000397164);
                    bank.SwiftMaxoutpowCalibration_Bin[6].Set(-8.47087250533447);
                    bank.SwiftMaxoutpowCalibration_Bin[7].Set(-7.269108522338826);
                    // Bins 8 and 9 get the same -21 and -80 that the legacy path writes.
                    bank.SwiftMaxoutpowCalibration_Bin[8].Set(-21.0);
                    bank.SwiftMaxoutpowCalibration_Bin[9].Set(-80.0);
                    break;
            }
        }

        /// <summary>
        /// Returns nine per-band bin counts, each from a new array. Each returned array sums to 32,
        /// e.g. 7 × 1 + 8 + 17 = 32 and 1 + 1 + 1 + 2 + 2 + 3 + 4 + 5 + 13 = 32, matching bins 0 to
        /// 31 written by Assemble.
        /// </summary>
        internal static int[] GetBinToBandAggregation(AmsOperationMode amsMode)
        {
            switch (amsMode)
            {
                // The two modes share one aggregation but differ in the calibration tables
                // Assemble writes.
                case AmsOperationMode.NineBandsDefault:
                case AmsOperationMode.SevenBandsLegacy:
                    return new []{1, 1, 1, 1, 1, 1, 1, 8, 17};
                case AmsOperationMode.SevenBandsConfig1:
                    return new []{1, 1, 1, 1, 1, 2, 4,  6, 15};
                case AmsOperationMode.EightBandsConfig1:
                    return new []{1, 1, 1, 1, 1, 2, 3,  7, 15};
                case AmsOperationMode.EightBandsConfig2:
                    return new []{1, 1, 1, 2, 2, 3, 4,  5, 13};
                // Any other value throws ArgumentOutOfRangeException naming the parameter, which
                // makes Assemble fail before its aggregation writes.
                default:
                    throw new ArgumentOutOfRangeException(nameof(amsMode));
            }
        }

        /// <summary>
        /// Writes the same value to every entry of the bank's system calibration curve; only the
        /// legacy paths call it.
        /// </summary>
        private static void SetAllSwiftSystemCalibrationCurve(DspSystemBankParameterSet bank, double value)
        {
            foreach (FixedPointNumberField parameter in bank.SwiftSystemCalibrationCurve_Bin)
            {
                parameter.Set(value);
            }
        }
        
        /// <summary>
        /// Writes one value to every max-output-power bin; callers use it as a fill before
        /// overwriting the low bins.
        /// </summary>
        private static void SetAllSwiftMaxoutpowCalibration(DspSystemBankParameterSet bank, double value)
        {
            foreach (FixedPointNumberField parameter in bank.SwiftMaxoutpowCalibration_Bin)
            {
                parameter.Set(value);
            }
        }
    }
}
