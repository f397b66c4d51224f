/*
 * Derives a program's zero-crossing parameter set from the zero-crossing metadata, the filter-bank
 * and noise-reduction parameter sets, and the band edge frequencies held in the shared internals.
 * Assemble first copies per-channel downsampling and update-rate values and sets a combined
 * downsampling factor for all twelve channels, rejecting any factor above 7. A second pass over
 * the first six channels picks a selection level. As that level rises, the pass adds the rise time
 * constant, then the smoothing coefficient, then the stimulation-event timing and thresholds. For
 * a selected channel whose next channel is disabled, it writes frequencies into internals, so
 * later readers of internals see that change.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

using static System.Convert;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    /// <summary>Assembler for ZeroCrossingModule</summary>
    internal class ZeroCrossingModule
    {
        // Original name: ASP_MOD_ParaAssem_ZC
        internal static void Assemble(ZeroCrossingMetadata zcMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs)
        {
            int chCnt;

            int[] dsFactorFbFb = new int[12];
            int[] dsFactorFbI = new int[12];
            int[] nrDecFactor = new int[12];

            for (chCnt = 0; chCnt < 12; chCnt++)
            {
                dsFactorFbFb[chCnt] = fbPs.DSFactor[chCnt].Get();
                dsFactorFbI[chCnt] = fbPs.UpdateRatesI[chCnt].Get();
                // Noise reduction holds six update rates, so channels 6 to 11 reuse the rates of
                // channels 0 to 5; channel 8, for example, takes rate 2.
                if (chCnt < 6)
                {
                    nrDecFactor[chCnt] = nrPs.UpdateRates[chCnt].Get();
                }
                else
                {
                    nrDecFactor[chCnt] = nrPs.UpdateRates[chCnt - 6].Get();
                }
            }

            // Adapted for CSSS_EN
            for (chCnt = 0; chCnt < 12; chCnt++)
            {
                // A channel gets a nonzero factor only if it is enabled in the filter bank and has
                // CsssEn set; every other channel gets 0.
                if (fbPs.EnableChannels[chCnt].Get() && (zcPs.CsssEn[chCnt].Get() == true))
                {   // If channel enabled
                    // Each input counts as one below the factor it multiplies, so 1 is added to
                    // each and 1 subtracted from the product. Example: filter bank 1, update 1 and
                    // noise reduction 1 give 2*2*2-1 = 7, the highest accepted value; noise
                    // reduction 2 gives 2*2*3-1 = 11.
                    if (nrPs.NrEnabled[chCnt].Get() == true)
                    {
                        // Add 1 to all totalDsFactor-formulae
                        zcPs.ZcDsFactor[chCnt].Set((int)((dsFactorFbFb[chCnt] + 1) * (dsFactorFbI[chCnt] + 1) * (nrDecFactor[chCnt] + 1) - 1));
                    }
                    else
                    {
                        // Without noise reduction only the two filter-bank factors combine, so 1
                        // and 1 give 2*2-1 = 3.
                        zcPs.ZcDsFactor[chCnt].Set((int)((dsFactorFbFb[chCnt] + 1) * (dsFactorFbI[chCnt] + 1) - 1));
                    }
                    // The limit is checked on the value read back after Set, and Assemble stops at
                    // the first channel over 7, with the earlier channels already written.
                    if (zcPs.ZcDsFactor[chCnt].Get() > 7)
                    {
                        throw new ArgumentException("Timing in FilterBankParameterSet or ZeroCrossingParameterSet is wrong!");
                    }
                }
                else
                { // If channel disabled
                    zcPs.ZcDsFactor[chCnt].Set(0);
                }
            }

            // Only channels 0 to 5 receive the remaining zero-crossing parameters; for channels 6
            // to 11 this method writes nothing beyond ZcDsFactor.
            for (chCnt = 0; chCnt < 6; chCnt++)
            {
                if (fbPs.EnableChannels[chCnt].Get() && (zcPs.CsssEn[chCnt].Get() == true))
                {  // If channel enabled
                    // The selection level is the enum's integer value and gates the later steps.
                    // Above 0 it sets the rise time constant, above 1 it adds smoothing, and above
                    // 2 it adds the event timing and thresholds.
                    zcPs.ZcSel[chCnt].Set((int)zcMd.OperationModes[chCnt]);
                    if (zcPs.ZcSel[chCnt].Get() > 0)
                    {
                        // When the next channel is disabled, its band edges are forced to 10000
                        // Hz. The next-channel modes below then give floor(20000/10000) = 2 and
                        // floor(40000/20000) = 2, the same as FsHalf. Here chCnt + 1 is at most 6.
                        if (!fbPs.EnableChannels[chCnt + 1].Get())
                        {
                            internals.FUp_Hz[chCnt + 1] = 10_000;
                            internals.FDown_Hz[chCnt + 1] = 10_000;
                        }

                        switch (zcMd.LimitationModes[chCnt])
                        {
                            case ZcLimitationMode.Upperbound:
                                // Uses this channel's upper edge: an FUp of 1000 Hz gives
                                // floor(20000/1000) = 20.
                                zcPs.ZcTauUp[chCnt].Set((int)Math.Floor(20_000.0 / internals.FUp_Hz[chCnt]));
                                break;

                            case ZcLimitationMode.CenterFrequencyNextChannel:
                                // Uses the sum of the next channel's two edges: FDown 1000 Hz and
                                // FUp 1400 Hz give floor(40000/2400) = 16.
                                zcPs.ZcTauUp[chCnt].Set((int)Math.Floor(40_000.0 / (internals.FDown_Hz[chCnt + 1] + internals.FUp_Hz[chCnt + 1])));
                                break;

                            case ZcLimitationMode.UpperboundNextChannel:
                                // Works like Upperbound, but from the next channel's upper edge.
                                zcPs.ZcTauUp[chCnt].Set((int)Math.Floor(20_000.0 / internals.FUp_Hz[chCnt + 1]));
                                break;

                            case ZcLimitationMode.FsHalf:
                                zcPs.ZcTauUp[chCnt].Set(2);
                                break;
                        }
                        // Capped at 255: an upper edge of 50 Hz gives 400, which is stored as 255.
                        // A limitation mode with no case leaves ZcTauUp as it was.
                        if (zcPs.ZcTauUp[chCnt].Get() > 255)
                            zcPs.ZcTauUp[chCnt].Set(255);

                        // The base coefficient is a cubic in the channel index over 128; channels
                        // 0 to 5 give 32, 16, 10, 6, -4 and -28 over 128. chCnt / 3 is computed in
                        // float, so channel 2 uses 2/3, not 0.
                        if (zcPs.ZcSel[chCnt].Get() > 1)
                        {
                            // SMOOTHING
                            float bw = (32 - ((float)chCnt / 3) * (71 - chCnt * (27 - 4 * chCnt))) / 128f;
                            // Adds 1/128 if channel 11 is enabled and 2/128 if channel 10 is.
                            // Example: channel 2 with both enabled gives (10 + 3)/128 ≈ 0.102.
                            bw += ((int)ToInt32(fbPs.EnableChannels[11].Get()) + 2 * (int)ToInt32(fbPs.EnableChannels[10].Get())) / 128f;

                            // Soft doubles the value and Strong halves it, so the example becomes
                            // about 0.203 or 0.051; Moderate keeps it.
                            switch (zcMd.SmoothingModes[chCnt])
                            {
                                case ZcSmoothingMode.Soft:
                                    bw *= 2;
                                    break;

                                case ZcSmoothingMode.Moderate:
                                    // just use the value
                                    break;

                                case ZcSmoothingMode.Strong:
                                    bw *= 0.5f;
                                    break;
                            }

                            // Clamped to ZcBeta's own minimum and maximum, which decides what the
                            // negative results for channels 4 and 5 become.
                            zcPs.ZcBeta[chCnt].Set(NumericalUtility.Constrain<double>(bw, zcPs.ZcBeta[chCnt].MinimumValue, zcPs.ZcBeta[chCnt].MaximumValue));

                            // DSS SECTION (only if Sel = 3)
                            if (zcPs.ZcSel[chCnt].Get() > 2)
                            {
                                // Onset time in ms times the mean band edge in Hz, divided by 1000
                                // and rounded half up. With 2 ms and edges 1000 and 1400 Hz,
                                // floor(0.5 + 2*2400/2000) = 2, which is then raised to the floor
                                // value of 3.
                                int z = (int)Math.Floor(0.5 + zcMd.OnsetTimeInMs[chCnt] * (internals.FUp_Hz[chCnt] + internals.FDown_Hz[chCnt]) / 2_000.0);
                                zcPs.ZcStimOnset[chCnt].Set(NumericalUtility.Constrain(z, 3, zcPs.ZcStimOnset[chCnt].MaximumValue));
                                // Inhibition time is converted the same way and likewise kept
                                // between 3 and the parameter's maximum.
                                int k = (int)Math.Floor(0.5 + zcMd.InhibitionTimeInMs[chCnt] * (internals.FUp_Hz[chCnt] + internals.FDown_Hz[chCnt]) / 2_000.0);
                                zcPs.ZcStimInhib[chCnt].Set(NumericalUtility.Constrain(k, 3, zcPs.ZcStimInhib[chCnt].MaximumValue));
                                // Each event mode sets both thresholds. Onset uses only ZcDenvThr
                                // (20 to 28), HighAmplitude only ZcEnvThr (40 to 44), and the
                                // combined mode uses both with lower values (30 to 34 and 14 to
                                // 18). A threshold choice with no case leaves the prior value in
                                // place.
                                switch (zcMd.SignalEventModes[chCnt])
                                {
                                    case ZcSignalEventMode.Onset:
                                        zcPs.ZcEnvThr[chCnt].Set(0);
                                        switch (zcMd.SignalEventOnsetThresholds[chCnt])
                                        {
                                            case ZcSignalEventOnsetThreshold.Low:
                                                zcPs.ZcDenvThr[chCnt].Set(20);
                                                break;

                                            case ZcSignalEventOnsetThreshold.Middle:
                                                zcPs.ZcDenvThr[chCnt].Set(24);
                                                break;

                                            case ZcSignalEventOnsetThreshold.High:
                                                zcPs.ZcDenvThr[chCnt].Set(28);
                                                break;
                                        }
                                        break;

                                    case ZcSignalEventMode.HighAmplitude:
                                        switch (zcMd.SignalEventAmplitudeThresholds[chCnt])
                                        {
                                            case ZcSignalEventAmplitudeThreshold.Low:
                                                zcPs.ZcEnvThr[chCnt].Set(40);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.Middle:
                                                zcPs.ZcEnvThr[chCnt].Set(42);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.High:
                                                zcPs.ZcEnvThr[chCnt].Set(44);
                                                break;
                                        }
                                        zcPs.ZcDenvThr[chCnt].Set(0);
                                        break;

                                    case ZcSignalEventMode.OnsetHighAmplitude:
                                        switch (zcMd.SignalEventAmplitudeThresholds[chCnt])
                                        {
                                            case ZcSignalEventAmplitudeThreshold.Low:
                                                zcPs.ZcEnvThr[chCnt].Set(30);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.Middle:
                                                zcPs.ZcEnvThr[chCnt].Set(32);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.High:
                                                zcPs.ZcEnvThr[chCnt].Set(34);
                                                break;
                                        }
                                        switch (zcMd.SignalEventOnsetThresholds[chCnt])
                                        {
                                            case ZcSignalEventOnsetThreshold.Low:
                                                zcPs.ZcDenvThr[chCnt].Set(14);
                                                break;

                                            case ZcSignalEventOnsetThreshold.Middle:
                                                zcPs.ZcDenvThr[chCnt].Set(16);
                                                break;

                                            case ZcSignalEventOnsetThreshold.High:
                                                zcPs.ZcDenvThr[chCnt].Set(18);
                                                break;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Selection level 2 smooths only, so the event timing and
                                // thresholds are zeroed.
                                zcPs.ZcStimInhib[chCnt].Set(0);
                                zcPs.ZcStimOnset[chCnt].Set(0);
                                zcPs.ZcEnvThr[chCnt].Set(0);
                                zcPs.ZcDenvThr[chCnt].Set(0);
                            }
                    }
                        else
                        {
                            // Selection level 1 keeps only ZcTauUp; smoothing and the event
                            // settings are zeroed.
                            zcPs.ZcBeta[chCnt].Set(0);
                            zcPs.ZcStimInhib[chCnt].Set(0);
                            zcPs.ZcStimOnset[chCnt].Set(0);
                            zcPs.ZcEnvThr[chCnt].Set(0);
                            zcPs.ZcDenvThr[chCnt].Set(0);
                        }
                    }
                    else
                    {
                        // Selection level 0 leaves the channel enabled but zeroes every
                        // zero-crossing parameter except ZcSel.
                        zcPs.ZcTauUp[chCnt].Set(0);
                        zcPs.ZcBeta[chCnt].Set(0);
                        zcPs.ZcStimInhib[chCnt].Set(0);
                        zcPs.ZcStimOnset[chCnt].Set(0);
                        zcPs.ZcEnvThr[chCnt].Set(0);
                        zcPs.ZcDenvThr[chCnt].Set(0);
                    }
                }
                else
                { // If channel disabled
                    // For a channel that is disabled or has CsssEn off, every parameter, including
                    // ZcSel, is set to 0 regardless of the metadata.
                    zcPs.ZcSel[chCnt].Set(0);
                    zcPs.ZcTauUp[chCnt].Set(0);
                    zcPs.ZcBeta[chCnt].Set(0);
                    zcPs.ZcStimInhib[chCnt].Set(0);
                    zcPs.ZcStimOnset[chCnt].Set(0);
                    zcPs.ZcEnvThr[chCnt].Set(0);
                    zcPs.ZcDenvThr[chCnt].Set(0);
                }
            }
        }
    }
}
