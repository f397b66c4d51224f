/*
 * Loads one fixed set of signal-classification settings into a bank parameter set, keyed by the
 * preset held in the metadata. The only control flow is one switch. Every call first writes the
 * two fade values, then the switch writes the full preset table for the one recognised preset. The
 * table runs through stage-one filters, stage-two filters and scalars, the stage-three weight
 * arrays, the log-energy thresholds, and two stage-three matrix blocks, the plain one and the Fast
 * one. Nothing is read back or computed: each value is a literal passed to the bank's Set calls,
 * so the bank is the only state touched.
 */
namespace Dradedor.SignalProcessing.Asp2.Modules;

/// <summary>
/// Holds no fields and no instance state; its one method is static, so callers use it without
/// creating an instance.
/// </summary>
internal class DspSystemSignalClassificationModule
{
    /// <summary>
    /// Writes the fixed classifier settings for the preset named in the metadata into the bank. The
    /// fade values are written for every preset. The filter, feature, classifier and transition
    /// settings are written only for SET_20180618. Any other preset leaves those
    /// fields as they were, so the bank keeps whatever it held before this call.
    /// </summary>
    internal static void Assemble(Metadata.DspSystemSignalClassificationMetadata signalClassificationMetadata, ParameterSets.DspSystemBankParameterSet bank)
    {
        // These two writes run before the switch, so they land in the bank even when the later
        // property access fails. A null metadata argument throws at the switch only after both
        // fade values are already set, while a null bank throws here before anything is written.
        bank.FadeStepSc.Set(0.001);
        bank.FadeThresholdSc.Set(0.0);

        // The switch has no default branch. Any preset value other than the one case below skips
        // every write after the fades. Adding a new preset therefore means a new case that sets
        // each field itself, or the bank keeps values from whatever was loaded before.
        switch (signalClassificationMetadata.ParameterSet)
        {
            // The case body is a flat list of Set calls in a fixed order. No write depends on
            // another, so reordering them does not change the final bank contents.
            case Metadata.ScParameterSet.SET_20180618:
                // In this section B1 is exactly twice B0 and B2 equals B0: 0.003309048345274679 ×
                // 2 = 0.006618096690549358. Editing one of the three without the others breaks
                // that ratio.
                bank.ScStage1TimeDomainFilter01_Bq01_B0.Set(0.003309048345274679);
                bank.ScStage1TimeDomainFilter01_Bq01_B1.Set(0.006618096690549358);
                bank.ScStage1TimeDomainFilter01_Bq01_B2.Set(0.003309048345274679);
                bank.ScStage1TimeDomainFilter01_Bq01_A1.Set(-0.9408449463077406);
                bank.ScStage1TimeDomainFilter01_Bq01_A2.Set(0.44415399465301536);
                // The scale factors are passed as integer literals (-1 or 0), unlike the other
                // fields, which take double literals. The overload of Set that receives them is
                // the bank's own.
                bank.ScStage1TimeDomainFilter01_Bq01_ScaleFactor.Set(-1);
                // Here the middle coefficient is minus twice the outer ones: 0.4779551029205322 ×
                // 2 = 0.9559102058410644, written as -0.9559102058410645. A1 on the line below is
                // close to B1 but is a different literal.
                bank.ScStage1TimeDomainFilter02_Bq01_B0.Set(0.4779551029205322);
                bank.ScStage1TimeDomainFilter02_Bq01_B1.Set(-0.9559102058410645);
                bank.ScStage1TimeDomainFilter02_Bq01_B2.Set(0.4779551029205322);
                bank.ScStage1TimeDomainFilter02_Bq01_A1.Set(-0.9559102347660531);
                bank.ScStage1TimeDomainFilter02_Bq01_A2.Set(0.4602536708704336);
                bank.ScStage1TimeDomainFilter02_Bq01_ScaleFactor.Set(-1);
                // The second section of filter 02 returns to the 1, 2, 1 ratio:
                // 0.005693197250366211 × 2 = 0.011386394500732422.
                bank.ScStage1TimeDomainFilter02_Bq02_B0.Set(0.005693197250366211);
                bank.ScStage1TimeDomainFilter02_Bq02_B1.Set(0.011386394500732422);
                bank.ScStage1TimeDomainFilter02_Bq02_B2.Set(0.005693197250366211);
                bank.ScStage1TimeDomainFilter02_Bq02_A1.Set(-0.8622032170059528);
                bank.ScStage1TimeDomainFilter02_Bq02_A2.Set(0.3951563023754575);
                bank.ScStage1TimeDomainFilter02_Bq02_ScaleFactor.Set(-1);
                // Filter 03's first section uses the same minus-two middle pattern as filter 02's
                // first section, with its own values: 0.4066927433013916 × 2 = 0.8133854866027832.
                bank.ScStage1TimeDomainFilter03_Bq01_B0.Set(0.4066927433013916);
                bank.ScStage1TimeDomainFilter03_Bq01_B1.Set(-0.8133854866027832);
                bank.ScStage1TimeDomainFilter03_Bq01_B2.Set(0.4066927433013916);
                bank.ScStage1TimeDomainFilter03_Bq01_A1.Set(-0.81338549395013);
                bank.ScStage1TimeDomainFilter03_Bq01_A2.Set(0.3659090610643576);
                bank.ScStage1TimeDomainFilter03_Bq01_ScaleFactor.Set(-1);
                bank.ScStage1TimeDomainFilter03_Bq02_B0.Set(0.18208229541778564);
                bank.ScStage1TimeDomainFilter03_Bq02_B1.Set(0.3641645908355713);
                bank.ScStage1TimeDomainFilter03_Bq02_B2.Set(0.18208229541778564);
                bank.ScStage1TimeDomainFilter03_Bq02_A1.Set(-0.7980428679776862);
                bank.ScStage1TimeDomainFilter03_Bq02_A2.Set(0.45220606376896555);
                // This scale factor is 0 where the neighbouring sections use -1. The same 0
                // appears at the first low-pass section and at the second sections of modulation
                // filters 06 and 09, so it is not a one-off.
                bank.ScStage1TimeDomainFilter03_Bq02_ScaleFactor.Set(0);
                // This first low-pass section has B2 and A2 set to zero, so only B0, B1 and A1
                // carry values. Its B0 and B1 are close but not equal. They sum to about 0.03125.
                bank.ScStage1TimeDomainLpFilter_Bq01_B0.Set(0.015633854932636547);
                bank.ScStage1TimeDomainLpFilter_Bq01_B1.Set(0.015616145067363448);
                bank.ScStage1TimeDomainLpFilter_Bq01_B2.Set(0.0);
                bank.ScStage1TimeDomainLpFilter_Bq01_A1.Set(-0.928952473511582);
                bank.ScStage1TimeDomainLpFilter_Bq01_A2.Set(0.0);
                bank.ScStage1TimeDomainLpFilter_Bq01_ScaleFactor.Set(0);
                // Unlike the stage-one sections above, these low-pass numerators do not keep an
                // exact 1, 2, 1 ratio. For example, 2 × 0.015610693981849203 = 0.0312213879637
                // against B1 = 0.03124998999389521, so B1 must not be rebuilt from B0.
                bank.ScStage1TimeDomainLpFilter_Bq02_B0.Set(0.015610693981849203);
                bank.ScStage1TimeDomainLpFilter_Bq02_B1.Set(0.03124998999389521);
                bank.ScStage1TimeDomainLpFilter_Bq02_B2.Set(0.01563931602425558);
                bank.ScStage1TimeDomainLpFilter_Bq02_A1.Set(-0.9412707450419244);
                bank.ScStage1TimeDomainLpFilter_Bq02_A2.Set(0.4438280881345676);
                bank.ScStage1TimeDomainLpFilter_Bq02_ScaleFactor.Set(-1);
                // The third low-pass section follows the second in shape, with nonzero B2 and A2
                // and a -1 scale factor, but has its own coefficients.
                bank.ScStage1TimeDomainLpFilter_Bq03_B0.Set(0.0049660790083786155);
                bank.ScStage1TimeDomainLpFilter_Bq03_B1.Set(0.009928684651378498);
                bank.ScStage1TimeDomainLpFilter_Bq03_B2.Set(0.004962612013166711);
                bank.ScStage1TimeDomainLpFilter_Bq03_A1.Set(-0.9751232715422198);
                bank.ScStage1TimeDomainLpFilter_Bq03_A2.Set(0.4777725887323527);
                bank.ScStage1TimeDomainLpFilter_Bq03_ScaleFactor.Set(-1);
                // This filter takes only a B0 and an A1, not the five coefficients of the sections
                // around it. The literal 0.20000000000000018 parses to a different double than
                // 0.2, so shortening it changes the stored value.
                bank.ScStage2ModulationLpFilter_Coeff_B0.Set(0.20000000000000018);
                bank.ScStage2ModulationLpFilter_Coeff_A1.Set(-0.95);
                // Every first section of modulation filters 01 to 09 gets the same numerator
                // 0.125, -0.25, 0.125; only its A1 and A2 differ from filter to filter. A change
                // meant for all nine has to be repeated in each.
                bank.ScStage2ModulationFilter01_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter01_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter01_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter01_Bq01_A1.Set(-0.9890369402971844);
                bank.ScStage2ModulationFilter01_Bq01_A2.Set(0.4894724180254846);
                bank.ScStage2ModulationFilter01_Bq01_ScaleFactor.Set(-1);
                // The second sections of the modulation filters keep B1 = 2 × B0 and B2 = B0. Here
                // 0.00014412403106689453 × 2 = 0.00028824806213378906.
                bank.ScStage2ModulationFilter01_Bq02_B0.Set(0.00014412403106689453);
                bank.ScStage2ModulationFilter01_Bq02_B1.Set(0.00028824806213378906);
                bank.ScStage2ModulationFilter01_Bq02_B2.Set(0.00014412403106689453);
                bank.ScStage2ModulationFilter01_Bq02_A1.Set(-0.974492230059604);
                bank.ScStage2ModulationFilter01_Bq02_A2.Set(0.4766622894849599);
                bank.ScStage2ModulationFilter01_Bq02_ScaleFactor.Set(-1);
                // Filter 02 repeats the shared first-section numerator; only the denominator pair
                // below sets it apart from filter 01.
                bank.ScStage2ModulationFilter02_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter02_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter02_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter02_Bq01_A1.Set(-0.978970334819605);
                bank.ScStage2ModulationFilter02_Bq01_A2.Set(0.48225684017089293);
                bank.ScStage2ModulationFilter02_Bq01_ScaleFactor.Set(-1);
                // Same 1, 2, 1 layout as the filter 01 second section: 0.0002598762512207031 × 2 =
                // 0.0005197525024414062.
                bank.ScStage2ModulationFilter02_Bq02_B0.Set(0.0002598762512207031);
                bank.ScStage2ModulationFilter02_Bq02_B1.Set(0.0005197525024414062);
                bank.ScStage2ModulationFilter02_Bq02_B2.Set(0.0002598762512207031);
                bank.ScStage2ModulationFilter02_Bq02_A1.Set(-0.9640555086467839);
                bank.ScStage2ModulationFilter02_Bq02_A2.Set(0.4722172667115711);
                bank.ScStage2ModulationFilter02_Bq02_ScaleFactor.Set(-1);
                bank.ScStage2ModulationFilter03_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter03_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter03_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter03_Bq01_A1.Set(-0.9522475170143149);
                bank.ScStage2ModulationFilter03_Bq01_A2.Set(0.46376070647713463);
                bank.ScStage2ModulationFilter03_Bq01_ScaleFactor.Set(-1);
                // 0.0022660493850708008 × 2 = 0.0045320987701416016, again the doubled middle
                // coefficient.
                bank.ScStage2ModulationFilter03_Bq02_B0.Set(0.0022660493850708008);
                bank.ScStage2ModulationFilter03_Bq02_B1.Set(0.0045320987701416016);
                bank.ScStage2ModulationFilter03_Bq02_B2.Set(0.0022660493850708008);
                bank.ScStage2ModulationFilter03_Bq02_A1.Set(-0.9103073746277437);
                bank.ScStage2ModulationFilter03_Bq02_A2.Set(0.44142753284952196);
                bank.ScStage2ModulationFilter03_Bq02_ScaleFactor.Set(-1);
                bank.ScStage2ModulationFilter04_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter04_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter04_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter04_Bq01_A1.Set(-0.9823628995831843);
                bank.ScStage2ModulationFilter04_Bq01_A2.Set(0.48278879770318517);
                bank.ScStage2ModulationFilter04_Bq01_ScaleFactor.Set(-1);
                // Filter 04's second section: 0.007923483848571777 × 2 = 0.015846967697143555.
                bank.ScStage2ModulationFilter04_Bq02_B0.Set(0.007923483848571777);
                bank.ScStage2ModulationFilter04_Bq02_B1.Set(0.015846967697143555);
                bank.ScStage2ModulationFilter04_Bq02_B2.Set(0.007923483848571777);
                bank.ScStage2ModulationFilter04_Bq02_A1.Set(-0.8786683709519298);
                bank.ScStage2ModulationFilter04_Bq02_A2.Set(0.3959166300998639);
                bank.ScStage2ModulationFilter04_Bq02_ScaleFactor.Set(-1);
                bank.ScStage2ModulationFilter05_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter05_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter05_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter05_Bq01_A1.Set(-0.9596199765309666);
                bank.ScStage2ModulationFilter05_Bq01_A2.Set(0.4840084454730801);
                bank.ScStage2ModulationFilter05_Bq01_ScaleFactor.Set(-1);
                // Filter 05's second section follows the same ratio with B0 =
                // 0.0005919933319091797.
                bank.ScStage2ModulationFilter05_Bq02_B0.Set(0.0005919933319091797);
                bank.ScStage2ModulationFilter05_Bq02_B1.Set(0.0011839866638183594);
                bank.ScStage2ModulationFilter05_Bq02_B2.Set(0.0005919933319091797);
                bank.ScStage2ModulationFilter05_Bq02_A1.Set(-0.9490474558455536);
                bank.ScStage2ModulationFilter05_Bq02_A2.Set(0.481589535119473);
                bank.ScStage2ModulationFilter05_Bq02_ScaleFactor.Set(-1);
                bank.ScStage2ModulationFilter06_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter06_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter06_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter06_Bq01_A1.Set(-0.8394942886531318);
                bank.ScStage2ModulationFilter06_Bq01_A2.Set(0.3792316798594932);
                bank.ScStage2ModulationFilter06_Bq01_ScaleFactor.Set(-1);
                // This second section has far larger numerator values than the other modulation
                // filters' second sections, and its scale factor below is 0 rather than -1.
                bank.ScStage2ModulationFilter06_Bq02_B0.Set(0.3524613380432129);
                bank.ScStage2ModulationFilter06_Bq02_B1.Set(0.7049226760864258);
                bank.ScStage2ModulationFilter06_Bq02_B2.Set(0.3524613380432129);
                bank.ScStage2ModulationFilter06_Bq02_A1.Set(-0.9130328222514716);
                bank.ScStage2ModulationFilter06_Bq02_A2.Set(0.46849673053593877);
                // The 0 here matches the 0 at filter 09's second section and at stage-one filter
                // 03's second section.
                bank.ScStage2ModulationFilter06_Bq02_ScaleFactor.Set(0);
                bank.ScStage2ModulationFilter07_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter07_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter07_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter07_Bq01_A1.Set(-0.9871482676498825);
                bank.ScStage2ModulationFilter07_Bq01_A2.Set(0.4876131737875442);
                bank.ScStage2ModulationFilter07_Bq01_ScaleFactor.Set(-1);
                // Filter 07's second section: 0.000657200813293457 × 2 = 0.001314401626586914.
                bank.ScStage2ModulationFilter07_Bq02_B0.Set(0.000657200813293457);
                bank.ScStage2ModulationFilter07_Bq02_B1.Set(0.001314401626586914);
                bank.ScStage2ModulationFilter07_Bq02_B2.Set(0.000657200813293457);
                bank.ScStage2ModulationFilter07_Bq02_A1.Set(-0.9650628217304678);
                bank.ScStage2ModulationFilter07_Bq02_A2.Set(0.46819388325775174);
                bank.ScStage2ModulationFilter07_Bq02_ScaleFactor.Set(-1);
                bank.ScStage2ModulationFilter08_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter08_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter08_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter08_Bq01_A1.Set(-0.9414330320165316);
                bank.ScStage2ModulationFilter08_Bq01_A2.Set(0.4463664451768783);
                bank.ScStage2ModulationFilter08_Bq01_ScaleFactor.Set(-1);
                // Filter 08's second section: 0.04101836681365967 × 2 = 0.08203673362731934.
                bank.ScStage2ModulationFilter08_Bq02_B0.Set(0.04101836681365967);
                bank.ScStage2ModulationFilter08_Bq02_B1.Set(0.08203673362731934);
                bank.ScStage2ModulationFilter08_Bq02_B2.Set(0.04101836681365967);
                bank.ScStage2ModulationFilter08_Bq02_A1.Set(-0.6905749529018907);
                bank.ScStage2ModulationFilter08_Bq02_A2.Set(0.2884962599947466);
                bank.ScStage2ModulationFilter08_Bq02_ScaleFactor.Set(-1);
                bank.ScStage2ModulationFilter09_Bq01_B0.Set(0.125);
                bank.ScStage2ModulationFilter09_Bq01_B1.Set(-0.25);
                bank.ScStage2ModulationFilter09_Bq01_B2.Set(0.125);
                bank.ScStage2ModulationFilter09_Bq01_A1.Set(-0.6919843321394354);
                bank.ScStage2ModulationFilter09_Bq01_A2.Set(0.3508935394098075);
                bank.ScStage2ModulationFilter09_Bq01_ScaleFactor.Set(-1);
                // Filter 09's second section, like filter 06's, pairs large numerator values with
                // a 0 scale factor. It is the last modulation section written.
                bank.ScStage2ModulationFilter09_Bq02_B0.Set(0.2810084819793701);
                bank.ScStage2ModulationFilter09_Bq02_B1.Set(0.5620169639587402);
                bank.ScStage2ModulationFilter09_Bq02_B2.Set(0.2810084819793701);
                bank.ScStage2ModulationFilter09_Bq02_A1.Set(-0.7064933827853898);
                bank.ScStage2ModulationFilter09_Bq02_A2.Set(0.5758308893620709);
                // Last of the four sections in this preset whose scale factor is 0 rather than -1.
                bank.ScStage2ModulationFilter09_Bq02_ScaleFactor.Set(0);
                // The scalar settings start here. Several are whole numbers passed as integer
                // literals (64, 78, 7, 2, 3), while the corrections and smoothing terms are
                // doubles.
                bank.ScStage1EnergyInputCorr.Set(0.125);
                bank.ScSubsamplingFactor.Set(64);
                bank.ScStage2FeatureCorr.Set(0.08490589621285037);
                bank.ScStage2EnergyCorr.Set(0.038593589187659254);
                bank.ScStage3IntegrationLength.Set(78);
                // The two smoothing values are written as one-minus-coefficient terms, 0.9 and
                // 0.5, not as the coefficient itself. Entering the coefficient by mistake would
                // swap 0.9 for 0.1.
                bank.ScStage2EnergySmoothingOneMinusA1.Set(0.9);
                bank.ScStage2NormalizedFeatureSmoothingOneMinusA1.Set(0.5);
                // Seven classes are set active, while the stage-three matrices further down are
                // indexed 0 to 7, eight rows and eight columns.
                bank.ScStage3NClassesActive.Set(7);
                // The U array has 54 slots. Slots 01 to 45 hold nonzero values, and slots 46 to 54
                // are set to 0.0.
                bank.ScStage3U_ScStage3U_01.Set(0.359653482187245);
                bank.ScStage3U_ScStage3U_02.Set(0.476798210012403);
                bank.ScStage3U_ScStage3U_03.Set(-0.501761330522339);
                bank.ScStage3U_ScStage3U_04.Set(-1.623927136586153);
                bank.ScStage3U_ScStage3U_05.Set(0.995310461078267);
                bank.ScStage3U_ScStage3U_06.Set(0.5776072349497);
                bank.ScStage3U_ScStage3U_07.Set(0.605320832243679);
                bank.ScStage3U_ScStage3U_08.Set(-0.881485433677363);
                bank.ScStage3U_ScStage3U_09.Set(-0.271306145139859);
                bank.ScStage3U_ScStage3U_10.Set(0.840992811325618);
                bank.ScStage3U_ScStage3U_11.Set(0.7747809272147);
                bank.ScStage3U_ScStage3U_12.Set(-1.176473237034984);
                bank.ScStage3U_ScStage3U_13.Set(-1.48191589163849);
                bank.ScStage3U_ScStage3U_14.Set(0.204124066744027);
                bank.ScStage3U_ScStage3U_15.Set(1.276656663689064);
                bank.ScStage3U_ScStage3U_16.Set(0.576414172980242);
                bank.ScStage3U_ScStage3U_17.Set(-0.215604323781706);
                bank.ScStage3U_ScStage3U_18.Set(-0.827386979906501);
                bank.ScStage3U_ScStage3U_19.Set(0.570794592625343);
                bank.ScStage3U_ScStage3U_20.Set(0.185986955880846);
                bank.ScStage3U_ScStage3U_21.Set(-0.23576404764013);
                bank.ScStage3U_ScStage3U_22.Set(-0.213088104331698);
                bank.ScStage3U_ScStage3U_23.Set(0.630275195738099);
                bank.ScStage3U_ScStage3U_24.Set(0.407341568989402);
                bank.ScStage3U_ScStage3U_25.Set(0.3938488633041);
                bank.ScStage3U_ScStage3U_26.Set(-0.184473713397385);
                bank.ScStage3U_ScStage3U_27.Set(-1.138331840843577);
                bank.ScStage3U_ScStage3U_28.Set(0.680596621330927);
                bank.ScStage3U_ScStage3U_29.Set(0.224218875355339);
                bank.ScStage3U_ScStage3U_30.Set(-0.430292936272504);
                bank.ScStage3U_ScStage3U_31.Set(-0.627714175150259);
                bank.ScStage3U_ScStage3U_32.Set(0.362234089356651);
                bank.ScStage3U_ScStage3U_33.Set(0.623438862152678);
                bank.ScStage3U_ScStage3U_34.Set(0.288632737328429);
                bank.ScStage3U_ScStage3U_35.Set(-0.449677605702387);
                bank.ScStage3U_ScStage3U_36.Set(-0.53961922556733);
                bank.ScStage3U_ScStage3U_37.Set(0.901861269108182);
                bank.ScStage3U_ScStage3U_38.Set(0.216791534695348);
                bank.ScStage3U_ScStage3U_39.Set(-0.502272462242803);
                bank.ScStage3U_ScStage3U_40.Set(-1.317688656826284);
                bank.ScStage3U_ScStage3U_41.Set(0.831642651528208);
                bank.ScStage3U_ScStage3U_42.Set(-0.382885057368568);
                bank.ScStage3U_ScStage3U_43.Set(0.953686162795192);
                bank.ScStage3U_ScStage3U_44.Set(-0.521800837702534);
                bank.ScStage3U_ScStage3U_45.Set(-0.506197656276058);
                // These zeros are written explicitly. Because this method never clears the bank,
                // leaving them out would let values from an earlier load survive in slots 46 to
                // 54.
                bank.ScStage3U_ScStage3U_46.Set(0.0);
                bank.ScStage3U_ScStage3U_47.Set(0.0);
                bank.ScStage3U_ScStage3U_48.Set(0.0);
                bank.ScStage3U_ScStage3U_49.Set(0.0);
                bank.ScStage3U_ScStage3U_50.Set(0.0);
                bank.ScStage3U_ScStage3U_51.Set(0.0);
                bank.ScStage3U_ScStage3U_52.Set(0.0);
                bank.ScStage3U_ScStage3U_53.Set(0.0);
                bank.ScStage3U_ScStage3U_54.Set(0.0);
                // The V array has six slots. The first five lie between about -0.98 and 1.25,
                // while the sixth is -16384.0, far outside that range, so it should not be edited
                // as if it were like the others.
                bank.ScStage3V_ScStage3V_01.Set(1.247887756538902);
                bank.ScStage3V_ScStage3V_02.Set(-0.972912417807145);
                bank.ScStage3V_ScStage3V_03.Set(0.380585009630476);
                bank.ScStage3V_ScStage3V_04.Set(-0.435161547246602);
                bank.ScStage3V_ScStage3V_05.Set(0.540259974090562);
                bank.ScStage3V_ScStage3V_06.Set(-16384.0);
                // Silence and overdrive each get a threshold and a slope. The silence upper
                // threshold (-53) sits well below the overdrive lower threshold (-12).
                bank.ScLogEnergySilenceUpperThreshold.Set(-53.0);
                // The long literal is -1/15, and the overdrive slope two lines down is 1/6. Both
                // are written with more digits than a double holds, so C# rounds each to the
                // nearest double.
                bank.ScLogEnergySilenceSlope.Set(-0.066666666666666666666666666666667);
                bank.ScLogEnergyOverdriveLowerThreshold.Set(-12.0);
                bank.ScLogEnergyOverdriveSlope.Set(0.16666666666666666666666666666667);
                // The high-silence set differs from the plain set only in its silence threshold,
                // -50 instead of -53. Both slopes and the overdrive threshold repeat the plain
                // values.
                bank.ScLogEnergySilenceUpperThresholdHighSilence.Set(-50.0);
                bank.ScLogEnergySilenceSlopeHighSilence.Set(-0.066666666666666666666666666666667);
                bank.ScLogEnergyOverdriveLowerThresholdHighSilence.Set(-12.0);
                bank.ScLogEnergyOverdriveSlopeHighSilence.Set(0.16666666666666666666666666666667);
                // The matrix is written row by row as LogA_row_col for rows and columns 0 to 7. In
                // rows 0 to 6 the diagonal entry is the largest (least negative) value of its row,
                // and column 7 holds the same -2.807354922057604 in every one of those rows.
                bank.ScStage3LogA_0_0.Set(-1.8365012677171206);
                // -128.0 is the smallest value written anywhere in this matrix. It appears
                // off-diagonal in rows 0 and 1 and fills all of row 7.
                bank.ScStage3LogA_0_1.Set(-128.0);
                bank.ScStage3LogA_0_2.Set(-9.039784866105864);
                bank.ScStage3LogA_0_3.Set(-9.965784284662087);
                bank.ScStage3LogA_0_4.Set(-9.828280760912152);
                bank.ScStage3LogA_0_5.Set(-9.039784866105864);
                bank.ScStage3LogA_0_6.Set(-9.039784866105864);
                bank.ScStage3LogA_0_7.Set(-2.807354922057604);
                // Row 1 mirrors row 0 at its edge: its column 0 is -128.0 just as row 0's column 1
                // is.
                bank.ScStage3LogA_1_0.Set(-128.0);
                bank.ScStage3LogA_1_1.Set(-1.3959286763311392);
                bank.ScStage3LogA_1_2.Set(-9.039784866105864);
                bank.ScStage3LogA_1_3.Set(-9.965784284662087);
                bank.ScStage3LogA_1_4.Set(-9.039784866105864);
                bank.ScStage3LogA_1_5.Set(-9.039784866105864);
                bank.ScStage3LogA_1_6.Set(-9.039784866105864);
                bank.ScStage3LogA_1_7.Set(-2.807354922057604);
                bank.ScStage3LogA_2_0.Set(-2.8365012677171206);
                bank.ScStage3LogA_2_1.Set(-2.8365012677171206);
                bank.ScStage3LogA_2_2.Set(-0.029146345659516508);
                bank.ScStage3LogA_2_3.Set(-8.965784284662087);
                bank.ScStage3LogA_2_4.Set(-9.965784284662087);
                bank.ScStage3LogA_2_5.Set(-8.287712379549449);
                bank.ScStage3LogA_2_6.Set(-6.643856189774724);
                bank.ScStage3LogA_2_7.Set(-2.807354922057604);
                // Row 3 holds the one entry more negative than -10 short of -128:
                // -13.287712379549449 at column 5.
                bank.ScStage3LogA_3_0.Set(-4.321928094887363);
                bank.ScStage3LogA_3_1.Set(-4.058893689053568);
                bank.ScStage3LogA_3_2.Set(-9.702749878828293);
                bank.ScStage3LogA_3_3.Set(-0.01449956969511509);
                bank.ScStage3LogA_3_4.Set(-9.965784284662087);
                bank.ScStage3LogA_3_5.Set(-13.287712379549449);
                bank.ScStage3LogA_3_6.Set(-9.702749878828293);
                bank.ScStage3LogA_3_7.Set(-2.807354922057604);
                // Row 4 column 0 is a plain -2.0, the only whole-number entry in rows 0 to 6.
                bank.ScStage3LogA_4_0.Set(-2.0);
                bank.ScStage3LogA_4_1.Set(-2.8365012677171206);
                bank.ScStage3LogA_4_2.Set(-8.965784284662087);
                bank.ScStage3LogA_4_3.Set(-8.965784284662087);
                bank.ScStage3LogA_4_4.Set(-0.01449956969511509);
                bank.ScStage3LogA_4_5.Set(-8.429731384421878);
                bank.ScStage3LogA_4_6.Set(-8.643856189774725);
                bank.ScStage3LogA_4_7.Set(-2.807354922057604);
                bank.ScStage3LogA_5_0.Set(-2.8365012677171206);
                bank.ScStage3LogA_5_1.Set(-2.8365012677171206);
                bank.ScStage3LogA_5_2.Set(-8.380821783940931);
                bank.ScStage3LogA_5_3.Set(-8.965784284662087);
                bank.ScStage3LogA_5_4.Set(-7.965784284662087);
                bank.ScStage3LogA_5_5.Set(-0.07400058144377693);
                bank.ScStage3LogA_5_6.Set(-8.643856189774725);
                bank.ScStage3LogA_5_7.Set(-2.807354922057604);
                bank.ScStage3LogA_6_0.Set(-2.8365012677171206);
                bank.ScStage3LogA_6_1.Set(-2.8365012677171206);
                bank.ScStage3LogA_6_2.Set(-6.643856189774724);
                bank.ScStage3LogA_6_3.Set(-8.965784284662087);
                bank.ScStage3LogA_6_4.Set(-9.965784284662087);
                bank.ScStage3LogA_6_5.Set(-4.643856189774724);
                bank.ScStage3LogA_6_6.Set(-0.029146345659516508);
                bank.ScStage3LogA_6_7.Set(-2.807354922057604);
                // Every entry of row 7, including its diagonal, is set to -128.0. This differs
                // from rows 0 to 6, where the diagonal is the largest entry.
                bank.ScStage3LogA_7_0.Set(-128.0);
                bank.ScStage3LogA_7_1.Set(-128.0);
                bank.ScStage3LogA_7_2.Set(-128.0);
                bank.ScStage3LogA_7_3.Set(-128.0);
                bank.ScStage3LogA_7_4.Set(-128.0);
                bank.ScStage3LogA_7_5.Set(-128.0);
                bank.ScStage3LogA_7_6.Set(-128.0);
                bank.ScStage3LogA_7_7.Set(-128.0);
                // Eight initial values, indexed 0 to 7 to match the matrix. Value 7 is -128.0,
                // like row 7, and values 2 and 6 are equal.
                bank.ScStage3LogAlphaInit_Value_0.Set(-0.8639384504239718);
                bank.ScStage3LogAlphaInit_Value_1.Set(-1.304511041809953);
                bank.ScStage3LogAlphaInit_Value_2.Set(-2.6712933724815757);
                bank.ScStage3LogAlphaInit_Value_3.Set(-3.685940148445977);
                bank.ScStage3LogAlphaInit_Value_4.Set(-2.685940148445977);
                bank.ScStage3LogAlphaInit_Value_5.Set(-2.626439136697315);
                bank.ScStage3LogAlphaInit_Value_6.Set(-2.6712933724815757);
                bank.ScStage3LogAlphaInit_Value_7.Set(-128.0);
                // The scalars for the plain block: smoothing 0.25, subsampling 2, backtracking 3,
                // previous-equal 3 and the reload flag false.
                bank.ScStage3LogprobabilitySmoothingOneMinusA1.Set(0.25);
                bank.ScStage3SubsamplingFactor.Set(2);
                bank.ScStage3Smoothing_NBacktracking.Set(3);
                bank.ScStage3Smoothing_NPreviousEqual.Set(3);
                // Set is called here with a bool, so the bank exposes a Set taking a bool for this
                // field, alongside the numeric ones.
                bank.ScStage3Smoothing_WaitForReloadFinished.Set(false);

                // The Fast block copies the plain LogA matrix and initial values entry for entry.
                // They are separate fields, so a change to one block is not carried into the other
                // and must be made in both to keep them equal.
                bank.ScStage3LogAFast_0_0.Set(-1.8365012677171206);
                bank.ScStage3LogAFast_0_1.Set(-128.0);
                bank.ScStage3LogAFast_0_2.Set(-9.039784866105864);
                bank.ScStage3LogAFast_0_3.Set(-9.965784284662087);
                bank.ScStage3LogAFast_0_4.Set(-9.828280760912152);
                bank.ScStage3LogAFast_0_5.Set(-9.039784866105864);
                bank.ScStage3LogAFast_0_6.Set(-9.039784866105864);
                bank.ScStage3LogAFast_0_7.Set(-2.807354922057604);
                bank.ScStage3LogAFast_1_0.Set(-128.0);
                bank.ScStage3LogAFast_1_1.Set(-1.3959286763311392);
                bank.ScStage3LogAFast_1_2.Set(-9.039784866105864);
                bank.ScStage3LogAFast_1_3.Set(-9.965784284662087);
                bank.ScStage3LogAFast_1_4.Set(-9.039784866105864);
                bank.ScStage3LogAFast_1_5.Set(-9.039784866105864);
                bank.ScStage3LogAFast_1_6.Set(-9.039784866105864);
                bank.ScStage3LogAFast_1_7.Set(-2.807354922057604);
                bank.ScStage3LogAFast_2_0.Set(-2.8365012677171206);
                bank.ScStage3LogAFast_2_1.Set(-2.8365012677171206);
                bank.ScStage3LogAFast_2_2.Set(-0.029146345659516508);
                bank.ScStage3LogAFast_2_3.Set(-8.965784284662087);
                bank.ScStage3LogAFast_2_4.Set(-9.965784284662087);
                bank.ScStage3LogAFast_2_5.Set(-8.287712379549449);
                bank.ScStage3LogAFast_2_6.Set(-6.643856189774724);
                bank.ScStage3LogAFast_2_7.Set(-2.807354922057604);
                bank.ScStage3LogAFast_3_0.Set(-4.321928094887363);
                bank.ScStage3LogAFast_3_1.Set(-4.058893689053568);
                bank.ScStage3LogAFast_3_2.Set(-9.702749878828293);
                bank.ScStage3LogAFast_3_3.Set(-0.01449956969511509);
                bank.ScStage3LogAFast_3_4.Set(-9.965784284662087);
                bank.ScStage3LogAFast_3_5.Set(-13.287712379549449);
                bank.ScStage3LogAFast_3_6.Set(-9.702749878828293);
                bank.ScStage3LogAFast_3_7.Set(-2.807354922057604);
                bank.ScStage3LogAFast_4_0.Set(-2.0);
                bank.ScStage3LogAFast_4_1.Set(-2.8365012677171206);
                bank.ScStage3LogAFast_4_2.Set(-8.965784284662087);
                bank.ScStage3LogAFast_4_3.Set(-8.965784284662087);
                bank.ScStage3LogAFast_4_4.Set(-0.01449956969511509);
                bank.ScStage3LogAFast_4_5.Set(-8.429731384421878);
                bank.ScStage3LogAFast_4_6.Set(-8.643856189774725);
                bank.ScStage3LogAFast_4_7.Set(-2.807354922057604);
                bank.ScStage3LogAFast_5_0.Set(-2.8365012677171206);
                bank.ScStage3LogAFast_5_1.Set(-2.8365012677171206);
                bank.ScStage3LogAFast_5_2.Set(-8.380821783940931);
                bank.ScStage3LogAFast_5_3.Set(-8.965784284662087);
                bank.ScStage3LogAFast_5_4.Set(-7.965784284662087);
                bank.ScStage3LogAFast_5_5.Set(-0.07400058144377693);
                bank.ScStage3LogAFast_5_6.Set(-8.643856189774725);
                bank.ScStage3LogAFast_5_7.Set(-2.807354922057604);
                bank.ScStage3LogAFast_6_0.Set(-2.8365012677171206);
                bank.ScStage3LogAFast_6_1.Set(-2.8365012677171206);
                bank.ScStage3LogAFast_6_2.Set(-6.643856189774724);
                bank.ScStage3LogAFast_6_3.Set(-8.965784284662087);
                bank.ScStage3LogAFast_6_4.Set(-9.965784284662087);
                bank.ScStage3LogAFast_6_5.Set(-4.643856189774724);
                bank.ScStage3LogAFast_6_6.Set(-0.029146345659516508);
                bank.ScStage3LogAFast_6_7.Set(-2.807354922057604);
                bank.ScStage3LogAFast_7_0.Set(-128.0);
                bank.ScStage3LogAFast_7_1.Set(-128.0);
                bank.ScStage3LogAFast_7_2.Set(-128.0);
                bank.ScStage3LogAFast_7_3.Set(-128.0);
                bank.ScStage3LogAFast_7_4.Set(-128.0);
                bank.ScStage3LogAFast_7_5.Set(-128.0);
                bank.ScStage3LogAFast_7_6.Set(-128.0);
                bank.ScStage3LogAFast_7_7.Set(-128.0);
                // Same eight initial values as the plain block, including -128.0 at index 7.
                bank.ScStage3LogAlphaInitFast_Value_0.Set(-0.8639384504239718);
                bank.ScStage3LogAlphaInitFast_Value_1.Set(-1.304511041809953);
                bank.ScStage3LogAlphaInitFast_Value_2.Set(-2.6712933724815757);
                bank.ScStage3LogAlphaInitFast_Value_3.Set(-3.685940148445977);
                bank.ScStage3LogAlphaInitFast_Value_4.Set(-2.685940148445977);
                bank.ScStage3LogAlphaInitFast_Value_5.Set(-2.626439136697315);
                bank.ScStage3LogAlphaInitFast_Value_6.Set(-2.6712933724815757);
                bank.ScStage3LogAlphaInitFast_Value_7.Set(-128.0);
                // The Fast scalars repeat the plain ones (0.25, 2, 3, false) with one exception,
                // the previous-equal count two lines below.
                bank.ScStage3LogprobabilitySmoothingOneMinusA1Fast.Set(0.25);
                bank.ScStage3SubsamplingFactorFast.Set(2);
                bank.ScStage3Smoothing_NBacktrackingFast.Set(3);
                // Here the count is 1 against 3 in the plain block. This is the only value that
                // differs between the Fast settings and the plain settings in this preset.
                bank.ScStage3Smoothing_NPreviousEqualFast.Set(1);
                bank.ScStage3Smoothing_WaitForReloadFinishedFast.Set(false);
                // C# forbids falling out of a case, so this break ends the case; any case added
                // after it needs its own break or return.
                break;
        }
    }
}
