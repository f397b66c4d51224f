/*
 * Fills a noise reduction parameter set for one program bank from the global noise reduction
 * metadata, the filter bank enable flags and the bank's per-channel frequency edges. Assemble is
 * the only entry point and runs the private steps in a fixed order. The enable flags come first,
 * then per-channel modes and the three SNR-to-gain curves, then the frequency-interpolated tables
 * for noise power estimation and gain smoothing, and finally the fading limits. The two
 * interpolation helpers map values from a 12-band default layout onto each active channel's tuned
 * range. Most values are rounded to fixed binary fractions before they are stored.
 */
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using System;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    /// <summary>
    /// Models the hardware the way we see it, so that we can make it easier to change things in our code.
    /// 
    /// In this case the data structure representing Noise Reduction metadata.
    /// </summary>
    internal class NoiseReductionModule
    {

        #region Static methods

        /// <summary>
        /// Method for assembling programme bank noise reduction based on global noise reduction
        /// metadata and based on programme bank metadata such as the derived filter boundaries.
        /// </summary>
        internal static void Assemble(NoiseReductionMetadata nrMd, ProgramBankInternals internals, 
            NoiseReductionParameterSet nrPs, FilterBankParameterSet fbPs) {

            // Any exception from these steps disables noise reduction on every channel before it
            // is rethrown, so a partly filled parameter set never stays enabled.
            try {
                uint numActiveChannels;
                //Apply caller instructions
                switch(nrMd.OperationMode) {
                    // Off clears every enable flag and returns at once, leaving all other
                    // parameters as they were.
                    case NrOperationMode.Off:
                        foreach (BoolField nrEnabled in nrPs.NrEnabled)
                            nrEnabled.Set(false);

                        //There is no changes to be made after this
                        return;
                    // An OperationMode other than Off or On leaves NrEnabled untouched but still
                    // runs all of the steps below.
                    case NrOperationMode.On:
                        for (int i = 0; i < nrPs.NrEnabled.Length; i++)
                            //Use the existing mapping between nrEnabled and fbEnabled
                            nrPs.NrEnabled[i].Set(fbPs.EnableChannels[i].Get());
                        break;
                }

                // ApplicationOfGain must have at least as many entries as Mode.
                for (int i = 0; i < nrPs.Mode.Length; i++)
                    nrPs.Mode[i].Set(nrMd.ApplicationOfGain[i]);

                // For example, a ScnrRate of 100 gives floor(200) - 1 = 199, while a ScnrRate of
                // 50 gives 399, which is clamped to 255. A rate of zero divides to infinity and is
                // also clamped to 255.
                nrPs.Ds.Set((int)Math.Min(255, Math.Max(53, Math.Floor(20000.0 / nrMd.ScnrRate) - 1)));

                //Count number of active channels. Bypass channels are not considered active.
                numActiveChannels = 0;
                // The count is used only as a loop bound, so the interpolation steps handle
                // channel indices 0 to count-1, whichever flags are set.
                for(int i = 0; i < fbPs.EnableChannels.Length; i++)
                    if (fbPs.EnableChannels[i].Get())
                        numActiveChannels++;

                // A HarmonicCodingMode of 0 gives hysteresis 0 with suppression off. A mode of 1
                // gives hysteresis 0 with suppression on, and a mode of 3 gives hysteresis 2 with
                // suppression on.
                for (int i = 0; i < (int)nrMd.HarmonicCodingMode.Length; i++) {
                    nrPs.HysteresisMode[i].Set(nrMd.HarmonicCodingMode[i] > 0 ? (int)nrMd.HarmonicCodingMode[i] - 1 : 0);
                    nrPs.ChnSupprEn[i].Set(nrMd.HarmonicCodingMode[i] != 0);
                }

                SetSnr2GainFunction(nrMd, nrPs);

                // The direct copy stays in place for channels at or above numActiveChannels. The
                // interpolation on the next step overwrites the active channels.
                for (int i = 0; i < nrPs.SetSel.Length; i++)
                    nrPs.SetSel[i].Set((int)nrMd.SetSel[i]);

                // The value 3 sizes the width table inside the interpolation, so each SetSel value
                // must be 0, 1 or 2.
                InterpolationBasedOnMostOccurringFrequency(internals, nrMd.SetSel, nrPs.SetSel, numActiveChannels, 3);

                #region Noise Power Estimation

                SetNoisePowerEstimationParameters(internals, nrPs, numActiveChannels);

                #endregion

                #region SNR estimation

                SetSnrEstimationParameters(nrMd, nrPs);

                #endregion

                #region Gain smoothing

                SetGainSmoothingParameters(nrMd, internals, nrPs, numActiveChannels);

                #endregion


                // This step reads the same GainMin and GainMax triples as the SNR-to-gain curves,
                // but it combines all three sets.
                SetFadingParameter(nrMd, nrPs);
            } catch (Exception) {
                //Disable all channels
                for (int i = 0; i < nrPs.NrEnabled.Length; i++)
                    nrPs.NrEnabled[i].Set(false);

                throw;
            }
        }

        /// <summary>
        /// Builds three SNR-to-gain curves, one per set index, each with 9 breakpoints and 10
        /// coefficients.
        /// </summary>
        private static void SetSnr2GainFunction(NoiseReductionMetadata nrMd, NoiseReductionParameterSet nrPs) {
            for (uint i = 0; i < 3; i++) {
                double[] sPoints = new double[9];
                double[] coefficients = new double[10];
                
                //Calculate both scpwl points and scpwl coefficients
                CalculateScpwlParameter(nrMd.SnrMin[i], nrMd.SnrMax[i], nrMd.GainMin[i], nrMd.GainMax[i], sPoints, coefficients, 10);

                // The coefficient array has one more entry than the breakpoint array, so the last
                // pass writes only a coefficient.
                for (uint j = 0; j < 10; j++) {
                    nrPs.ScpwlCoefficients[i][j].Set(coefficients[j]);

                    if (j < 9)
                        nrPs.ScpwlPoints[i][j].Set(sPoints[j]);
                }
            }
        }

        /// <summary>
        /// Writes fixed noise estimation settings, then maps three 12-entry reference tables onto
        /// the active channels and rounds each result to its register step.
        /// </summary>
        private static void SetNoisePowerEstimationParameters(ProgramBankInternals internals, NoiseReductionParameterSet nrPs, uint numActiveChannels) {
            //Replacing SweDSP internals with C# logic
            //First version are the SweDSP code using double to replicate

            #region threshold estimation

            double[] thrMultiplicativeTemp = new double[12];
            double[] thrSmoothingTemp = new double[12];
            double[] bcTemp = new double[12];

            //---Hardcoded as reimplentation of legacy did the same
            nrPs.AgcComp.Set(true);
            nrPs.MinBs.Set(1.5);
            nrPs.VMin.Set(80);
            nrPs.MaxBs.Set(1.0625);
            nrPs.VMax.Set(6);
            nrPs.HtPt.Set(0.0);
            nrPs.HtSoftHard.Set(true);
            nrPs.HtSlope.Set(2.0 / 128);
            nrPs.HtSmoothing.Set(6.0 / 128);
            //---End of replication

            double[] thrMultiplicativeRef = new double[12] {
                2.0,
                2.0,
                2.0,
                2.0,
                2.0,
                2.0,
                1.75,
                1.75,
                1.75,
                1.75,
                1.625,
                1.625
            };

            double[] thrSmoothingRef = new double[12] {
                33.0 / 128, //0.2578125
                32.0 / 128, //0.25
                31.0 / 128, //0.2421875
                30.0 / 128, //0.234375
                29.0 / 128, //0.2265625
                28.0 / 128, //0.21875
                27.0 / 128, //0.2109375
                26.0 / 128, //0.203125
                26.0 / 128, //0.203125
                25.0 / 128, //0.1953125
                25.0 / 128, //0.1953125
                24.0 / 128  //0.1875
            };

            // The bias table holds the same value, 31/32, for all 12 default bands.
            double[] bcRef = Enumerable.Repeat(31.0 / 32, 12).ToArray();

            // The working arrays start as copies of the references, so entries at or above
            // numActiveChannels keep their reference values.
            thrMultiplicativeRef.CopyTo(thrMultiplicativeTemp, 0);
            thrSmoothingRef.CopyTo(thrSmoothingTemp, 0);
            bcRef.CopyTo(bcTemp, 0);

            nrPs.PdSel.Set(false);

            //Run all reference data through interpolations
            PowerIndependentInterpolation(internals, thrMultiplicativeRef, thrMultiplicativeTemp, numActiveChannels);
            PowerIndependentInterpolation(internals, thrSmoothingRef, thrSmoothingTemp, numActiveChannels);
            PowerIndependentInterpolation(internals, bcRef, bcTemp, numActiveChannels);

            for (uint i = 0; i < 12; i++) {
                // The values are rounded to the nearest 1/8, 1/128 and 1/32. For example, 1.8125 ×
                // 8 = 14.5, plus 0.5 floors to 15, which stores 1.875.
                nrPs.ThrMultiplicative[i].Set(Math.Floor(0.5 + 8.0 * thrMultiplicativeTemp[i]) / 8);
                nrPs.ThrSmoothing[i].Set(Math.Floor(0.5 + 128.0 * thrSmoothingTemp[i]) / 128);
                nrPs.Bc[i].Set(Math.Floor(0.5 + 32.0 * bcTemp[i]) / 32);
            }
            #endregion
        }

        /// <summary>
        /// Every SnrMode leaves SnrSel false. Only mode 1 selects the smaller smoothing factor, and
        /// any other value behaves like mode 0.
        /// </summary>
        private static void SetSnrEstimationParameters(NoiseReductionMetadata nrMd, NoiseReductionParameterSet nrPs) {
            switch (nrMd.SnrMode) {
                case 0:
                    nrPs.SnrSel.Set(false);
                    nrPs.SnrSm.Set(53.0 / 64.0); //0.828125
                    break;
                case 1:
                    nrPs.SnrSel.Set(false);
                    nrPs.SnrSm.Set(25.0 / 32.0); //0.78125
                    break;
                default:
                    nrPs.SnrSel.Set(false);
                    nrPs.SnrSm.Set(53.0 / 64.0); //0.828125
                    break;
            }
        }

        private static void SetGainSmoothingParameters(NoiseReductionMetadata nrMd, ProgramBankInternals internals, NoiseReductionParameterSet nrPs, uint nrOfActiveChannels) {
            double[] dgTemp = new double[12];
            double[] smgTemp = new double[12];
            uint i;
            double[] dgRef = new double[12];
            double[] smgRef = new double[12];

            // Both branches fill the same constants, so the reference tables do not depend on
            // GainSmoothingMode.
            switch (nrMd.GainSmoothingMode) {
                case 0:
                    for (i = 0; i < 12; i++) {
                        dgRef[i] = 15.0 / 64;  //0.234375;
                        smgRef[i] = 25.0 / 64; //0.390625;
                    }
                    break;
                default:
                    for (i = 0; i < 12; i++) {
                        dgRef[i] = 15.0 / 64;  //0.234375;
                        smgRef[i] = 25.0 / 64; //0.390625;
                    }
                    break;
            }

            // Copying keeps the reference values for channels that are not interpolated.
            dgRef.CopyTo(dgTemp, 0);
            smgRef.CopyTo(smgTemp, 0);

            //Perform post NOAH slope interpolations
            PowerIndependentInterpolation(internals, dgRef, dgTemp, nrOfActiveChannels);
            PowerIndependentInterpolation(internals, smgRef, smgTemp, nrOfActiveChannels);

            for (i = 0; i < 12; i++) {
                // Both values are rounded to the nearest 1/256.
                nrPs.Dg[i].Set(Math.Floor(0.5 + 256.0 * dgTemp[i]) / 256);
                nrPs.Smg[i].Set(Math.Floor(0.5 + 256.0 * smgTemp[i]) / 256);
            }
        }

        private static void SetFadingParameter(NoiseReductionMetadata nrMd, NoiseReductionParameterSet nrPs) {
            // The dB limits are turned into linear factors. The smallest GainMin and the largest
            // GainMax across the three sets are used.
            double minGain = Math.Pow(10.0, Math.Min(Math.Min(nrMd.GainMin[0], nrMd.GainMin[1]), nrMd.GainMin[2]) / 20.0);
            double maxGain = Math.Pow(10.0, Math.Max(Math.Max(nrMd.GainMax[0], nrMd.GainMax[1]), nrMd.GainMax[2]) / 20.0);
            double fadingTime;

            // FadingMode selects a fading time from a fixed list of six. Any other value throws,
            // and Assemble catches the throw, disables every channel and rethrows.
            switch (nrMd.FadingMode) {
                case 0:
                    fadingTime = 1.0;
                    break;
                case 1:
                    fadingTime = 3.0;
                    break;
                case 2:
                    fadingTime = 6.0;
                    break;
                case 3:
                    fadingTime = 9.0;
                    break;
                case 4:
                    fadingTime = 15.0;
                    break;
                case 5:
                    fadingTime = 250.0;
                    break;
                default:
                    throw new ArgumentException("Noise reduction fading: Case not implemented yet!", "FadingMode");
            }

            // For example, a fading time of 1 with gains of 0.1 and 1.0 gives 20000 / 115.2 ≈
            // 173.6. Rounded down to a multiple of 16 this is 160. Equal gains divide to infinity,
            // which is capped at 4080.
            nrPs.CounterTerminal.Set(Math.Min(4080.0, 16.0 * Math.Floor(fadingTime * 20000.0 / (128.0 * (maxGain - minGain)) / 16)));
            // Both gains are rounded down to a multiple of 1/128.
            nrPs.MinGain.Set(Math.Floor(128.0 * minGain) / 128);
            nrPs.MaxGain.Set(Math.Floor(128.0 * maxGain) / 128);
        }

        /// <summary>
        /// Ported from class Calc_scpwl_params in SweDSP
        /// </summary>
        /// <param name="S_Min">[dB]., snr_minand snr_max.</param>
        /// <param name="S_Max">[dB]., snr_minand snr_max.</param>
        /// <param name="G_Min">Min gain in [dB].</param>
        /// <param name="G_Max">Max gain in [dB].</param>
        /// <param name="b">Quantized, unitless.</param>
        /// <param name="c">Coefficients scpwl.</param>
        /// <param name="N">Number of scpwl coefficients.</param>
        private static void CalculateScpwlParameter(double S_Min, double S_Max, double G_Min, double G_Max, double[] b, double[] c, uint N) {
            // Computes N-1 breakpoints b, spaced evenly in dB, and N coefficients c. The
            // coefficients are chosen so that c[0] plus each c[n+1]·(b[n]−x), summed over
            // breakpoints above x, matches the target linear gain at each breakpoint. The caller's
            // arrays are filled in place.
            double ln_of_10 = Math.Log(10.0);
            double S;
            double G;
            double[] b_tilde = new double[N - 1];
            double[] G_tilde = new double[N - 1];
            uint i, n;

            //Calculate b_tilde and b
            for (i = 0; i < N - 1; i++) {
                //Split up into smaller part to ease debugging
                S = S_Max - S_Min;
                // The N-1 points span N-2 intervals. With N = 10, S_Min = 0 and S_Max = 16, the
                // points fall every 2 dB, from 0 up to 16.
                G = 1.0 * (N - 2);
                b_tilde[i] = (S / G) * i + S_Min;

                b[i] = Math.Pow(10.0, b_tilde[i] / 20.0);
                // Each breakpoint is rounded to the nearest 1/128 and capped at 127 + 127/128.
                b[i] = Math.Min(127.9921875, Math.Floor(128.0 * b[i] + 0.5) / 128);
            }

            //Special case, check if i == 1, take into account i == 0
            for (i = 1; i < N - 1; i++) {
                // Rounding can make neighbouring breakpoints equal. Bumping the later one by 1/128
                // keeps every divisor b[i] − b[i−1] below from being zero.
                if (Math.Abs(b[i] - b[i - 1]) < 1e-08)
                    b[i] += 0.0078125; //= + 1 / 128 = or epsilon in their units.
            }

            for (i = 0; i < N - 1; i++) {
                // The dB positions are rebuilt from the rounded breakpoints, so the target gains
                // match the points that are actually stored.
                b_tilde[i] = 20 * Math.Log(b[i]) / ln_of_10;
            }

            for (i = 0; i < N - 1; i++) {
                G = G_Max - G_Min;
                // This maps SNR in dB linearly onto gain in dB, giving G_Min at S_Min and G_Max at
                // S_Max. The result is then clamped to that gain range.
                G_tilde[i] = (G * b_tilde[i] + G_Min * S_Max - G_Max * S_Min) / (S_Max - S_Min);

                //SweDSP skips this
                G_tilde[i] = Math.Min(G_Max, Math.Max(G_Min, G_tilde[i]));
            }

            double[] G_tilde_lin = new double[N - 1];
            double sum;

            //Calculate coefficients, c
            for (i = 0; i < N - 1; i++) {
                G_tilde_lin[i] = Math.Pow(10.0, G_tilde[i] / 20.0);
            }

            // Above the last breakpoint the curve equals c[0], which is G_Max in linear terms,
            // rounded to the nearest 1/256.
            c[0] = Math.Pow(10.0, G_Max / 20.0);
            //SweDSP skips this
            c[0] = Math.Min(127.99609675, Math.Max(-128.0, Math.Floor(256.0 * c[0] + 0.5) / 256));

            // The coefficients are solved from the top breakpoint downwards. Each one uses
            // coefficients that are already rounded, so later ones absorb the rounding of earlier
            // ones.
            for (i = N - 2; i > 0; i--) {
                sum = 0;
                for (n = i + 1; n < N - 1; n++) {
                    sum += c[n + 1] * (b[n] - b[i - 1]);
                }

                // This chooses c[i+1] so that the curve evaluated at b[i−1] equals
                // G_tilde_lin[i−1].
                c[i + 1] = (G_tilde_lin[i - 1] - c[0] - sum) / (b[i] - b[i - 1]);
                //SweDSP skips this
                c[i + 1] = Math.Min(127.99609675, Math.Max(-128.0, Math.Floor(256.0 * c[i + 1] + 0.5) / 256.0));
            }

            sum = 0;
            for (n = 1; n < N - 1; n++) {
                sum += c[n + 1] * b[n];
            }

            // c[1] is solved last, from the same target G_tilde_lin[0] with x = 0. This cancels
            // the other slopes and keeps the curve flat below b[0].
            c[1] = (G_tilde_lin[0] - c[0] - sum) / b[0];
            //SweDSP skips this
            c[1] = Math.Min(127.99609675, Math.Max(-128.0, Math.Floor(256.0 * c[1] + 0.5) / 256.0));
        }

        /// <summary>
        /// Port from Legacy_IntcolationRMD_L_Freq in SweDSP/Legacy_API/CnrMasterclass.cs
        /// </summary>
        private static void InterpolationBasedOnMostOccurringFrequency(ProgramBankInternals internals, uint[] a_ref, UnsignedIntField[] a_actual, uint numAcCh, uint numSetSelValues) {
            // For each active channel, picks the set-selection value whose default bands cover the
            // widest part of the channel's frequency range. Entries of a_ref must be below
            // numSetSelValues.
            uint i, lowTuneIndex, highTuneIndex, ind, ind1;
            // The scans below read indices 0 to 12, so this array needs at least 13 ascending
            // entries.
            uint[] boundaryFrequencies = AsicConstantsOpus4.NoiseReduction.DefaultBoundaryFrequencies;
            uint[] FDown_MHz;
            uint[] FUp_MHz;
            uint[] minRegion;
            uint[] area_a_ref;
            
            FDown_MHz = internals.FDown_Hz;
            FUp_MHz = internals.FUp_Hz;

            for (i = 0; i < numAcCh; i++) {
                //Find which of the default (the non-general) boundaries that
                //contain the tuned frequency boundaries
                lowTuneIndex = 0;
                highTuneIndex = 12;
                for (ind = 0; ind < 12; ind++) {
                    // lowTuneIndex ends as the last boundary at or below the channel's lower edge,
                    // or 0 if there is none.
                    if (boundaryFrequencies[ind] <= FDown_MHz[i]) {
                        lowTuneIndex = ind;
                    }
                }

                // Casting to int stops the unsigned countdown: after 0 the index wraps to the
                // maximum value, which reads as −1. highTuneIndex ends as the lowest boundary at
                // or above the upper edge, or 12 if there is none.
                for (ind = 12; (int)ind >= 0; ind--) {
                    if (boundaryFrequencies[ind] >= FUp_MHz[i]) {
                        highTuneIndex = ind;
                    }
                }


                // Equal indices mean the channel lies outside the default range. The top band's
                // value is used at index 11, and the first band's value otherwise.
                if (lowTuneIndex == highTuneIndex) {
                    //Cut the current frequency channel to lie within the bandand set directly
                    if (lowTuneIndex == 11) { 
                        a_actual[i].Set((int)a_ref[11]);
                    } else {
                        a_actual[i].Set((int)a_ref[0]);
                    }
                } else if ((lowTuneIndex + 1) == highTuneIndex) { 
                    //Special case.Set directly.
                    a_actual[i].Set((int)a_ref[lowTuneIndex]);
                } else { //More than one default boundary in the range .

                    //Calculate the width of each default boundary in the max range 
                    uint[] width = new uint[numSetSelValues];

                    //Find the most occuring value, if equal to in numSetSelValues array set it to 0
                    width[a_ref[lowTuneIndex]] = boundaryFrequencies[lowTuneIndex + 1] - FDown_MHz[i];

                    // Each default band adds the hertz it shares with the channel to the width of
                    // its own set-selection value. The edge bands count only their overlapping
                    // part.
                    for (ind = lowTuneIndex + 2; ind < highTuneIndex; ind++) {
                        width[a_ref[ind - 1]] += boundaryFrequencies[ind] - boundaryFrequencies[ind - 1];
                    }

                    width[a_ref[highTuneIndex - 1]] += FUp_MHz[i] - boundaryFrequencies[highTuneIndex - 1];

                    // Using >= resolves ties toward the higher value. For example, widths of [300,
                    // 500, 500] select 2.
                    uint maxIndex = 0;
                    for (ind = 1; ind < numSetSelValues; ind++) {
                        if (width[ind] >= width[maxIndex]) {
                            maxIndex = ind;
                        }
                    }

                    a_actual[i].Set((int)maxIndex);
                }
            }
        }

        /// <summary>
        /// Port from Legacy_IntcolationAbsolute_L_Freq in SweDSP/Legacy_API/CnrMasterclass.cs
        /// </summary>
        private static void PowerIndependentInterpolation(ProgramBankInternals internals, double[] a_ref, double[] a_actual, uint numAcCh) {
            // Sets each active channel's value to the average of the reference band values,
            // weighted by the frequency each default band shares with that channel.
            uint[] boundaryFrequencies = AsicConstantsOpus4.NoiseReduction.DefaultBoundaryFrequencies;
            uint[] FDown_MHz, FUp_MHz;
            uint i, ind, lowTuneIndex, highTuneIndex;

            FDown_MHz = internals.FDown_Hz;
            FUp_MHz = internals.FUp_Hz;

            for (i = 0; i < numAcCh; i++) {
                //Find which of the default (the non-general) boundaries that contain the tuned frequency boundaries
                lowTuneIndex = 0;
                highTuneIndex = 12;
                for (ind = 0; ind < 12; ind++) {
                    if (boundaryFrequencies[ind] <= FDown_MHz[i]) {
                        lowTuneIndex = ind;
                    }
                }

                for (ind = 12; (int)ind >= 0; ind--) {
                    if (boundaryFrequencies[ind] >= FUp_MHz[i]) {
                        highTuneIndex = ind;
                    }
                }

                // The out-of-range cases match the set-selection interpolation: band 11 at the top
                // and band 0 otherwise.
                if (lowTuneIndex == highTuneIndex) { //Cut the current frequency channel to lie within the band.
                    if (lowTuneIndex == 11) {
                        a_actual[i] = a_ref[11];
                    } else {
                        a_actual[i] = a_ref[0];
                    }
                } else if ((lowTuneIndex + 1) == highTuneIndex) { //Special case.Set directly.
                    a_actual[i] = a_ref[lowTuneIndex];
                } else { //More than one default boundary in the range .
                    // For example, with boundaries 1000, 2000 and 3000 at indices 2 to 4 and a
                    // channel from 1500 to 2500, the result is (a_ref[2]·500 + a_ref[3]·500) /
                    // 1000.
                    a_actual[i] = a_ref[lowTuneIndex] * (boundaryFrequencies[lowTuneIndex + 1] - FDown_MHz[i]);
                    for (ind = (lowTuneIndex + 2); ind < highTuneIndex; ind++) {
                        a_actual[i] += a_ref[ind - 1] * (boundaryFrequencies[ind] - boundaryFrequencies[ind - 1]);
                    }
                    a_actual[i] += a_ref[highTuneIndex - 1] * (FUp_MHz[i] - boundaryFrequencies[highTuneIndex - 1]);
                    // Dividing by the channel width turns the weighted sum into an average. This
                    // assumes FUp is above FDown.
                    a_actual[i] = a_actual[i] / (FUp_MHz[i] - FDown_MHz[i]);
                }
            }
        }

        #endregion
    }
}
