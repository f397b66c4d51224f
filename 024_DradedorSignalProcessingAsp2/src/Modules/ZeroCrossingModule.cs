/*
 * Fills a zero-crossing parameter set from its metadata, the filter bank and noise reduction
 * parameter sets, and the band frequencies held in internals. A first pass over all twelve
 * channels derives each active channel's downsampling factor from the filter bank and noise
 * reduction rates, and it throws if the factor exceeds 7. A second pass over channels 0 to 5 turns
 * each mode into a selector. The selector decides how far setup goes (time constant, then
 * coefficient, then stimulation timing and thresholds) and zeroes the fields beyond that level.
 * This second pass can overwrite the next channel's frequencies in internals.
 */
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.SignalProcessing.Asp2.Utility;
using System;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    internal class ZeroCrossingModule
    {
        #region Methods

        /// <summary>
        /// Precondition: internals.FUp_Hz and FDown_Hz must already hold the band edges, and the
        /// filter bank and noise reduction sets must hold their rates and enable flags, because
        /// every derived value reads them. A channel counts as active only when both its
        /// EnableChannels flag and its CsssEn flag are set.
        /// </summary>
        internal static void Assemble(ZeroCrossingMetadata zcMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, ZeroCrossingParameterSet zcPs)
        {
            int i;

            int[] tmpDSF = new int[12];
            int[] tmpUR = new int[12];
            int[] tmpUR2_NR = new int[12];

            // Channels 6 to 11 reuse the noise reduction rate of channel i - 6, so those rates are
            // read only at indices 0 to 5. For example, channel 8 reads rate 2.
            for (i = 0; i < 12; i++)
            {
                tmpDSF[i] = fbPs.DSFactor[i].Get();
                tmpUR[i] = fbPs.UpdateRatesI[i].Get();

                if (i < 6) tmpUR2_NR[i] = nrPs.UpdateRates[i].Get();
                else tmpUR2_NR[i] = nrPs.UpdateRates[i - 6].Get();
            }

            for (i = 0; i < 12; i++)
            {
                if (fbPs.EnableChannels[i].Get() && zcPs.CsssEn[i].Get())
                {
                    if (nrPs.NrEnabled[i].Get())
                    {
                        // The formula treats each stored value as a factor minus one, so it
                        // multiplies the values plus one and stores the product minus one. For
                        // example, rates of 1, 1 and 1 give 2 * 2 * 2 - 1 = 7. The noise reduction
                        // rate joins the product only when noise reduction is enabled on the
                        // channel.
                        zcPs.ZcDsFactor[i].Set((tmpDSF[i] + 1) * (tmpUR[i] + 1) * (tmpUR2_NR[i] + 1) - 1);
                    }
                    else
                    {
                        zcPs.ZcDsFactor[i].Set((tmpDSF[i] + 1) * (tmpUR[i] + 1) - 1);
                    }

                    // For example, DSFactor 3, rate 1 and noise reduction rate 1 give 4 * 2 * 2 -
                    // 1 = 15. That value aborts the whole assembly with an ArgumentException, and
                    // later channels are not processed.
                    if (zcPs.ZcDsFactor[i].Get() > 7)
                    {
                        throw new ArgumentException("Timing in FilterBankParameterSet or ZeroCrossingParameterSet is wrong!");
                    }
                }
                else
                {
                    zcPs.ZcDsFactor[i].Set(0);
                }
            }

            for (i = 0; i < 6; i++)
            {
                if (fbPs.EnableChannels[i].Get() && zcPs.CsssEn[i].Get())
                {
                    // The selector is the operation mode's numeric value. Above 0 it sets ZcTauUp,
                    // above 1 it also sets ZcBeta, and above 2 it also sets the stimulation timing
                    // and thresholds.
                    zcPs.ZcSel[i].Set((int)zcMd.OperationModes[i]);

                    if (zcPs.ZcSel[i].Get() > 0)
                    {
                        // If the next channel is disabled, its frequencies in the shared internals
                        // are overwritten with 10000. The next-channel modes then give 40000 /
                        // 20000 = 2 or 20000 / 10000 = 2, and this write stays in internals after
                        // the method returns.
                        if (!fbPs.EnableChannels[i + 1].Get())
                        {
                            internals.FUp_Hz[i + 1] = 10000;
                            internals.FDown_Hz[i + 1] = 10000;
                        }

                        // Each mode divides 20000 by a frequency, and 40000 / (FDown + FUp) equals
                        // 20000 over their mean. For example, Upperbound with FUp 999 gives
                        // floor(20.02) = 20, and the centre case with 710 and 999 gives
                        // floor(40000 / 1709) = 23. A mode outside these four leaves ZcTauUp at
                        // its previous value.
                        switch (zcMd.LimitationModes[i])
                        {
                            case ZcLimitationMode.Upperbound:
                                zcPs.ZcTauUp[i].Set((int)Math.Floor(20000.0 / internals.FUp_Hz[i]));
                                break;

                            case ZcLimitationMode.CenterFrequencyNextChannel:
                                zcPs.ZcTauUp[i].Set((int)Math.Floor(40000.0 / (internals.FDown_Hz[i + 1] + internals.FUp_Hz[i + 1])));
                                break;

                            case ZcLimitationMode.UpperboundNextChannel:
                                zcPs.ZcTauUp[i].Set((int)Math.Floor(20000.0 / internals.FUp_Hz[i + 1]));
                                break;

                            case ZcLimitationMode.FsHalf:
                                zcPs.ZcTauUp[i].Set(2);
                                break;
                        }

                        // The cap of 255 applies once the frequency used is 78.125 or lower, since
                        // 20000 / 78.125 = 256.
                        if (zcPs.ZcTauUp[i].Get() > 255) zcPs.ZcTauUp[i].Set(255);

                        if (zcPs.ZcSel[i].Get() > 1)
                        {
                            // This base value is computed in float arithmetic. Channels 0 to 5
                            // give about 32, 16, 10, 6, -4 and -28, each divided by 128, so the
                            // last two start out negative.
                            float tmp = (32 - ((float)i / 3.0f) * (71 - i * (27 - 4 * i))) / 128.0f;
                            // Adds 1/128 when channel 11 is enabled and 2/128 when channel 10 is
                            // enabled. For channel 0 with both enabled, tmp becomes 35/128.
                            tmp = tmp + (Convert.ToInt32(fbPs.EnableChannels[11].Get()) + 2 * Convert.ToInt32(fbPs.EnableChannels[10].Get())) / 128.0f;

                            // Soft doubles the value and Strong halves it, so 35/128 becomes
                            // 70/128 or 17.5/128. Moderate, like any other mode, keeps the value.
                            switch (zcMd.SmoothingModes[i])
                            {
                                case ZcSmoothingMode.Soft:
                                    tmp = 2 * tmp;
                                    break;

                                case ZcSmoothingMode.Moderate:
                                    break;

                                case ZcSmoothingMode.Strong:
                                    tmp = 0.5f * tmp;
                                    break;
                            }

                            // The clamp uses ZcBeta's own limits, so a negative or oversized tmp
                            // ends at that minimum or maximum instead of causing an error.
                            zcPs.ZcBeta[i].Set(NumericalUtility.Constrain<double>(tmp, zcPs.ZcBeta[i].MinimumValue, zcPs.ZcBeta[i].MaximumValue));

                            // Stimulation
                            if (zcPs.ZcSel[i].Get() > 2)
                            {
                                // Rounds OnsetTime_ms times the band mean (FUp + FDown) / 2,
                                // divided by 1000, to the nearest integer. For example, 5 ms with
                                // 710 and 999 gives floor(0.5 + 4.27) = 4. Results below 3 are
                                // raised to 3.
                                int tmpInt = (int)Math.Floor(0.5 + zcMd.OnsetTime_ms[i] * (internals.FUp_Hz[i] + internals.FDown_Hz[i]) / 2000.0);
                                zcPs.ZcStimOnset[i].Set(NumericalUtility.Constrain<int>(tmpInt, 3, zcPs.ZcStimOnset[i].MaximumValue));

                                // The inhibition time uses the same rounding and the same lower
                                // bound of 3.
                                tmpInt = (int)Math.Floor(0.5 + zcMd.InhibitionTime_ms[i] * (internals.FUp_Hz[i] + internals.FDown_Hz[i]) / 2000.0);
                                zcPs.ZcStimInhib[i].Set(NumericalUtility.Constrain<int>(tmpInt, 3, zcPs.ZcStimInhib[i].MaximumValue));

                                // Onset sets only ZcDenvThr (20 to 28), HighAmplitude sets only
                                // ZcEnvThr (40 to 44), and the combined mode sets both at lower
                                // levels (30 to 34 and 14 to 18). An unlisted mode leaves both
                                // thresholds unchanged.
                                switch (zcMd.SignalEventModes[i])
                                {
                                    case ZcSignalEventMode.Onset:
                                        zcPs.ZcEnvThr[i].Set(0);
                                        switch (zcMd.SignalEventOnsetThresholds[i])
                                        {
                                            case ZcSignalEventOnsetThreshold.Low:
                                                zcPs.ZcDenvThr[i].Set(20);
                                                break;

                                            case ZcSignalEventOnsetThreshold.Middle:
                                                zcPs.ZcDenvThr[i].Set(24);
                                                break;

                                            case ZcSignalEventOnsetThreshold.High:
                                                zcPs.ZcDenvThr[i].Set(28);
                                                break;
                                        }
                                        break;

                                    case ZcSignalEventMode.HighAmplitude:
                                        switch (zcMd.SignalEventAmplitudeThresholds[i])
                                        {
                                            case ZcSignalEventAmplitudeThreshold.Low:
                                                zcPs.ZcEnvThr[i].Set(40);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.Middle:
                                                zcPs.ZcEnvThr[i].Set(42);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.High:
                                                zcPs.ZcEnvThr[i].Set(44);
                                                break;
                                        }
                                        zcPs.ZcDenvThr[i].Set(0);
                                        break;

                                    case ZcSignalEventMode.OnsetHighAmplitude:
                                        switch (zcMd.SignalEventAmplitudeThresholds[i])
                                        {
                                            case ZcSignalEventAmplitudeThreshold.Low:
                                                zcPs.ZcEnvThr[i].Set(30);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.Middle:
                                                zcPs.ZcEnvThr[i].Set(32);
                                                break;

                                            case ZcSignalEventAmplitudeThreshold.High:
                                                zcPs.ZcEnvThr[i].Set(34);
                                                break;
                                        }

                                        switch (zcMd.SignalEventOnsetThresholds[i])
                                        {
                                            case ZcSignalEventOnsetThreshold.Low:
                                                zcPs.ZcDenvThr[i].Set(14);
                                                break;

                                            case ZcSignalEventOnsetThreshold.Middle:
                                                zcPs.ZcDenvThr[i].Set(16);
                                                break;

                                            case ZcSignalEventOnsetThreshold.High:
                                                zcPs.ZcDenvThr[i].Set(18);
                                                break;
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                // Selector 2 keeps ZcTauUp and ZcBeta and zeroes the stimulation
                                // fields.
                                zcPs.ZcStimInhib[i].Set(0);
                                zcPs.ZcStimOnset[i].Set(0);
                                zcPs.ZcEnvThr[i].Set(0);
                                zcPs.ZcDenvThr[i].Set(0);
                            }
                        }
                        else
                        {
                            // Selector 1 keeps only ZcTauUp and zeroes every later field.
                            zcPs.ZcBeta[i].Set(0);
                            zcPs.ZcStimInhib[i].Set(0);
                            zcPs.ZcStimOnset[i].Set(0);
                            zcPs.ZcEnvThr[i].Set(0);
                            zcPs.ZcDenvThr[i].Set(0);
                        }
                    }
                    else
                    {
                        // An active channel with a selector of 0 or below keeps ZcSel as mapped
                        // and zeroes every other zero-crossing field.
                        zcPs.ZcTauUp[i].Set(0);
                        zcPs.ZcBeta[i].Set(0);
                        zcPs.ZcStimInhib[i].Set(0);
                        zcPs.ZcStimOnset[i].Set(0);
                        zcPs.ZcEnvThr[i].Set(0);
                        zcPs.ZcDenvThr[i].Set(0);
                    }
                }
                else
                {
                    // An inactive channel has every field zeroed, including the selector, and
                    // internals is left untouched.
                    zcPs.ZcSel[i].Set(0);
                    zcPs.ZcTauUp[i].Set(0);
                    zcPs.ZcBeta[i].Set(0);
                    zcPs.ZcStimInhib[i].Set(0);
                    zcPs.ZcStimOnset[i].Set(0);
                    zcPs.ZcEnvThr[i].Set(0);
                    zcPs.ZcDenvThr[i].Set(0);
                }
            }
        }

        #endregion Methods
    }
}
