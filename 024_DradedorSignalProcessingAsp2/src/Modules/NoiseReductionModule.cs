using System;
using System.Linq;

using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.SignalProcessing.Asp2.Modules
{ 
    /// <summary>
    /// Fills the noise-reduction parameter set from the fitting metadata and the filter bank's
    /// active channels. Any exception disables noise reduction on every channel and is rethrown.
    /// </summary>
    class NoiseReductionModule
    {
        /// <summary>
        /// Writes noise reduction data to the given parameterset structure according to the given metadata.
        /// </summary>
        /// <param name="nrMd">Metadata of the noise reduction module.</param>
        /// <param name="nrPs">Parameterset to be filled with noise reduction data.</param>
        internal static void Assemble(NoiseReductionMetadata nrMd, ProgramBankInternals internals, ParameterSets.NoiseReductionParameterSet nrPs, ParameterSets.FilterBankParameterSet fbPs) 
        {
            try
            {
                int i;

                // Only On and Off are handled here. Any other mode leaves NrEnabled untouched but
                // still computes all the parameters below.
                switch (nrMd.OperationMode)
                {
                    case NrOperationMode.On:
                        // NrEnabled follows the filter bank's channel enables, so EnableChannels
                        // must be at least as long as NrEnabled.
                        for (i = 0; i < nrPs.NrEnabled.Length; i++)
                            nrPs.NrEnabled[i].Set(fbPs.EnableChannels[i].Get());
                        break;

                    case NrOperationMode.Off:
                        foreach (var elem in nrPs.NrEnabled)
                            elem.Set(false);
                        // Off returns before anything else is written, so every other field keeps
                        // its previous content.
                        return;
                }
                

                for (i = 0; i < nrPs.Mode.Length; i++)
                {
                    nrPs.Mode[i].Set(nrMd.ApplicationOfGain[i]);
                }

                // Ds is floor(20000 / ScnrRate) - 1, clamped to 53..255. For example, ScnrRate 100
                // gives 199, and ScnrRate 50 gives 399, which clamps to 255.
                nrPs.Ds.Set((int)Math.Min(255, Math.Max(53, Math.Floor(20000.0 / nrMd.ScnrRate) - 1)));

                //calculate number of active channels
                uint numAcCh = 0;
                for (i = 0; i < fbPs.EnableChannels.Length; i++)
                {
                    if (fbPs.EnableChannels[i].Get())
                    {
                        numAcCh++;
                    }
                }

                // A HarmonicCodingMode of 0 turns off channel suppression and uses hysteresis 0. A
                // value k > 0 enables suppression with hysteresis k - 1.
                for (i = 0; i < nrMd.HarmonicCodingMode.Length; i++)
                {
                    //In the device's NoiseReduction the HysteresisMode starts with 0, therefore the -1
                    nrPs.HysteresisMode[i].Set((nrMd.HarmonicCodingMode[i] > 0) ? (int)nrMd.HarmonicCodingMode[i] - 1 : 0);
                    //enable or disable channel suppression
                    nrPs.ChnSupprEn[i].Set(nrMd.HarmonicCodingMode[i] > 0 ? true : false);
                }

                //set SNR-dependent gain function
                SetSnr2GainFunction(nrMd, nrPs);

                //set noise power spectral-density estimation parameters
                for (i = 0; i < nrPs.SetSel.Length; i++)
                {
                    // This copies the raw SetSel for every channel. The call below then overwrites
                    // the first numAcCh entries with the band-weighted choice.
                    nrPs.SetSel[i].Set((int)nrMd.SetSel[i]);
                }

                // This must run after the raw copy above, because channels beyond numAcCh keep the
                // raw SetSel.
                InterpolationBasedOnMostOccurringFrequency(internals, nrMd.SetSel, nrPs.SetSel, numAcCh, 3u);

                SetNoisePowerEstimationParameters(internals, nrPs, numAcCh);

                //SNR estimation parameter
                SetSnrEstimationParameters(nrMd, nrPs);

                //Gain smoothing (inter-frame smoothing)
                SetGainSmoothingParameters(nrMd, internals, nrPs, numAcCh);

                //Fadingmode
                SetFadingParameter(nrMd, nrPs);

            }
            catch (Exception)
            {
                // Disable noise reduction before rethrowing, so a half-filled parameter set is
                // never left enabled.
                for (int i = 0; i < nrPs.NrEnabled.Length; i++)
                    nrPs.NrEnabled[i].Set(false);
                throw;
            }
        }



        /// <summary>
        /// Creates the piece-wise linear approximation between the points of SNR={SNRmin..SNRmax} 
        /// dep. on min/max gain. The values are quantized according to storage accuracy.
        /// Implements slide 22 and 23 of V8003 team training presentation - Noise Reduction.
        /// </summary>
        private static void SetSnr2GainFunction(NoiseReductionMetadata nrMd, ParameterSets.NoiseReductionParameterSet nrPs)
        {
            // There are three gain banks, each with 10 coefficients and 9 SNR breakpoints.
            for (uint i = 0; i < 3u; i++)
            {
                double[] SNRpwlPoints = new double[10 - 1];
                double[] scpwl_Coefficients = new double[10];
                CalculateScpwlParameter(nrMd.SnrMin[i], nrMd.SnrMax[i], nrMd.GainMin[i], nrMd.GainMax[i], SNRpwlPoints, scpwl_Coefficients, 10u);

                // save the values for this bank
                for (uint k = 0; k < 10u; k++)
                {
                    nrPs.ScpwlCoefficients[i][k].Set(scpwl_Coefficients[k]);
                    if(k < 10u - 1)
                        nrPs.ScpwlPoints[i][k].Set(SNRpwlPoints[k]);
                }
            }
        }


        /// <summary>
        /// Calculates the quantized boundary points and coefficients of the piece-wise linear gain function.
        /// </summary>
        private static void CalculateScpwlParameter(double S_Min, double S_Max, double G_Min, double G_Max, double[] b, double[] c, uint N)
        {
            double ln10 = Math.Log(10);

            double[] temp_s = new double[N - 1];

            // calculate the boundary points b(s) (linear) and the transformed ones (log)
            for (uint ii = 0; ii < N - 1; ii++)
            {
                // The 9 breakpoints are evenly spaced in dB across 8 steps. For example, SnrMin 0
                // and SnrMax 16 give 0, 2, 4 ... 16 dB. SnrMax equal to SnrMin makes the gain line
                // below divide by zero.
                temp_s[ii] = (S_Max - S_Min) / (N - 2) * ii + S_Min;

                // The breakpoint is converted to linear and rounded to 1/128. It is capped at
                // 127.9921875 (2*64 - 1/128), so a large SnrMax can push several points onto the
                // same cap.
                b[ii] = Math.Pow(10, temp_s[ii] / 20);
                // apply quantization [dB->lin] (INPUT!!)
                b[ii] = Math.Min(2 * 64 - 1.0 / 128, Math.Floor(128 * b[ii] + 0.5) / 128);
            }

            // avoid equal boundaries (bug between real world and asic-implementation -> impossible demultiplexing!!)
            for (uint ii = 1; ii < N - 1; ii++)
            {
                // Coinciding breakpoints would make b[mm] - b[mm-1] zero in the coefficient
                // division. Each one is nudged 1/128 above the already-adjusted previous point, so
                // the nudge can push a point past the cap.
                if (Math.Abs(b[ii] - b[ii - 1]) < 1e-8)
                {
                    b[ii] = b[ii] + 1.0 / 128;
                }
            }

            for (uint ii = 0; ii < N - 1; ii++)
            {
                // The dB values are recomputed from the quantized breakpoints, so the gain curve
                // is evaluated where the hardware actually switches segments.
                temp_s[ii] = 20 * Math.Log(b[ii]) / ln10;
            }


            double[] temp_G = new double[N - 1];
            double[] Gp = new double[N - 1];

            // calculate the transformed points of the gain-function (log)
            for (uint ii = 0; ii < N - 1; ii++)
            {
                // This is the straight line from (SnrMin, GainMin) to (SnrMax, GainMax) in dB,
                // clamped to [GainMin, GainMax]. For example, with S 0..16 and G -12..0, s = 8
                // gives -6 dB.
                temp_G[ii] = ((G_Max - G_Min) * temp_s[ii] + G_Min * S_Max - G_Max * S_Min) / (S_Max - S_Min);
                // apply min-/max-limter
                temp_G[ii] = Math.Min(G_Max, Math.Max(G_Min, temp_G[ii]));

                //calculate gain-function in linear scale
                Gp[ii] = Math.Pow(10, temp_G[ii] / 20);
            }

            // c0 (offset)
            c[0] = Math.Pow(10, G_Max / 20);
            // apply quantization [dB->lin] (OUTPUT!!)
            c[0] = Math.Min(127.99609675, Math.Max(-128, Math.Floor(256 * c[0] + 0.5) / 256));

            // calculate c1 to c(N-1)
            for (uint mm = N - 2; mm != 0; mm--)
            {
                // The coefficients are solved top-down by back-substitution. Step mm uses
                // c[mm+2..N-1], which earlier iterations already computed and quantized, so the
                // loop order cannot be reversed. The unsigned counter stops at mm != 0 to avoid
                // wrapping.
                double sum = 0;
                for (uint ii = mm + 1; ii < N - 1; ii++)
                {
                    sum = sum + c[ii + 1] * (b[ii] - b[mm - 1]);
                }

                // Each segment's slope is whatever makes the curve hit Gp[mm-1] at b[mm-1], after
                // subtracting the offset and the steeper segments already fixed.
                c[mm + 1] = (Gp[mm - 1] - c[0] - sum) / (b[mm] - b[mm - 1]);
                // apply quantization (OUTPUT!!)
                c[mm + 1] = Math.Min(127.99609675, Math.Max(-128, Math.Floor(256 * c[mm + 1] + 0.5) / 256));
            }


            // calculate cN (in the paper it is c1)
            double sum2 = 0;
            for (uint ii = 1; ii < N - 1; ii++)
            {
                sum2 = sum2 + c[ii + 1] * b[ii];
            }
            // c[1] is solved last from the first breakpoint and uses every other coefficient. If
            // b[0] rounds to 0, which happens when SnrMin is below about -48 dB, the division is
            // no longer finite.
            c[1] = (Gp[0] - c[0] - sum2) / (b[0]);
            // apply quantization (OUTPUT!!)
            c[1] = Math.Min(127.99609675, Math.Max(-128, Math.Floor(256 * c[1] + 0.5) / 256));
        }



        /// <summary>
        /// Performs MAX_FREQ-based interpolation between two (NR) algorithmic settings
        /// and updates the given noise reduction fields automatically.
        /// Implements slide 16 of V8003 team training presentation - Noise Reduction.
        /// </summary>
        /// <param name="a_ref">Input - vector containing algorithmic setting values for each boundary frequency list (are functional references, i.e. SetSel values are known in advance).</param>
        /// <param name="a_actual">Output - fields receiving the actual algorithmic setting values for each active channel.</param>
        /// <param name="numAcCh">Number of active channels in this specific program.</param>
        /// <param name="numSetSelValues">Gives the number of possible values for SetSel (typically 3: 0=clean, 1=noisy, 2=very noisy).</param>
        private static void InterpolationBasedOnMostOccurringFrequency(ProgramBankInternals internals, uint[] a_ref, UnsignedIntField[] a_actual, uint numAcCh, uint numSetSelValues)
        {
            // The boundary table is read at indices 0..12, so it needs 13 entries. Only the first
            // numAcCh entries of FDown_Hz and FUp_Hz are used.
            var anr_bi = AsicConstants.NoiseReduction.DefaultBoundaryFrequencies;
            var Fdb = internals.FDown_Hz;
            var Fub = internals.FUp_Hz;
            for (uint i = 0; i < numAcCh; i++)
            {
                // find stored index to ref-value
                uint i_anr = 0;
                // i_anr ends as the last boundary at or below the channel's lower edge, or 0 if
                // there is none.
                for (uint j = 0; j < 12; j++)
                {
                    if (!(anr_bi[(int)j] > Fdb[(int)i]))
                        i_anr = j;
                }

                // find stored index to ref-value
                uint j_anr = 12;
                // j_anr ends as the lowest boundary at or above the upper edge, or 12 if there is
                // none.
                for (int j = 12; j >= 0; j--)
                {
                    if (!(anr_bi[j] < Fub[(int)i]))
                    {
                        j_anr = (uint)j;
                    }
                }

                if (i_anr == j_anr)
                {
                    if (i_anr == 11)
                    {
                        //signal is in the highest frequency bin
                        a_actual[(int)i].Set((int)a_ref[11]);
                    }
                    else
                    {
                        //signal is in the lowest frequency bin
                        a_actual[(int)i].Set((int)a_ref[0]);
                    }
                }
                else if ((i_anr + 1) == j_anr)
                {
                    //signal is in the same frequency bin (hence no interpolation needed)
                    a_actual[(int)i].Set((int)a_ref[(int)i_anr]);
                }
                else
                {
                    //signal is spread over multiple adjacent frequency bins (hence perform interpolation)

                    //init temporary array
                    uint[] temp = Enumerable.Repeat(0u, (int)numSetSelValues).ToArray();
                    var max_gain_pos = 0;

                    // temp accumulates, in Hz, how much of the channel overlaps reference bands of
                    // each SetSel value. Every a_ref value must be below numSetSelValues, or this
                    // index goes out of range.
                    temp[(int)a_ref[(int)i_anr]] = anr_bi[(int)i_anr + 1] - Fdb[(int)i];

                    for (uint j = i_anr + 2; j < j_anr; j++)
                    {
                        temp[(int)a_ref[(int)(j - 1)]] = temp[(int)a_ref[(int)(j - 1)]] + (anr_bi[(int)j] - anr_bi[(int)j - 1]);
                    }

                    temp[(int)a_ref[(int)(j_anr - 1)]] = temp[(int)a_ref[(int)(j_anr - 1)]] + Fub[(int)i] - anr_bi[(int)j_anr - 1];

                    for (uint j = 1; j < numSetSelValues; j++)
                    {
                        // The >= comparison lets ties go to the higher SetSel value.
                        if (!(temp[(int)j] < temp[(int)max_gain_pos]))
                        {
                            max_gain_pos = (int)j;
                        }
                    }

                    // The stored value is the SetSel that covers the most bandwidth, not an
                    // average.
                    a_actual[(int)i].Set(max_gain_pos);
                }
            }
        }

        /// <summary>
        /// Sets all noise power estimation parameters.
        /// </summary>
        private static void SetNoisePowerEstimationParameters(ProgramBankInternals internals ,ParameterSets.NoiseReductionParameterSet nrPs, uint numActiveChannels)
        {
            // Channels beyond the active count keep the fixed defaults copied in below, because
            // the interpolation only rewrites the first numActiveChannels entries.
            var thrMultiplicative = new double[12];
            var thrSmoothing = new double[12];
            var bc = new double[12];

            nrPs.AgcComp.Set(true);
            nrPs.MinBs.Set(1.5);
            nrPs.VMin.Set(80);
            nrPs.MaxBs.Set(1.0625);
            nrPs.VMax.Set(6);
            nrPs.HtPt.Set(0.0);
            nrPs.HtSoftHard.Set(true);
            nrPs.HtSlope.Set(1.0/64);
            nrPs.HtSmoothing.Set(0.046875);


            var hearingAssistanceModeAppropriateThrMultiplicative = new double[] { 2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 1.75, 1.75, 1.75, 1.75, 1.625, 1.625 };
            var hearingAssistanceModeAppropriateThrSmoothing = new double[] { 0.2578125, 0.2500, 0.2421875, 0.2343750, 0.2265625, 0.2187500, 0.2109375, 0.2031250, 0.2031250, 0.1953125, 0.1953125, 0.1875000 };
            var hearingAssistanceModeAppropriateBc = new double[] { 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0, 31.0 / 32.0 };


            nrPs.PdSel.Set(false);

            hearingAssistanceModeAppropriateThrMultiplicative.CopyTo(thrMultiplicative, 0);
            hearingAssistanceModeAppropriateThrSmoothing.CopyTo(thrSmoothing, 0);
            hearingAssistanceModeAppropriateBc.CopyTo(bc, 0);

            PowerIndependentInterpolation(internals, hearingAssistanceModeAppropriateThrMultiplicative, thrMultiplicative, numActiveChannels);
            PowerIndependentInterpolation(internals, hearingAssistanceModeAppropriateThrSmoothing, thrSmoothing, numActiveChannels);
            PowerIndependentInterpolation(internals, hearingAssistanceModeAppropriateBc,bc, numActiveChannels);

            //Set th parameters in the parameter set regarding their quantization
            for (uint k = 0 ; k < 12; k ++)
            {
                // The results are rounded to steps of 1/8, 1/128 and 1/32. For example, a
                // threshold of 1.9375 becomes 2.0.
                nrPs.ThrMultiplicative[k].Set(Math.Floor(0.5 + 8 * thrMultiplicative[k]) / 8);
                nrPs.ThrSmoothing[k].Set(Math.Floor(0.5 + 128 * thrSmoothing[k]) / 128);
                nrPs.Bc[k].Set(Math.Floor(0.5 + 32 * bc[k]) / 32);
            }
        }

        /// <summary>
        /// Performs linear interpolation without consideration of noise power spectrum taken from the three bank coding group implementation PY2.0,
        /// whereas the bandNr have changed for 3LCH.
        /// </summary>
        private static void PowerIndependentInterpolation(ProgramBankInternals internals, double[] a_ref, double[] actual_a_ref, uint numAcCh)
        {
            var anr_bi = AsicConstants.NoiseReduction.DefaultBoundaryFrequencies;
            var Fdb = internals.FDown_Hz;
            var Fub = internals.FUp_Hz;

            // Each active channel gets the bandwidth-weighted mean of the reference values it
            // overlaps. For example, a channel with 500 Hz at 2.0, 1000 Hz at 2.0 and 500 Hz at
            // 1.75 gets (1000 + 2000 + 875) / 2000 = 1.9375.
            for (uint i = 0; i < numAcCh; i++)
            {
                //find lowest band
                uint i_anr = 0;
                for(uint j = 0; j < 12; j++)
                {
                    if (!(anr_bi[(int)j] > Fdb[(int)i]))
                        i_anr = j;
                }

                //find highest band
                uint j_anr = 12;
                for (int j = 12; j >= 0; j--)
                {
                    if (!(anr_bi[j] < Fub[(int)i]))
                    {
                        j_anr = (uint)j;
                    }
                }

                if (i_anr == j_anr)
                {
                    if (i_anr == 11)
                    {
                        //signal is in the highest noise power spectral density bin
                        actual_a_ref[(int)i] = a_ref[11];
                    }
                    else
                    {
                        //signal is in the lowest noise power spectral density bin
                        actual_a_ref[(int)i] = a_ref[0];
                    }
                }
                else if ((i_anr + 1) == j_anr)
                {
                    //signal is in the same noise power spectral density bin (hence no interpolation needed)
                    actual_a_ref[(int)i] = a_ref[(int) i_anr];
                }
                else
                {
                    //signal is spread over multiple adjacent frequency bins (hence perform interpolation)
                    actual_a_ref[(int)i] = a_ref[(int)i_anr] * (anr_bi[(int)i_anr + 1] - Fdb[(int)i]);
                    for (uint j = i_anr + 2; j < j_anr; j++)
                    {
                        actual_a_ref[(int)i] = actual_a_ref[(int)i] + a_ref[(int)(j - 1)] * (anr_bi[(int)j] - anr_bi[(int)j - 1]);
                    }
                    actual_a_ref[(int)i] = actual_a_ref[(int)i] + a_ref[(int)(j_anr - 1)] * (Fub[(int)i] - anr_bi[(int)j_anr - 1]);

                    // A channel with FUp_Hz equal to FDown_Hz would divide by zero here.
                    actual_a_ref[(int)i] = actual_a_ref[(int)i] / (Fub[(int)i] - Fdb[(int)i]);
                }
            }
        }


        /// <summary>
        /// Sets all SNR estimation parameters according to the given SNR mode.
        /// </summary>
        private static void SetSnrEstimationParameters(NoiseReductionMetadata nrMd, ParameterSets.NoiseReductionParameterSet nrPs)
        {
            switch (nrMd.SnrMode)
            {
                case 0:
                    {
                        //"Normal" mode
                        nrPs.SnrSel.Set(false);
                        nrPs.SnrSm.Set(0.828125);
                        break;
                    }

                // Slow mode only lowers the smoothing factor. SnrSel stays false in every mode.
                case 1:
                    {
                        //"Slow" mode
                        nrPs.SnrSel.Set(false);
                        nrPs.SnrSm.Set(0.78125);
                        break;
                    }

                // Unknown modes fall back to the normal settings instead of failing.
                default:
                    {
                        //"Normal" mode is default
                        nrPs.SnrSel.Set(false);
                        nrPs.SnrSm.Set(0.828125);
                        break;
                    }
            }             
        }


        /// <summary>
        /// Sets gain smoothing parameters according to gain smoothing mode and active channels.
        /// </summary>
        private static void SetGainSmoothingParameters(NoiseReductionMetadata nrMd, ProgramBankInternals internals, ParameterSets.NoiseReductionParameterSet nrPs, uint nrOfActiveChannels)
        {
            var dgActual = new double[12];
            var smgActual = new double[12];
            var dg = new double[12];
            var smg = new double[12];

            uint gainSmoothingMode = nrMd.GainSmoothingMode;
            // Both branches currently give the same values, so the mode has no effect. 15/64 and
            // 25/64 survive the 1/256 rounding unchanged when no interpolation mixes them.
            switch (gainSmoothingMode)
            {
                case 0:
                    {
                        for (uint ii = 0; ii < 12; ii++)
                        {
                            dg[ii] = 15.0 / 64;
                            smg[ii] = 25.0 / 64;
                        }
                        break;
                    }
                default:
                    {
                        for (uint ii = 0; ii < 12; ii++)
                        {
                            dg[ii] = 15.0 / 64;
                            smg[ii] = 25.0 / 64;
                        }
                        break;
                    }
            }
            //copy
            dg.CopyTo(dgActual, 0);
            smg.CopyTo(smgActual, 0);

            //interpolation
            PowerIndependentInterpolation(internals, dg, dgActual, nrOfActiveChannels);
            PowerIndependentInterpolation(internals, smg, smgActual, nrOfActiveChannels);

            //set the parameters according to quantization.
            for (uint kk = 0; kk < 12; kk++)
            {
                nrPs.Dg[kk].Set(Math.Floor(0.5 + 256 * dgActual[kk]) / 256);
                nrPs.Smg[kk].Set(Math.Floor(0.5 + 256 * smgActual[kk]) / 256);
            }
        }

        /// <summary>
        /// Sets the fading counter terminal.
        /// </summary>
        private static void SetFadingParameter(NoiseReductionMetadata nrMd, ParameterSets.NoiseReductionParameterSet nrPs)
        {
            // The overall extremes across all three banks are used, converted to linear gain.
            var G_min = Math.Pow(10, (Math.Min(Math.Min(nrMd.GainMin[0], nrMd.GainMin[1]),nrMd.GainMin[2])) / 20);
            var G_max = Math.Pow(10, (Math.Max(Math.Max(nrMd.GainMax[0], nrMd.GainMax[1]),nrMd.GainMax[2])) / 20);
            var T_max = 0.0;
            
            //in ms
            switch (nrMd.FadingMode)
            {
                case 0:
                    T_max = 1;
                    break;
                case 1:
                    T_max = 3;
                    break;
                case 2:
                    T_max = 6;
                    break;
                case 3:
                    T_max = 9;
                    break;
                case 4:
                    T_max = 15;
                    break;
                case 5:
                    T_max = 250;
                    break;
                default:
                    // Modes above 5 throw. Assemble catches this, disables noise reduction and
                    // rethrows.
                    throw new ArgumentException("Noise reduction fading: Case not implemented yet!", "FadingMode");
            }
            // The counter is T_max * 20000 / (128 * (Gmax - Gmin)), floored to a multiple of 16
            // and capped at 4080. For example, 0 dB to 20 dB (1 to 10) with T_max 3 gives 52.08,
            // which becomes 48. Equal gains give an infinite value that the cap pins to 4080.
            nrPs.CounterTerminal.Set(Math.Min((Math.Pow(2, 8) - 1) * 16, 16 * Math.Floor(T_max * 20000 / (128*(G_max - G_min)) / 16)));

            // Both gains are truncated to 1/128, not rounded, so each stored value is never above
            // the linear gain.
            nrPs.MinGain.Set(Math.Floor(128 * G_min)/128);
            nrPs.MaxGain.Set(Math.Floor(128 * G_max)/128);
        }
    }
}
