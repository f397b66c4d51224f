/*
 * Converts noise-reduction metadata into the fields of a noise-reduction parameter set, using the
 * filter bank's channel enables and the per-channel band edges FDown_Hz/FUp_Hz from the program
 * bank internals. Assemble runs every step in a fixed order and stops early only when the mode is
 * Off. Values defined on a 12-band reference grid are mapped onto each active channel, either as a
 * hertz-weighted average or as the value that covers the most hertz. Most results are rounded to
 * fixed binary fractions before being stored. If any step throws, all NR enable flags are cleared
 * and the exception is rethrown.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
    using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class NoiseReductionModule
    {
        /// <summary>
        /// Assumes nrPs.NrEnabled is no longer than fbPs.EnableChannels and the 12-entry per-band
        /// arrays line up with the internals' band-edge arrays; otherwise an index exception
        /// reaches the catch block below.
        /// </summary>
        internal static void Assemble(NoiseReductionMetadata nrMd, ProgramBankInternals internals, NoiseReductionParameterSet nrPs, FilterBankParameterSet fbPs)
        {
            try
            {
                switch (nrMd.OperationMode)
                {
                    case NrOperationMode.Off:
                        // Off clears every enable flag and returns at once, so none of the other
                        // NR fields are written.
                        foreach (var item in nrPs.NrEnabled)
                            item.Set(false);
                        return;
                    case NrOperationMode.On:
                        // On copies each filter bank channel enable into the matching NR enable;
                        // Auto and unknown modes leave the enable flags as they are but still fill
                        // in every other field.
                        for (int i = 0; i < nrPs.NrEnabled.Length; i++)
                            nrPs.NrEnabled[i].Set(fbPs.EnableChannels[i].Get());
                        break;
                    case NrOperationMode.Auto:
                    default:
                        break;
                }

                for (int i = 0; i < nrPs.Mode.Length; i++)
                    nrPs.Mode[i].Set(nrMd.ApplicationOfGain[i]);

                // The value is floor(20000 / ScnrRate) - 1, clamped to [53, 255]; for example a
                // rate of 100 gives 199, while 400 gives 49 and is raised to 53.
                nrPs.Ds.Set((int)Math.Min(255, Math.Max(53, Math.Floor(20000.0 / nrMd.ScnrRate) - 1)));

                // Calculate number of Active Channels
                uint numActiveChannels = 0;
                // The count is used below as the number of leading channels, indices 0 to count-1,
                // that get interpolated values; it does not record which channels are enabled.
                for (int i = 0; i < fbPs.EnableChannels.Length; i++)
                {
                    if (fbPs.EnableChannels[i].Get())
                    {
                        numActiveChannels++;
                    }
                }

                for (int i = 0; i < nrMd.HarmonicCodingMode.Length; i++)
                {
                    // A harmonic coding mode of 0 turns channel suppression off with hysteresis 0;
                    // a mode n > 0 turns it on with hysteresis n - 1, so mode 2 gives 1.
                    nrPs.HysteresisMode[i].Set(nrMd.HarmonicCodingMode[i] > 0 ? (int)nrMd.HarmonicCodingMode[i] - 1 : 0);
                    nrPs.ChnSupprEn[i].Set(nrMd.HarmonicCodingMode[i] != 0);
                }

                SetSnr2GainFunction(nrMd, nrPs);

                for (int i = 0; i < nrPs.SetSel.Length; i++)
                {
                    nrPs.SetSel[i].Set((int)nrMd.SetSel[i]);
                }

                // Overwrites the SetSel values just copied, for the active channels only; 3 is the
                // number of distinct set-selection values, so every metadata SetSel entry must be
                // below 3.
                InterpolationBasedOnMostOccurringFrequency(internals, nrMd.SetSel, nrPs.SetSel, numActiveChannels, 3);

                SetNoisePowerEstimationParameters(internals, nrPs, numActiveChannels);

                SetSnrEstimationParameters(nrMd, nrPs);

                SetGainSmoothingParameters(nrMd, internals, nrPs, numActiveChannels);

                SetFadingParameter(nrMd, nrPs);
            }
            catch (Exception)
            {
                // Clearing the enables means a half-written parameter set is left with noise
                // reduction switched off.
                for (int i = 0; i < nrPs.NrEnabled.Length; i++)
                    nrPs.NrEnabled[i].Set(false);
                throw;
            }
        }

        /// <summary>
        /// Builds three SNR-to-gain curves, one per metadata index 0..2, each with 9 breakpoints
        /// and 10 coefficients.
        /// </summary>
        private static void SetSnr2GainFunction(NoiseReductionMetadata nrMd, NoiseReductionParameterSet nrPs)
        {
            for (uint i = 0; i < 3; i++)
            {
                const uint numScpwl = 10;

                double[] scpwlPoint = new double[numScpwl - 1];
                double[] scpwlCoeffs = new double[numScpwl];
                CalculateScpwlParameter(nrMd.SnrMin[i], nrMd.SnrMax[i], nrMd.GainMin[i], nrMd.GainMax[i], scpwlPoint, scpwlCoeffs, numScpwl);

                for (uint i_SNR = 0; i_SNR < numScpwl; i_SNR++)
                {
                    nrPs.ScpwlCoefficients[i][i_SNR].Set(scpwlCoeffs[i_SNR]);

                    if (i_SNR < numScpwl - 1) nrPs.ScpwlPoints[i][i_SNR].Set(scpwlPoint[i_SNR]);
                }
            }
        }

        /// <summary>
        /// Fills b with N-1 breakpoints and c with N coefficients. The breakpoints are spread
        /// evenly in dB from S_Min to S_Max in steps of (S_Max - S_Min)/(N-2), so N=10 with 0..16
        /// dB gives 2 dB steps. Each is converted to linear amplitude and rounded to 1/128, with an
        /// upper limit of 128 - 1/128.
        /// </summary>
        private static void CalculateScpwlParameter(double S_Min, double S_Max, double G_Min, double G_Max, double[] b, double[] c, uint N)
        {
            double log10 = Math.Log(10);
            double[] S_dB = new double[N - 1];

            // snr (x) dB_convertion
            for (uint i = 0; i < N - 1; i++)
            {
                S_dB[i] = (S_Max - S_Min) / (N - 2) * i + S_Min;
                b[i] = Math.Pow(10, S_dB[i] / 20); //linear-b_s(i)
                                                   // quantized b_s
                b[i] = Math.Min(127.9921875, Math.Floor(128 * b[i] + 0.5) / 128);
            }

            // b_s adjustment
            for (uint i = 1; i < N - 1; i++)
            {
                // After rounding, neighbouring breakpoints can be equal at low SNR. Raising the
                // later one by 1/128 keeps b[i] - b[i-1] nonzero, and the coefficient solve below
                // divides by that difference.
                if (Math.Abs(b[i] - b[i - 1]) < 1e-8)
                {
                    b[i] += 0.0078125;
                }
            }

            for (uint i = 0; i < N - 1; i++)
            {
                // The dB values are recomputed from the rounded breakpoints so the target gains
                // match the points actually stored.
                S_dB[i] = 20 * Math.Log(b[i]) / log10; //dB(b_s(i))
            }

            // nor_gain
            double[] catdB = new double[N - 1];
            double[] cat = new double[N - 1];

            for (uint i = 0; i < N - 1; i++)
            {
                // A straight line in dB through (S_Min, G_Min) and (S_Max, G_Max), clamped to that
                // gain range and then converted to linear.
                catdB[i] = ((G_Max - G_Min) * S_dB[i] + G_Min * S_Max - G_Max * S_Min) / (S_Max - S_Min);
                catdB[i] = Math.Min(G_Max, Math.Max(G_Min, catdB[i]));
                cat[i] = Math.Pow(10, catdB[i] / 20);
            }

            // c0
            c[0] = Math.Pow(10, G_Max / 20);
            // c[0] is G_Max in linear terms, rounded to 1/256 and clamped to the coefficient
            // range.
            c[0] = Math.Min(127.99609675, Math.Max(-128, Math.Floor(256 * c[0] + 0.5) / 256));

            // c(i+1)
            for (uint i = N - 2; i > 0; i--)
            {
                double tmp = 0;
                for (uint j = i + 1; j < N - 1; j++)
                {
                    tmp = tmp + c[j + 1] * (b[j] - b[i - 1]);
                }
                c[i + 1] = (cat[i - 1] - c[0] - tmp) / (b[i] - b[i - 1]);
                c[i + 1] = Math.Min(127.99609675, Math.Max(-128, Math.Floor(256 * c[i + 1] + 0.5) / 256));
            }
            {
                double tmp = 0;
                // c[1] is solved last, against cat[0], with the full breakpoint values b[j] as
                // weights instead of differences.
                for (uint j = 1; j < N - 1; j++)
                {
                    tmp = tmp + c[j + 1] * b[j];
                }

                c[1] = (cat[0] - c[0] - tmp) / b[0];
                c[1] = Math.Min(127.99609675, Math.Max(-128, Math.Floor(256 * c[1] + 0.5) / 256));
            }
        }

        /// <summary>
        /// For each of the first numAcCh channels, picks the set-selection value whose reference
        /// bands cover the largest part of the channel's FDown..FUp span. Reads grid indices 0..12,
        /// so the grid needs at least 13 entries.
        /// </summary>
        private static void InterpolationBasedOnMostOccurringFrequency(ProgramBankInternals internals, uint[] a_ref, Banks.Field.UnsignedIntField[] a_actual, uint numAcCh, uint numSetSelValues)
        {
            IReadOnlyList<uint> referenceFrequencyGrid = AsicConstants.NoiseReduction.DefaultBoundaryFrequencies;
            uint[] fDown_Hz = internals.FDown_Hz;
            uint[] fUp_Hz = internals.FUp_Hz;

            for (uint ac = 0; ac < numAcCh; ac++)
            {
                uint num_paramGridUnder = 0;
                uint num_paramGridOver;

                // Finds the last grid index in 0..11 at or below the channel's lower edge; it
                // stays 0 if none qualifies.
                for (uint i = 0; i < 12; i++)
                {
                    if (referenceFrequencyGrid[(int)i] <= fDown_Hz[ac])
                        num_paramGridUnder = i;
                }

                num_paramGridOver = 12;
                // Finds the lowest grid index at or above the channel's upper edge; it stays 12 if
                // none qualifies.
                for (int i = 12; i >= 0; i--)
                {
                    if (referenceFrequencyGrid[i] >= fUp_Hz[ac])
                        num_paramGridOver = (uint)i;
                }

                // With equal indices the channel spans no full grid interval: index 11 takes the
                // last reference value and any other index takes the first.
                if (num_paramGridUnder == num_paramGridOver)
                {
                    if (num_paramGridUnder == 11)
                    {
                        a_actual[ac].Set((int)a_ref[11]);
                    }
                    else
                    {
                        a_actual[ac].Set((int)a_ref[0]);
                    }
                }
                else if (num_paramGridUnder + 1 == num_paramGridOver)
                {
                    // Adjacent indices mean the channel lies inside one reference band, so that
                    // band's value is used directly.
                    a_actual[ac].Set((int)a_ref[num_paramGridUnder]);
                }
                else
                {
                    // Holds the hertz covered per set-selection value, indexed by the a_ref values
                    // themselves. The partial band under the lower edge contributes grid[under+1]
                    // - FDown.
                    uint[] a_array = Enumerable.Repeat<uint>(0u, (int)numSetSelValues).ToArray();
                    a_array[a_ref[num_paramGridUnder]] = referenceFrequencyGrid[(int)num_paramGridUnder + 1] - fDown_Hz[ac];

                    // Last entry is needed to adjust the index as the array is zero based.
                    for (uint i = num_paramGridUnder + 2; i < num_paramGridOver; i++)
                    {
                        // Bands covered in full add their whole width to the total of their value.
                        a_array[a_ref[i - 1]] = a_array[a_ref[i - 1]] + referenceFrequencyGrid[(int)i] - referenceFrequencyGrid[(int)i - 1];
                    }

                    // The partial band under the upper edge adds FUp - grid[over-1].
                    a_array[a_ref[num_paramGridOver - 1]] = a_array[a_ref[num_paramGridOver - 1]] + fUp_Hz[ac] - referenceFrequencyGrid[(int)num_paramGridOver - 1];

                    // find most occurring number
                    uint a_actual_candidate = 0;
                    for (uint i = 1; i < numSetSelValues; i++)
                    {
                        // Using >= means a tie goes to the higher set-selection value.
                        if (a_array[i] >= a_array[a_actual_candidate])
                        {
                            a_actual_candidate = i;
                        }
                    }

                    a_actual[ac].Set((int)a_actual_candidate);
                }
            }
        }

        /// <summary>
        /// Fills the noise-power fields with fixed values and interpolates three 12-band tables
        /// onto the active channels. Entries past the active count keep the copied reference band
        /// values, because the copies are made before interpolation.
        /// </summary>
        private static void SetNoisePowerEstimationParameters(ProgramBankInternals internals, NoiseReductionParameterSet nrPs, uint numActiveChannels)
        {
            /// State of realization: hardcode as specified
            double[] thrMultiplicative = new double[12];
            double[] thrSmoothing = new double[12];
            double[] bc = new double[12];

            nrPs.AgcComp.Set(true);
            nrPs.MinBs.Set(1.5);
            nrPs.VMin.Set(80);
            nrPs.MaxBs.Set(1 + (double)17 / 256);
            nrPs.VMax.Set(6);
            nrPs.HtPt.Set(0);
            nrPs.HtSoftHard.Set(true);
            nrPs.HtSlope.Set((double)4 / 256);
            nrPs.HtSmoothing.Set((double)12 / 256);

            double[] tempThrMultiplicativeArray = { 2, 2, 2, 2, 2, 2, 1.75, 1.75, 1.75, 1.75, 1.625, 1.625 };
            double[] tempThrSmoothingArray = { (double)66 / 256, (double)64 / 256, (double)62 / 256, (double)60 / 256, (double)58 / 256, (double)56 / 256, (double)54 / 256, (double)52 / 256, (double)52 / 256, (double)50 / 256, (double)50 / 256, (double)48 / 256 };
            double[] tempBcArray = Enumerable.Repeat<double>((double)124 / 128, 12).ToArray();
            tempThrMultiplicativeArray.CopyTo(thrMultiplicative, 0);
            tempBcArray.CopyTo(bc, 0);
            tempThrSmoothingArray.CopyTo(thrSmoothing, 0);
            nrPs.PdSel.Set(false);

            // Interpolation
            PowerIndependentInterpolation(internals, tempThrMultiplicativeArray, thrMultiplicative, numActiveChannels);
            PowerIndependentInterpolation(internals, tempBcArray, bc, numActiveChannels);
            /// State of realization: hardcode as specified
            PowerIndependentInterpolation(internals, tempThrSmoothingArray, thrSmoothing, numActiveChannels);

            // Quantization
            for (uint i = 0; i < 12; i++)
            {
                // Rounding steps are 1/8, 1/128 and 1/32. For example 66/256 becomes 33/128 and
                // 124/128 becomes 31/32, both unchanged, while interpolated values move to the
                // nearest step.
                nrPs.ThrMultiplicative[i].Set(Math.Floor(0.5 + 8 * thrMultiplicative[i]) / 8);
                nrPs.ThrSmoothing[i].Set(Math.Floor(0.5 + 128 * thrSmoothing[i]) / 128);
                nrPs.Bc[i].Set(Math.Floor(0.5 + 32 * bc[i]) / 32);
            }
        }

        /// <summary>
        /// Uses the same grid search as the set-selection mapping. A channel spanning several bands
        /// gets the hertz-weighted mean of their values: 300 Hz at 2 plus 100 Hz at 1.75 gives (600
        /// + 175)/400 = 1.9375.
        /// </summary>
        private static void PowerIndependentInterpolation(ProgramBankInternals internals, double[] a_ref, double[] a_actual, uint numAcCh)
        {
            IReadOnlyList<uint> referenceFrequencyGrid = AsicConstants.NoiseReduction.DefaultBoundaryFrequencies;
            uint[] fDown_Hz = internals.FDown_Hz;
            uint[] fUp_Hz = internals.FUp_Hz;

            for (uint ac = 0; ac < numAcCh; ac++)
            {
                uint num_paramGridUnder = 0;
                uint num_paramGridOver;

                for (uint i = 0; i < 12; i++)
                {
                    if (referenceFrequencyGrid[(int)i] <= fDown_Hz[ac])
                        num_paramGridUnder = i;
                }

                num_paramGridOver = 12;
                for (int i = 12; i >= 0; i--)
                {
                    if (referenceFrequencyGrid[i] >= fUp_Hz[ac])
                        num_paramGridOver = (uint)i;
                }

                if (num_paramGridUnder == num_paramGridOver)
                {
                    if (num_paramGridUnder == 11)
                    {
                        a_actual[ac] = a_ref[11];
                    }
                    else
                    {
                        a_actual[ac] = a_ref[0];
                    }
                }
                else if (num_paramGridUnder + 1 == num_paramGridOver)
                {
                    a_actual[ac] = a_ref[num_paramGridUnder];
                }
                else
                {
                    a_actual[ac] = a_ref[num_paramGridUnder] * (referenceFrequencyGrid[(int)num_paramGridUnder + 1] - fDown_Hz[ac]);
                    for (uint i = num_paramGridUnder + 2; i < num_paramGridOver; i++)
                    {
                        a_actual[ac] = a_actual[ac] + a_ref[i - 1] * (referenceFrequencyGrid[(int)i] - referenceFrequencyGrid[(int)i - 1]);
                    }

                    a_actual[ac] = a_actual[ac] + a_ref[num_paramGridOver - 1] * (fUp_Hz[ac] - referenceFrequencyGrid[(int)num_paramGridOver - 1]);
                    // The divisor FUp - FDown equals the sum of the weights added above, so the
                    // result is an average rather than a sum.
                    a_actual[ac] = a_actual[ac] / (fUp_Hz[ac] - fDown_Hz[ac]);
                }
            }
        }

        private static void SetSnrEstimationParameters(NoiseReductionMetadata nrMd, NoiseReductionParameterSet nrPs)
        {
            // SnrSel is false in every branch. SnrSm is 100/128 only for mode 1 and 106/128 for
            // every other mode.
            switch (nrMd.SnrMode)
            {
                case 0:
                    nrPs.SnrSel.Set(false);

                    /// State of realization: hardcoded because we have no sample data how to calculate this
                    nrPs.SnrSm.Set((double)106 / 128);
                    break;
                case 1:
                    nrPs.SnrSel.Set(false);

                    /// State of realization: hardcoded because we have no sample data how to calculate this
                    nrPs.SnrSm.Set((double)100 / 128);
                    break;
                case 2:
                /// SNR Selection is not supported
                default:
                    nrPs.SnrSel.Set(false);

                    /// State of realization: hardcoded because we have no sample data how to calculate this
                    nrPs.SnrSm.Set((double)106 / 128);
                    break;
            }
        }

        /// <summary>
        /// Every gain smoothing mode gives the same light and strong values per band. These are
        /// interpolated onto the active channels and rounded to 1/256.
        /// </summary>
        private static void SetGainSmoothingParameters(NoiseReductionMetadata nrMd, ProgramBankInternals internals, NoiseReductionParameterSet nrPs, uint nrOfActiveChannels)
        {
            double[] tLight = new double[12];
            double[] tStrong = new double[12];
            uint gainSmoothingMode = nrMd.GainSmoothingMode;

            switch (gainSmoothingMode)
            {
                case 0:
                    /// State of realization: hardcode as specified
                    for (uint i = 0; i < 12; i++)
                    {
                        tLight[i] = (double)60 / 256;
                        tStrong[i] = (double)100 / 256;
                    }

                    break;
                case 1:
                case 2:
                default:
                    /// State of realization: hardcode as specified
                    for (uint i = 0; i < 12; i++)
                    {
                        tLight[i] = (double)60 / 256;
                        tStrong[i] = (double)100 / 256;
                    }

                    break;
            }

            /// State of realization: hardcode as specified
            double[] dg = new double[12];
            double[] smg = new double[12];
            tLight.CopyTo(dg, 0);
            tStrong.CopyTo(smg, 0);

            PowerIndependentInterpolation(internals, tLight, dg, nrOfActiveChannels);
            PowerIndependentInterpolation(internals, tStrong, smg, nrOfActiveChannels);

            for (uint i = 0; i < 12; i++)
            {
                nrPs.Dg[i].Set(Math.Floor(0.5 + 256 * dg[i]) / 256);
                nrPs.Smg[i].Set(Math.Floor(0.5 + 256 * smg[i]) / 256);
            }
        }

        /// <summary>
        /// Uses the lowest GainMin and highest GainMax across the three curves, in linear terms. An
        /// unknown FadingMode throws, so Assemble clears the enables.
        /// </summary>
        private static void SetFadingParameter(NoiseReductionMetadata nrMd, NoiseReductionParameterSet nrPs)
        {
            double fJ = Math.Pow(10, Math.Min(Math.Min(nrMd.GainMin[0], nrMd.GainMin[1]), nrMd.GainMin[2]) / 20);
            double fJ1 = Math.Pow(10, Math.Max(Math.Max(nrMd.GainMax[0], nrMd.GainMax[1]), nrMd.GainMax[2]) / 20);
            double fTimeout;
            switch (nrMd.FadingMode)
            {
                case 0:
                    fTimeout = 1;
                    break;
                case 1:
                    fTimeout = 3;
                    break;
                case 2:
                    fTimeout = 6;
                    break;
                case 3:
                    fTimeout = 9;
                    break;
                case 4:
                    fTimeout = 15;
                    break;
                case 5:
                    fTimeout = 250;
                    break;
                default:
                    throw new ArgumentException("Noise reduction fading: Case not implemented yet!", nameof(nrMd.FadingMode));
            }

            // Timeout * 20000 / (128 * (fJ1 - fJ)) is rounded down to a multiple of 16 and capped
            // at 4080. For gains -12 dB and 0 dB, fJ is about 0.2512 and fJ1 is 1, so mode 0 gives
            // about 208.7, which becomes 208.
            nrPs.CounterTerminal.Set(Math.Min(4080, 16 * Math.Floor(fTimeout * 20000 / (128 * (fJ1 - fJ)) / 16)));
            // Unlike the other fields, the gains are rounded down to 1/128, not to nearest, so
            // 0.2512 becomes 32/128 = 0.25.
            nrPs.MinGain.Set(Math.Floor(128 * fJ) / 128);
            nrPs.MaxGain.Set(Math.Floor(128 * fJ1) / 128);
        }
    }
}
