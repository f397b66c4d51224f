/*
 * Fills a DSP setting parameter bank with the acoustic and mechanical stimulation configuration.
 * Assemble first fixes the DSP clock through AssembleDspClockFrequency, which throws for
 * stimulation combinations it does not accept. It then derives delay counts, per-band compressor
 * coefficients, noise-reduction parameters, feedback-manager constants and the algorithm enable
 * flags. Attack and release times become coefficients by linear interpolation in fixed lookup
 * tables. The noise-reduction set for each of the nine bands either comes from metadata or is
 * derived by create_ams_sel from the filter-bank channel frequencies. Every value is written with
 * Set on the bank passed in, and an exception can leave that bank partly written.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DspSettingAcousticMechanicalStimulationModule
    {
        /// <summary>
        /// Writes all stimulation-related bank entries for one setting. It throws
        /// InvalidOperationException when the bimodal flag is combined with any stimulation, when
        /// acoustic and mechanical stimulation are both on, or in the clock cases that
        /// AssembleDspClockFrequency rejects.
        /// </summary>
        internal static void Assemble(int settingNumber, DspSystemDefaultsMetadata defSysMetadata, DspSystemAcousticMechanicalStimulationMetadata amsSysMetadata, DspSystemDataLoggingMetadata dlSysMetadata,
            DspSettingAcousticMechanicalStimulationMetadata amsMetadata, DspSettingDefaultsMetadata defMetadata,
            DspSettingInputExpanderMetadata ieMetadata, DspSettingMicrophoneShapingFilterMetadata msfMetadata, DspSettingSignalClassificationMetadata scMetadata,
            DspSettingDataLoggingMetadata dlMetadata, NoiseReductionMetadata nrMetadata, StimulationMetadata stmMetadata, FilterBankMetadata fbMetadata,
            DspSettingInternals internals, DspSettingParameterSet bank)
        {
            // Runs before anything else, so an unsupported mode combination throws before any
            // other entry is written.
            AssembleDspClockFrequency(settingNumber, dlSysMetadata, amsMetadata, dlMetadata, msfMetadata, scMetadata, stmMetadata, internals, bank);

            var opus3Legacy = defSysMetadata.Opus3Legacy;
            var amsOperationMode = amsSysMetadata.OperationMode;
            var acousticStimulationEnabled = amsMetadata.AcousticStimulationOperationMode;
            var emsMode = stmMetadata.EmsMode;
            // Mechanical stimulation counts as on for any EmsMode other than Off.
            var mechanicalStimulationEnabled = emsMode != StmEmsMode.Off;
            var bimodalDevice = defMetadata.BimodalDevice;
            var bimodalDelay = defMetadata.BimodalCiDelay_ms;

            var cei = amsMetadata.EasCiDelay_ms;
            var cei2 = amsMetadata.EmsCiDelay_ms;
            var mei = amsMetadata.EmsMsDelay_ms;

            var msfOperationMode = msfMetadata.OperationMode;

            // Both delays start at zero so each path below only writes the delays it uses; with no
            // stimulation and no bimodal device they stay zero.
            bank.PcmDelay_CiDelay.Set(0);
            bank.PcmDelay_MsDelay.Set(0);



            // The bimodal delay is only applied when neither stimulation is on; this check turns
            // the other combination into an error.
            if ((acousticStimulationEnabled || mechanicalStimulationEnabled) && bimodalDevice)
                throw new InvalidOperationException("MetaData|def|BimodalDevice == true will be ignored if acoustic or mechanic stimulation is on");

            ///BIMODAL DELAY
            if ((!acousticStimulationEnabled && !mechanicalStimulationEnabled) && (bimodalDevice))
                bank.PcmDelay_CiDelay.Set(((int) (bimodalDelay*0.001*20000)));

            ///AMS DELAY
            if (acousticStimulationEnabled)
            {
                // With the microphone shaping filter off, the CI delay stays zero even in acoustic
                // mode.
                if (msfOperationMode != MsfOperationMode.OFF)
                    bank.PcmDelay_CiDelay.Set((int) (cei*0.001*20000));
                else
                {
                    bank.PcmDelay_CiDelay.Set(0);
                }
            }

            ///EMS DELAY
            if (mechanicalStimulationEnabled)
            {
                // Mechanical stimulation writes both delays and replaces whatever CI delay was set
                // above.
                bank.PcmDelay_CiDelay.Set((int) (cei2*0.001*20000));
                bank.PcmDelay_MsDelay.Set((int) (mei*0.001*20000));
            }

            // This check comes after the delays are written, so on this error the bank already
            // holds delay values.
            if (acousticStimulationEnabled && mechanicalStimulationEnabled)
                throw new InvalidOperationException(
                    "CI plus acoustic *and* mechanic stimulation theoretically possible, but no use case");

            bank.CalibrationIndex_InputIndex.Set(amsMetadata.InputCalibrationTable);
            bank.CalibrationIndex_OutputIndex.Set(amsMetadata.OutputCalibrationTable);
            var volumeCompressionPoint = amsMetadata.Volume_at_input;
            bank.Alg_Vcposition.Set(volumeCompressionPoint);




            // The casts truncate the volume limits to int, so 3.7 becomes 3.
            bank.VolumeStep.Set(1.0);
            bank.VolumeMaxMinStart_Min.Set((int)amsMetadata.VolMin_Ams);
            bank.VolumeMaxMinStart_Start.Set((int)amsMetadata.VolStart_Ams);
            bank.VolumeMaxMinStart_Max.Set((int)amsMetadata.VolMax_Ams);

            if (opus3Legacy || amsOperationMode == AmsOperationMode.SevenBandsLegacy)
            {
                // Compression band 0-6 are used as well as 7-8 and then repeated, truncated to 10 dB steps without -128

                double alpha = 0, beta = 0;

                // These are declared outside the loop so the band 6 values survive into the two
                // extrapolation loops below.
                double nev_th = 0, decomp_Exp = 0, vcpth = 0, decomp_Comp = 0, decomp_Gain = 0, maxTempOutpow = 0;

                for (var f = 0; f < 7; f++)
                {
                    alpha = AttackTimeConstToCoeff(amsMetadata.Compressor[f].AttackTime_ms);
                    bank.AlphaBeta_Alpha[f].Set(alpha);
                    beta = ReleaseTimeConstToCoeff(amsMetadata.Compressor[f].ReleaseTime_ms);
                    bank.AlphaBeta_Beta[f].Set(beta);
                    // Thresholds are shifted by -108.4 from dB SPL onto the level scale the bank
                    // stores, so 70 dB SPL becomes -38.4.
                    nev_th = amsMetadata.Compressor[f].ExpansionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_ExpansionThreshold[f].Set(nev_th);
                    decomp_Exp = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[f].ExpansionRatio);
                    bank.CompressorSet_ExpansionRatio[f].Set(decomp_Exp);
                    vcpth = amsMetadata.Compressor[f].CompressionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_CompressionThreshold[f].Set(vcpth);
                    decomp_Comp = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[f].CompressionRatio);
                    bank.CompressorSet_CompressionRatio[f].Set(decomp_Comp);
                    decomp_Gain = amsMetadata.Compressor[f].MaximumGain_dB;
                    bank.CompressorSet_MaximumGain[f].Set(decomp_Gain);
                    maxTempOutpow = amsMetadata.MaximumAllowedOutpow_dBSPL[f] - 108.4;
                    bank.MaximumAllowedOutpow_Bin[f].Set(maxTempOutpow);
                }

                // Bands 7 and 8 copy band 6's coefficients and lower its maximum gain by 10 dB per
                // band, floored at -128: a band 6 gain of 15 gives 5 and then -5.
                for (var f = 7; f < 9; f++)
                {
                    bank.AlphaBeta_Alpha[f].Set(alpha);
                    bank.AlphaBeta_Beta[f].Set(beta);
                    bank.CompressorSet_ExpansionThreshold[f].Set(nev_th);
                    bank.CompressorSet_ExpansionRatio[f].Set(decomp_Exp);
                    bank.CompressorSet_CompressionThreshold[f].Set(vcpth);
                    bank.CompressorSet_CompressionRatio[f].Set(decomp_Comp);
                    decomp_Gain -= 10;
                    if (decomp_Gain < -128)
                        decomp_Gain = -128;
                    bank.CompressorSet_MaximumGain[f].Set(decomp_Gain);
                }

                // Output-power bins 7-31 step down 10 dB each from bin 6 and are floored at -128.
                // If bin 6 holds 100 dB SPL, it becomes -8.4, bin 7 is -18.4, and from bin 18 on
                // every bin is -128.
                for (var f = 7; f < 32; f++)
                {
                    maxTempOutpow -= 10;
                    if (maxTempOutpow < -128)
                        maxTempOutpow = -128;
                    bank.MaximumAllowedOutpow_Bin[f].Set(maxTempOutpow);
                }
            }
            else
            {
                // The non-legacy layout reads all nine compressor bands and all 32 output-power
                // bins straight from metadata, with the same -108.4 offset.
                for (var number = 0; number < 9; number++)
                {
                    var alpha = AttackTimeConstToCoeff(amsMetadata.Compressor[number].AttackTime_ms);
                    bank.AlphaBeta_Alpha[number].Set(alpha);
                    var beta = ReleaseTimeConstToCoeff(amsMetadata.Compressor[number].ReleaseTime_ms);
                    bank.AlphaBeta_Beta[number].Set(beta);
                    var nev_th = amsMetadata.Compressor[number].ExpansionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_ExpansionThreshold[number].Set(nev_th);
                    var decomp_Exp = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[number].ExpansionRatio);
                    bank.CompressorSet_ExpansionRatio[number].Set(decomp_Exp);
                    var vcpth = amsMetadata.Compressor[number].CompressionThreshold_dBSPL - 108.4;
                    bank.CompressorSet_CompressionThreshold[number].Set(vcpth);
                    var decomp_Comp = DspUtilities.InOutRatioToInGainRatio(amsMetadata.Compressor[number].CompressionRatio);
                    bank.CompressorSet_CompressionRatio[number].Set(decomp_Comp);
                    var decomp_Gain = amsMetadata.Compressor[number].MaximumGain_dB;
                    bank.CompressorSet_MaximumGain[number].Set(decomp_Gain);
                }

                for (var number = 0; number < 32; number++)
                {
                    var maxTempOutpow = amsMetadata.MaximumAllowedOutpow_dBSPL[number] - 108.4;
                    bank.MaximumAllowedOutpow_Bin[number].Set(maxTempOutpow);
                }
            }

            for (var f = 0; f < 9; f++)
            {
                // The floor coefficients are fixed for all nine bands and do not depend on
                // metadata.
                bank.AlphaBetaMiFloor_Alpha[f].Set(0.029573678970336914);
                bank.AlphaBetaMiFloor_Beta[f].Set(0.9999998807907104);
            }

            var nr_SnrMinAMS = new double[3];
            var nr_GainMinAMS = new double[3];
            var nr_SnrMaxAMS = new double[3];
            // These starting values are replaced in both branches below, and each branch writes
            // all three entries.
            var nr_SnrMinASIC = new double[] { -7, -7, -7 };
            var nr_SNR_Max = new double[] { 2, 2, 2 };
            var nr_GaiMind = new double[] { -6, -6, -5 };
            // Holds one entry per compressor band, each an index 0-2 into the three
            // noise-reduction parameter sets; any other value makes the lookup in the band loop
            // below throw IndexOutOfRangeException.
            var ams_sel = new int[9];

            var setSel = amsMetadata.NoiseReduction_set_Ams_sel_manually;


            if (setSel)// use set_AMS_sel_manually
            {
                // Manual selection copies the band-to-set mapping unchanged, with no range check.
                for (var i = 0; i < 9; i++)
                {
                    ams_sel[i] = amsMetadata.Ams_Nr_sel[i];
                }
            }
            else // no manually setting - construct weighting factors bind to band vector
            {
                create_ams_sel(ams_sel, amsSysMetadata, fbMetadata, nrMetadata);
            }

            var overwriteNr = amsMetadata.NoiseReduction_set_NR_Parameters_manually;
            if (overwriteNr)
            {
                for (var i = 0; i < 3; i++)
                {
                    nr_SnrMinASIC[i] = amsMetadata.NoiseReductionAmsSNRMin[i];
                    nr_SNR_Max[i] = amsMetadata.NoiseReductionAmsSNRMax[i];
                    nr_GaiMind[i] = amsMetadata.NoiseReductionAmsGainMin[i];
                }
            }
            else
            {
                for (var i = 0; i < 3; i++)
                {
                    nr_SnrMinASIC[i] = nrMetadata.SnrMin[i];
                    nr_SNR_Max[i] = nrMetadata.SnrMax[i];
                    nr_GaiMind[i] = nrMetadata.GainMin[i];
                }
            }

            // When this flag is set, the extra amount is added to each set's SNR maximum;
            // otherwise nothing is added.
            var windowBypass = amsMetadata.NoiseReduction_add_ASIC_AGC_Compensation_SNRMax;
            double windowSize;
            if (windowBypass)
            {
                windowSize = amsMetadata.NoiseReduction_add_to_AMS_SNR_MAX;
            }
            else
            {
                windowSize = 0;
            }
            for (var i = 0; i < 3; i++)
            {
                // Each value is halved before conversion, and the slope is
                // -GainMin/(SnrMax-SnrMin) on the halves. For example, -7, 2 and -6 give 3/(1+3.5)
                // ≈ 0.667, a GainMin of -3 and an SnrMax of 1 plus the window amount. Equal SNR
                // limits divide by zero, which in double arithmetic gives infinity or NaN instead
                // of throwing.
                nr_SnrMinAMS[i] = NRASICtoDSP_SNRMin(nr_SnrMinASIC[i] / 2, nr_SNR_Max[i] / 2, nr_GaiMind[i] / 2);
                nr_GainMinAMS[i] = NRASICtoDSP_GainMin(nr_GaiMind[i] / 2);
                nr_SnrMaxAMS[i] = NRASICtoDSP_SNRMax(nr_SNR_Max[i] / 2, windowSize);
            }

            for (var f = 0; f < 9; f++)
            {
                // Each band takes the three values of the set that its ams_sel entry names.
                var setNr = ams_sel[f];
                bank.NrParameters_Mi[f].Set(nr_SnrMaxAMS[setNr]); // MI - SnrMaxAms

                bank.NrParameters_Slope[f].Set(nr_SnrMinAMS[setNr]); // Slope - SnrMinAMS
                bank.NrParameters_Suppression[f].Set(nr_GainMinAMS[setNr]); // Suppression - GainMinAms
            }

            // The feedback-manager step, leakage, shift and prefilter are fixed; prefilter tap 3
            // is the only nonzero coefficient.
            bank.FbmStep.Set(0.000732421875);
            bank.FbmLeakage.Set(0.999755859375);
            bank.FbmShift.Set(12);


            bank.FbmPrefilter_Coef[7].Set(0);
            bank.FbmPrefilter_Coef[6].Set(0);
            bank.FbmPrefilter_Coef[5].Set(0);
            bank.FbmPrefilter_Coef[4].Set(0);
            bank.FbmPrefilter_Coef[3].Set(0.6923);
            bank.FbmPrefilter_Coef[2].Set(0);
            bank.FbmPrefilter_Coef[1].Set(0);
            bank.FbmPrefilter_Coef[0].Set(0);

            // Eas and Ems mirror the two stimulation flags, and Swift is set to true
            // unconditionally.
            bank.Alg_Eas.Set(acousticStimulationEnabled);
            bank.Alg_Ems.Set(mechanicalStimulationEnabled);
            bank.Alg_Swift.Set(true);

            // With any stimulation on, the compressor, noise reduction and feedback manager follow
            // the metadata and the method returns; otherwise all three are switched off.
            if (acousticStimulationEnabled || mechanicalStimulationEnabled)
            {
                var amsCompressor = amsMetadata.CompressorOperationMode;
                bank.Alg_Compressor.Set(amsCompressor);

                switch (amsMetadata.NoiseReductionOperationMode)
                {
                    case AmsNrOperationMode.Off:
                        bank.Alg_Nr.Set(false);
                        break;
                    case AmsNrOperationMode.On:
                        bank.Alg_Nr.Set(true);
                        break;
                    case AmsNrOperationMode.SyncToAsicNr:
                        // SyncToAsicNr follows the operation mode of the separate noise-reduction
                        // metadata; an enum value outside the three cases leaves Alg_Nr as it was.
                        bank.Alg_Nr.Set(nrMetadata.OperationMode == NrOperationMode.On);
                        break;
                }
                var amsFbm = amsMetadata.FeedbackManagerOperationMode;
                bank.Alg_Fbm.Set(amsFbm);
                return;
            }
            bank.Alg_Compressor.Set(false);
            bank.Alg_Nr.Set(false);
            bank.Alg_Fbm.Set(false);
        }

        /// <summary>
        /// Chooses DSP clock value 9 or 12 for the stimulation mode. It accepts no stimulation,
        /// acoustic-only stimulation (with the shaping filter off, only when IgnoreDlCoil is set)
        /// and mechanical-only stimulation with the shaping filter on; every other combination
        /// throws InvalidOperationException.
        /// </summary>
        private static void AssembleDspClockFrequency(int settingNumber, DspSystemDataLoggingMetadata dlSystemMetadata, DspSettingAcousticMechanicalStimulationMetadata amsMetadata,
            DspSettingDataLoggingMetadata dlMetadata, DspSettingMicrophoneShapingFilterMetadata msfMetadata, DspSettingSignalClassificationMetadata scMetadata,
            StimulationMetadata stmMetadata,    
            DspSettingInternals internals, DspSettingParameterSet bank)
        {
            var acousticStimulationEnabled = amsMetadata.AcousticStimulationOperationMode;
            var mechanicalStimulationEnabled = stmMetadata.EmsMode != StmEmsMode.Off;

            var msfOperationMode = msfMetadata.OperationMode;

            // In every accepted stimulation case, this feedback-manager flag is what raises the
            // clock from 9 to 12.
            var acousticFmEnabled = amsMetadata.FeedbackManagerOperationMode;


            var ignoreDlCoil = dlMetadata.IgnoreDlCoil;

            // No stimulation always uses clock 9.
            if (!acousticStimulationEnabled && !mechanicalStimulationEnabled)
            {
                bank.Frequency.Set(9);
                return;
            }

            // Acoustic Stimulation
            if (acousticStimulationEnabled && !mechanicalStimulationEnabled)
            {
                if (msfOperationMode != MsfOperationMode.OFF)
                {
                    bank.Frequency.Set(9); // Hearing aid with CI
                    if (acousticFmEnabled)
                        bank.Frequency.Set(12); // Hearing aid with FM
                }
                else // HA only
                {
                    bank.Frequency.Set(9);
                    // Hearing-aid-only mode requires IgnoreDlCoil; the clock is already set to 9
                    // when this exception is thrown.
                    if (!ignoreDlCoil)
                        throw new InvalidOperationException(
                            "DL-Coil status evaluation is not expected in hearing-aid-only mode");
                    if (acousticFmEnabled)
                        bank.Frequency.Set(12);
                }
            }

            // Mechanical Stimulation
            else if (!acousticStimulationEnabled && mechanicalStimulationEnabled)
            {
                // Mechanical stimulation needs the shaping filter on; with it off there is no
                // clock setting and the method throws.
                if (msfOperationMode != MsfOperationMode.OFF)
                {
                    bank.Frequency.Set(9); // Bone conduction with CI
                    if (acousticFmEnabled)
                        bank.Frequency.Set(12);
                }
                else
                {
                    throw new InvalidOperationException("No DSP clock configuration available for acoustic *and* mechanic stimulation");
                }
            }

            // Acoustic *and* Mechanical Stimulation
            else
            {
                throw new InvalidOperationException(
                    "No DSP clock configuration available for acoustic *and* mechanic stimulation");
            }
        }

        /// <summary>
        /// Maps an attack time in ms to its alpha coefficient by interpolating the 28-entry attack
        /// table. Times at or below 0 give the first value and times at or above 120.37 ms give the
        /// last. For example, 3.17 ms lies halfway between 2.77 and 3.57, giving about 0.1163793 -
        /// 0.0086207 ≈ 0.1078; longer times give smaller coefficients.
        /// </summary>
        private static double AttackTimeConstToCoeff(double tc)
        {
            var res = Interp1(28, AttackTable_ms, AttackTable_alpha, tc);
            return res;
        }

        /// <summary>
        /// Does the same for release times with the 49-entry table, so times at or above 976 ms
        /// clamp to the last beta value.
        /// </summary>
        private static double ReleaseTimeConstToCoeff(double tc)
        {
            var res = Interp1(49, ReleaseTable_ms, ReleaseTable_beta, tc);
            return res;
        }

        /// <summary>
        /// Performs piecewise-linear interpolation over the first N points of x and y, clamping
        /// outside x[0]..x[N-1]. x must be ascending, and N must not exceed either array's length.
        /// </summary>
        private static double Interp1(int N, double[] x, double[] y, double xi) // N - Number of data points in x
        {
            double res;
            if (xi <=x[0])
                res = y[0];
            else if (xi >= x[N-1])
                res = y[N-1];
            else
            {
                // Walks forward to the last point with x[rec] <= xi; the rec < N-2 bound keeps
                // rec+1 inside the first N points, and the result interpolates between points rec
                // and rec+1.
                var rec = 0;
                while (xi >= x[rec + 1] && rec < (N - 2))
                {
                    rec++;
                }
                res = y[rec] + (xi - x[rec]) * (y[rec + 1] - y[rec])/(x[rec + 1] - x[rec]);
            }
            return res;
        }

        private static readonly double[] AttackTable_ms = { 0, 2.77, 3.57, 4.77, 5.97, 6.77, 7.17, 8.77, 9.57, 10.77, 11.57, 13.17, 14.77, 15.57, 18.77, 21.97, 23.17, 26.77, 29.17, 31.57, 36.37, 41.57, 46.37, 51.17, 61.97, 73.17, 90.77, 120.37 };
        private static readonly double[] AttackTable_alpha = { 0.17607746571302407, 0.1163792610168457, 0.09913790225982666, 0.0754309892654419, 0.05603444576263428, 0.04310333728790283, 0.03232753276824951, 0.030172348022460938, 0.028017163276672363, 0.02586197853088379, 0.02155160903930664, 0.019396543502807617, 0.017241358757019043, 0.015086174011230469, 0.012930989265441895, 0.01077580451965332, 0.009698152542114258, 0.008620619773864746, 0.007542967796325684, 0.006465435028076172, 0.0059604644775390625, 0.005364418029785156, 0.00476837158203125, 0.004172325134277344, 0.0035762786865234375, 0.0029802322387695312, 0.002384185791015625, 0.0017881393432617188 };
        private static readonly double[] ReleaseTable_ms = { 0, 53.2, 54.8, 56, 57.6, 58.8, 60.4, 62, 64, 66.4, 68, 70.4, 72.8, 74.8, 76.8, 80.4, 82.8, 84.8, 87.2, 89.2, 92.4, 93.6, 97.2, 102, 103.6, 108.8, 112.4, 115.2, 121.6, 126.4, 131.6, 138.8, 145.6, 154.8, 165.6, 174.8, 187.6, 204, 221.6, 246, 272.4, 307.6, 356, 422.4, 464, 517.2, 585.6, 676, 976 };
        private static readonly double[] ReleaseTable_beta = { 0.22103685140609786, 0.103179931640625, 0.09963536262512207, 0.09609091281890869, 0.09254646301269531, 0.09077417850494385, 0.08722972869873047, 0.08368515968322754, 0.08014070987701416, 0.07659626007080078, 0.07482397556304932, 0.07127952575683594, 0.06773495674133301, 0.06419050693511963, 0.062418222427368164, 0.058873772621154785, 0.05710148811340332, 0.055329322814941406, 0.05355703830718994, 0.05178475379943848, 0.05001258850097656, 0.0482403039932251, 0.04646801948547363, 0.04469585418701172, 0.042923569679260254, 0.04115128517150879, 0.039379119873046875, 0.03760683536529541, 0.035834550857543945, 0.03406238555908203, 0.032290101051330566, 0.0305178165435791, 0.028745651245117188, 0.026973366737365723, 0.025201082229614258, 0.023428916931152344, 0.02165663242340088, 0.019884347915649414, 0.0181121826171875, 0.016339898109436035, 0.01456761360168457, 0.012795448303222656, 0.011023163795471191, 0.009250879287719727, 0.00836479663848877, 0.0074787139892578125, 0.006592512130737305, 0.005706429481506348, 0.003934144973754883 };

        /// <summary>
        /// Returns -GainMin divided by the distance between the SNR limits, which is the slope of
        /// the line from (SnrMin, GainMin) up to (SnrMax, 0).
        /// </summary>
        private static double NRASICtoDSP_SNRMin(double nr_SnrMin, double nr_SnrMax, double nr_GainMin)
        {
            var tmp_SnrMin = -1.0 * nr_GainMin / (nr_SnrMax - nr_SnrMin);
            return tmp_SnrMin;
        }

        private static double NRASICtoDSP_SNRMax(double nr_SnrMax, double nr_SNR_MAX_COMP)
        {
            var tmp_SnrMax = nr_SnrMax + nr_SNR_MAX_COMP;
            return tmp_SnrMax;
        }

        private static double NRASICtoDSP_GainMin(double nr_GainMin)
        {
            var tmp_GainMin = nr_GainMin;
            return tmp_GainMin;
        }

        /// <summary>
        /// Fills ams_sel with a noise-reduction set index 0-2 for each of the nine compressor
        /// bands. It first derives each band's upper frequency edge from the band aggregation. It
        /// then finds each set's upper frequency limit from the per-channel set selection over the
        /// 12 filter-bank channels. Each band gets the lowest set whose limit covers its edge, and
        /// bands not covered keep the value they had on entry.
        /// </summary>
        private static void create_ams_sel(int[] ams_sel, DspSystemAcousticMechanicalStimulationMetadata amsSysMetadata,
            FilterBankMetadata fbankMetadata, NoiseReductionMetadata nrMetadata)
        {
            var nr_RangeLimits = new double[3] {0d,0d,0d};
            uint active_set_0 = 0, active_set_1 = 0, active_set_2 = 0;
            // This is the index of the last of the 12 channels.
            uint idxMaxSetSel = 11;

            var fbank_FreqsMin = new double[12];
            var fbank_FreqsMax = new double[12];
            var nr_setSel = new uint[12];

            var bindToBandAggregation = DspSystemAcousticMechanicalStimulationModule.GetBindToBandAggregation(amsSysMetadata.OperationMode);
            var freqLims = new double[9];
            var freqbin = 312.5;
            var runningSum = 0;
            // Band edges are running sums of 312.5 Hz bins: aggregation counts 2, 2 and 4 give
            // edges of 625, 1250 and 2500 Hz.
            for (var i = 0; i < 9; i++)
            {
                runningSum = runningSum + (int)bindToBandAggregation[i];
                freqLims[i] = runningSum * freqbin;
            }

            for (var i = 0; i < 12; i++)
            {
                fbank_FreqsMin[i] = fbankMetadata.MinimumFrequency[i];
                fbank_FreqsMax[i] = fbankMetadata.MaximumFrequency[i];
                nr_setSel[i] = nrMetadata.SetSel[i];
            }

            // Scans the channels in order, with active_set_0 as the set currently being measured.
            // When a channel belongs to that set and the next channel differs, that channel's
            // maximum frequency becomes the set's limit and the scan moves to the next set. A set
            // that is skipped advances without a limit. At the last channel, set 2 (or set 1, if
            // set 2 never occurs but set 1 does) takes channel 10's maximum frequency as its
            // limit. Limits that are never found stay 0.
            for (var i = 0; i < 12; i++)
            {
                if (nr_setSel[i] == 1)
                    active_set_1 = 1;
                if (nr_setSel[i] == 2)
                    active_set_2 = 1;
                if ((i < idxMaxSetSel) && (nr_setSel[i + 1] != nr_setSel[i]) && (nr_setSel[i] == active_set_0))
                {
                    nr_RangeLimits[active_set_0] = fbank_FreqsMax[i];
                    active_set_0 = active_set_0 + 1;
                }
                else if ((i == idxMaxSetSel) && (active_set_0 == 2))
                {
                    nr_RangeLimits[active_set_0] = fbank_FreqsMax[idxMaxSetSel-1]; 
                }
                else if ((i < idxMaxSetSel) && active_set_0 != 2 && (active_set_0 < nr_setSel[i]))
                {
                    active_set_0++;
                }
                else if ((i == idxMaxSetSel) && active_set_2 == 0 && active_set_1 == 1)
                {
                    nr_RangeLimits[1] = fbank_FreqsMax[idxMaxSetSel-1]; 
                }
            }


            // The coverage and equality tests below go through this comparer, built from the
            // double machine epsilon 2.220446049250313e-16 and double.Epsilon.
            var cmp = new FloatComparer(2.220446049250313e-16, default(FloatComparer.ComparisonMethod), double.Epsilon);

            var vector_weights = new double[9];
            for (var i = 0; i < 9; i++)
            {
                vector_weights[i] = 0;
            }

            // Sets are applied from 2 down to 0, so a lower set overwrites a higher one wherever
            // both cover a band: with limits of 1000, 3000 and 8000 Hz, a band ending at 2500 Hz
            // ends up in set 1. Band 8 also takes a set when band 7 is covered, even if its own
            // edge lies above that limit.
            for (var i = 2; i >= 0; i--)
            {
                for (var k = 0; k < 9; k++)
                {
                    vector_weights[k] = freqLims[k] - nr_RangeLimits[i];
                }

                for (var k = 0; k < 9; k++)
                {
                    if (cmp.LessEqual(vector_weights[k], 0.0))
                    {
                        ams_sel[k] = i;
                    }
                    else if ((k == (9 - 1))
                             && (cmp.LessEqual(vector_weights[k - 1], 0.0)))
                    {
                        ams_sel[k] = i;
                    }
                }
                for (var k = 0; k < 9; k++)
                {
                    vector_weights[k] = 0;
                }
            }

            // When all three limits are equal, for example all 0 because the selection never
            // changes across channels, every band takes channel 0's set instead.
            if (cmp.Equal(nr_RangeLimits[0], nr_RangeLimits[1]) && cmp.Equal(nr_RangeLimits[1], nr_RangeLimits[2]))
            {
                for (var i = 0; i < 9; i++)
                {
                    ams_sel[i] = (int)nr_setSel[0];
                }
            }
        }

    }
}
