/*
 * Derives the transient-reduction parameter values from the AGC, noise-reduction, filter-bank and
 * envelope settings and writes them into the transient-reduction parameter set. Assemble decodes
 * the AGC gain, counts enabled channels, sets the mode flags and returns early when TrMode ends up
 * false. It then picks six filter-bank channels, computes per-channel update rates, sets detector
 * values, validates the configuration, sets gain-calculation values and finally sets the fading
 * values. The order matters: CheckConditions reads the IsSpecificWeight flags written by
 * SetDetectorParameters, and SetFadingParameter reads the GainLowerBound written by
 * SetGainCalculationParameters. The six-entry channel index array and the twelve-entry rate array
 * are created once in Assemble and shared by reference with the helpers.
 */
using System;
using System.Collections.Generic;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.SignalProcessing.Asp2.Utility;
using Dradedor.SignalProcessing.Asp2.Metadata;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Stateless holder of static helpers; every result goes into the passed parameter-set objects,
    /// so one call of Assemble fully decides which TR parameters are rewritten.
    /// </summary>
    internal class TransientReductionModule
    {
        private const double _2e8 = 256d;
        private const double _2e9 = 512d;
        /// <summary>
        /// Scale used in the release coefficient formula, where 2 * 4096 = 8192 turns the
        /// per-sample fraction into an integer step before clamping.
        /// </summary>
        private const double _2e12 = 4096d;
        private const double _2e16 = 65536d;
        /// <summary>
        /// Gain-recovery target in the release coefficient formula; only (1 - delta) = 0.05 enters,
        /// as the remaining distance compared with (1 - GainLowerBound).
        /// </summary>
        private const double delta = 0.95;

        /// <summary>
        /// Entry point. Throws ArgumentException, ArgumentOutOfRangeException,
        /// InvalidOperationException or NotImplementedException when a setting is not supported;
        /// values already written to trPs by earlier steps stay written when a later step throws.
        /// </summary>
        internal static void Assemble(TransientReductionMetadata trMd, AutomaticGainControlMetadata agcMd, NoiseReductionMetadata nrMd, ProgramBankInternals internals,
            AgcRcParameterSet agcRcPs, TransientReductionParameterSet trPs, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, EnvelopeCalculationParameterSet envPs)
        {
            // Slot-to-channel map: entry i is the filter-bank channel (0..11) that TR slot i
            // reads; filled by SetChSel and then used by every later step.
            var trParameterLookupTableIndex = new int[6];
            // Update rate of each of the 12 filter-bank channels in kHz, filled by
            // DetermineChannelRate for all channels, enabled or not.
            var ChannelRateKHz = new double[12];

            // get agc gain, requires to convert binary format to double
            int AgcRcSep = agcRcPs.GainLookupTable.Get()[0];
            // The first gain table entry packs an exponent in its low three bits and a mantissa in
            // the remaining bits.
            int AgcRcSep2 = AgcRcSep % 8;
            // Mantissa part: dividing by 8.0 and truncating drops the three exponent bits, e.g. 42
            // gives exponent 2 and mantissa 5.
            int AgcRcSep3 = (int)(AgcRcSep / 8.0);
            // Only CheckConditions uses this value, to require a gain of 1.0 when the AGC ratio is
            // 1:1.
            double gain;
            // Exponent 0 scales the mantissa linearly by 1/32, e.g. entry 40 gives 5 * 0.03125 =
            // 0.15625; otherwise gain = 2^(e-1) + m * 2^(e-6), so entry 42 gives 2 + 5/16 = 2.3125
            // and entry 1 gives exactly 1.0.
            if (AgcRcSep2 == 0) gain = AgcRcSep3 * 0.03125;
            else gain = Math.Pow(2, AgcRcSep2 - 1) + AgcRcSep3 * Math.Pow(2, AgcRcSep2 - 6);

            // Determine number of active filter bank channels;
            int ActiveChannels = 0;
            // Counts enabled channels without regard to position; CheckConditions later requires
            // that they are the lowest ones, and later steps accept only counts 8 to 12.
            for (int l = 0; l < 12; l++)
                if (fbPs.EnableChannels[l].Get()) ActiveChannels++;

            // Operating mode
            SetGeneralBehaviour(trMd.OperationMode, trPs, ActiveChannels);

            // Off leaves TrMode false and ends here, so the TR coefficients keep whatever values
            // they held before; every other mode continues.
            if (!trPs.TrMode.Get()) return;

            // Channel selection and insufficient number of channels
            SetChSel(trPs, fbPs, trParameterLookupTableIndex);

            // Vorher noch Berechnung rate der Kanäle in khz
            DetermineChannelRate(fbPs, nrPs, envPs, ChannelRateKHz);

            // Must run before CheckConditions, which reads the IsSpecificWeight flags set here. It
            // throws for channel counts outside 8..12 even in onset and high-level modes, where
            // SetGeneralBehaviour does not check the count.
            SetDetectorParameters(trPs, internals, agcMd.CompressionRatio, nrMd.GainMin, ActiveChannels, trParameterLookupTableIndex, trMd.DetectorSensitivity, ChannelRateKHz);

            // Validation runs only for the TransientReduction mode and after the detector values
            // are already written; any failure throws instead of returning a status.
            CheckConditions(trMd, nrMd, internals, fbPs, nrPs, trPs, trParameterLookupTableIndex, agcMd.CompressionRatio, gain);


            // Writes GainLowerBound, which SetFadingParameter reads, so this call must stay ahead
            // of it.
            SetGainCalculationParameters(trPs, trMd, internals, trParameterLookupTableIndex, ChannelRateKHz);

            // Last step; the fading counter depends on the lower gain bound set in the previous
            // call.
            SetFadingParameter(trPs, trMd.FadingMode);
        }

        #region condition checks

        /// <summary>
        /// Checks that the AGC, group delay, NR settings, channel layout and band edges allow
        /// transient reduction; returns silently when all pass and throws on the first failed rule.
        /// </summary>
        private static void CheckConditions(TransientReductionMetadata trMd, NoiseReductionMetadata nrMd, ProgramBankInternals internals,
            FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, TransientReductionParameterSet trPs, int[] chIndex, double agcCompressionRatio, double gain)
        {
            // Relative comparison with a tolerance of 2^-52, so Equal and NotEqual here behave
            // close to exact double comparison.
            var comparer = new FloatComparer(2.220446049250313e-16,
                FloatComparer.ComparisonMethod.Relative, Double.Epsilon);

            // Check only if Transient reduction mode is on
            if (trMd.OperationMode != TrOperationMode.TransientReduction) return;

            #region AGC compression

            // A 1:1 ratio is allowed only if the decoded AGC gain is 1 within 1e-7, e.g. gain
            // entry 1 decodes to 1.0 and passes, while entry 9 decodes to 1.03125 and throws.
            if (comparer.Equal(agcCompressionRatio, 1.0d))
            {
                if (comparer.Greater(Math.Abs(gain - 1.0), 1e-7))
                    throw new ArgumentException("Tr::checkConditions(): AGC compression ratio is 1:1 and used AGC gain != 1.0. "
                                                + "Hence transient reduction is not possible at the moment.");
            }
            else if (comparer.NotEqual(agcCompressionRatio, 2.0) && comparer.NotEqual(agcCompressionRatio, 2.5)
                     && comparer.NotEqual(agcCompressionRatio, 3.0) && comparer.NotEqual(agcCompressionRatio, 3.5))
            {
                throw new ArgumentException("AGC compression ratio is not 1:2, 1:2.5, 1:3 or 1:3.5. Hence transient reduction"
                                            + " is not possible at the moment");
            }
            #endregion AGC compression

            #region group delay

            // Group delays of the contributing TR slots, packed from index 0 in slot order, with
            // chGrDelInd counting how many were filled.
            var chGroupDelay = new double[6];
            {
                int chGrDelInd = 0;
                for (int i = 0; i < 6; i++)
                {
                    // Slots whose channel is disabled or whose IsSpecificWeight flag is false do
                    // not take part in the comparison.
                    if (!fbPs.EnableChannels[chIndex[i]].Get() || !trPs.IsSpecificWeight[i].Get())
                        continue;

                    // Calculation of group delay
                    chGroupDelay[chGrDelInd] = 
                        (fbPs.KernelLength[chIndex[i]].Get() - 1 + fbPs.Delay[chIndex[i]].Get())
                        * (fbPs.DSFactor[chIndex[i]].Get() + 1);

                    // The base delay is (KernelLength - 1 + Delay) * (DSFactor + 1); decimated
                    // channels add 1.5 + 1.5 * (DSFactor + 1), e.g. kernel 32, delay 0, DSFactor 1
                    // gives 31 * 2 + 4.5 = 66.5.
                    if (fbPs.DSFactor[chIndex[i]].Get() > 0)
                    {
                        chGroupDelay[chGrDelInd] += 1.5 + 1.5 * (fbPs.DSFactor[chIndex[i]].Get() + 1);
                    }
                    // Only channels 0..5 are looked up here, which the map holds only in slots
                    // 3..5 when channels 9..11 are disabled; with NR and split enabled the value
                    // becomes (L - 1) * (N + 1) * (DSFactor + 1), replacing the sum computed
                    // above.
                    if (chIndex[i] < 6 && nrPs.NrEnabled[chIndex[i]].Get() && nrPs.SrSplitEnabled[chIndex[i]].Get())
                    {
                        chGroupDelay[chGrDelInd] = (nrPs.L[chIndex[i]] - 1) * (nrPs.N[chIndex[i]].Get() + 1)
                            * (fbPs.DSFactor[chIndex[i]].Get() + 1);
                    }
                    chGrDelInd++;
                }

                // Every delay is compared with the first one; with zero or one contributing slot
                // the loop body never runs and the check passes.
                for (int i = 1; i < chGrDelInd; i++)
                {
                    if (comparer.NotEqual(chGroupDelay[i], chGroupDelay[0]))
                    {
                        throw new InvalidOperationException("Group delay of TR channels is not equal. Hence transient reduction is not possible");
                    };
                }
            }
            #endregion group delay

            #region NR conditions
            // Each contributing slot needs NR enabled with Mode true on its channel, and all three
            // configured NR minimum gains must be below 0; the gain test only runs when at least
            // one slot contributes.
            for (int i = 0; i < 6; i++)
            {
                if (fbPs.EnableChannels[chIndex[i]].Get() && trPs.IsSpecificWeight[i].Get())
                {
                    if (!(nrPs.NrEnabled[chIndex[i]].Get() && nrPs.Mode[chIndex[i]].Get() && nrMd.GainMin[0] < 0 && nrMd.GainMin[1] < 0 && nrMd.GainMin[2] < 0))
                    {
                        throw new InvalidOperationException("NR is turned off or NR gain is not applied in a TR channel. Hence transient reduction is not possible");
                    }
                }
            }
            #endregion NR conditions

            #region insufficient channels

            // Check whether all active channels are on the higher channels. 
            // Otherwise TR is not possible.
            bool strikeActiveChannelDetected = true;
            // Enabled channels must form one block starting at channel 0: after the first disabled
            // channel, any enabled one throws, e.g. channels 0..9 on and 10..11 off passes, but
            // channel 5 off with channel 6 on fails.
            for (int i = 0; i < 12; i++)
            {
                if (!fbPs.EnableChannels[i].Get())
                {
                    strikeActiveChannelDetected = false;
                }
                else
                {
                    if (!strikeActiveChannelDetected)
                        throw new ArgumentException("Inactive channels must be arrange at the highest possible channels. " +
                            "Hence transient reduction is not possible.");
                }
            }

            #endregion insufficient channels

            #region center frequencies

            // Check for rising center frequencies
            for (int i = 0; i < 11; i++)
            {
                // Compares FDown + FUp, twice the arithmetic centre, of each enabled channel with
                // its lower neighbour; equal centres pass, and a disabled upper channel skips its
                // pair.
                if (fbPs.EnableChannels[i + 1].Get())
                {
                    if (internals.FDown_Hz[i] + internals.FUp_Hz[i] > 
                        internals.FDown_Hz[i + 1] + internals.FUp_Hz[i + 1])
                        throw new ArgumentException("Center frequencies are not rising. Hence transient reduction is not possible.");
                }
            }
            #endregion center frequencies
        }

        #endregion

        #region TRWidgetManager functions

        /// <summary>
        /// Maps the operating mode to TrMode, to Indicator (0, 1 or 2) and to GainApplicationMode,
        /// writing the same values to all six slots. Only TransientReduction checks the channel
        /// count, and a mode value not listed in the switch changes nothing.
        /// </summary>
        private static void SetGeneralBehaviour(TrOperationMode mode, TransientReductionParameterSet trPs, int ActiveChannels)
        {

            // Indicator is 1 only for TransientReduction, 2 for both high-level modes and 0
            // otherwise; GainApplicationMode is true for TransientReduction and both suppression
            // modes.
            switch (mode)
            {
                case TrOperationMode.Off:
                    trPs.TrMode.Set(false);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(0);
                        trPs.GainApplicationMode[i].Set(false);
                    }
                    break;
                case TrOperationMode.TransientReduction:
                    // Needs at least 8 enabled channels; later steps also accept at most 12.
                    if (ActiveChannels > 7)
                    {
                        trPs.TrMode.Set(true);
                        for (int i = 0; i < 6; i++)
                        {
                            trPs.Indicator[i].Set(1);
                            trPs.GainApplicationMode[i].Set(true);
                        }
                    }
                    else
                    {
                        // Flags are reset to the Off state before throwing, so a caller that
                        // catches the exception sees TR disabled rather than half-configured.
                        trPs.TrMode.Set(false);
                        for (int i = 0; i < 6; i++)
                        {
                            trPs.Indicator[i].Set(0);
                            trPs.GainApplicationMode[i].Set(false);
                        }
                        throw new ArgumentException("Too few channels, TR not possible");
                    }
                    break;
                // Onset enhancement turns TR on but leaves gain application off, unlike onset
                // suppression below, which differs only in that flag.
                case TrOperationMode.OnsetEnhancement:
                    trPs.TrMode.Set(true);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(0);
                        trPs.GainApplicationMode[i].Set(false);
                    }
                    break;
                case TrOperationMode.OnsetSuppression:
                    trPs.TrMode.Set(true);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(0);
                        trPs.GainApplicationMode[i].Set(true);
                    }
                    break;
                // Both high-level modes use Indicator 2 and differ only in whether the gain is
                // applied.
                case TrOperationMode.HighLevelEnhancement:
                    trPs.TrMode.Set(true);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(2);
                        trPs.GainApplicationMode[i].Set(false);
                    }
                    break;
                case TrOperationMode.HighLevelSuppression:
                    trPs.TrMode.Set(true);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(2);
                        trPs.GainApplicationMode[i].Set(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills the slot-to-channel map: slots 0..5 default to channels 6..11, and each of
        /// channels 9, 10 and 11 that is disabled is replaced by channel 3, 4 or 5 with its
        /// UsedFilterbands flag cleared.
        /// </summary>
        private static void SetChSel(TransientReductionParameterSet trPs, FilterBankParameterSet fbPs, int[] chIndex)
        {
            // Determine channel indices to use
            for (int i = 0; i < 6; i++)
                chIndex[i] = i + 6;


            // All three flags start true so that a call always overwrites the values left by a
            // previous configuration.
            trPs.UsedFilterbands[0].Set(true);
            trPs.UsedFilterbands[1].Set(true);
            trPs.UsedFilterbands[2].Set(true);

            // Inactive channels are replaced by channels reading the filter bank output
            if(!fbPs.EnableChannels[9].Get())
            {
                trPs.UsedFilterbands[0].Set(false);
                // Example: with channels 0..9 enabled, slots 4 and 5 get channels 4 and 5, giving
                // the map {6,7,8,9,4,5} and UsedFilterbands {true,false,false}.
                chIndex[3] = 3;
            }
            if(!fbPs.EnableChannels[10].Get())
            {
                trPs.UsedFilterbands[1].Set(false);
                chIndex[4] = 4;
            }
            if(!fbPs.EnableChannels[11].Get())
            {
                trPs.UsedFilterbands[2].Set(false);
                chIndex[5] = 5;
            }
        }

        /// <summary>
        /// Computes each channel's update rate by dividing 20 kHz by the product of its decimation
        /// and update settings, each entered as value + 1 so that a setting of 0 means a factor of
        /// 1.
        /// </summary>
        private static void DetermineChannelRate(FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, EnvelopeCalculationParameterSet envPs, double[] channelRateKHz)
        {
            for (int i = 0; i < 12; i++)
            {
                // Decimation and envelope update factors apply to every channel, whatever the NR
                // state.
                int updatesPerPeriod = ((fbPs.DSFactor[i].Get() + 1) * (envPs.UpdateRates[i].Get()+1));

                if (nrPs.NrEnabled[i].Get())
                {
                    updatesPerPeriod *= (nrPs.UpdateRates[i].Get() + 1) * (fbPs.UpdateRatesI[i].Get() + 1);
                }
                else
                {
                    // With NR off, only the UpdateRatesQ factor is added.
                    updatesPerPeriod *= (fbPs.UpdateRatesQ[i].Get()) + 1;
                }
                // Example: a product of 4 gives 20 / 4 = 5 kHz; a product of 1 gives the full 20
                // kHz, the highest possible value for non-negative settings.
                channelRateKHz[i] = 20.0 / updatesPerPeriod;
            }
        }

        /// <summary>
        /// Sets Alpha, InfluenceWeights, IsSpecificWeight, Eta and ChHighestSamplRate from the AGC
        /// ratio, the three NR minimum gains, the channel count and the band edges; throws for
        /// ratios or channel counts it has no table for.
        /// </summary>
        private static void SetDetectorParameters(TransientReductionParameterSet trPs, ProgramBankInternals internals, double agcCompressionRatio, int[] nrGainMin, int activeChannels, int[] chIndex, uint detectorSensitivity, double[] channelRateKHz)
        {
            // Set Alpha;
            AgcSetting AGCsel;
            var comparer = new FloatComparer(2.220446049250313e-16,
                FloatComparer.ComparisonMethod.Relative, Double.Epsilon);

            // Each accepted ratio gives a fixed Alpha that is an exact multiple of 2^-16 (for 1:1
            // it is 255/65536), and picks the AGC row used for the Eta coefficients below.
            if (comparer.Equal(agcCompressionRatio, 1.0d))
            {
                trPs.Alpha.Set(0.0038909912109375);
                AGCsel = AgcSetting.AGCOff;
            }
            else if (comparer.Equal(agcCompressionRatio, 2.0d))
            {
                trPs.Alpha.Set(0.003662109375);
                AGCsel = AgcSetting.AGC2;
            }
            else if (comparer.Equal(agcCompressionRatio, 2.5))
            {
                trPs.Alpha.Set(0.001678466796875);
                AGCsel = AgcSetting.AGC2_5;
            }
            else if (comparer.Equal(agcCompressionRatio, 3.0))
            {
                trPs.Alpha.Set(0.000518798828125);
                AGCsel = AgcSetting.AGC3;
            }
            else if (comparer.Equal(agcCompressionRatio, 3.5))
            {
                trPs.Alpha.Set(0.0006256103515625);
                AGCsel = AgcSetting.AGC3_5;
            }
            else
            {
                // This rejects unsupported ratios before CheckConditions runs, because Assemble
                // calls this method first.
                throw new ArgumentOutOfRangeException("agcCompressionRatio");
            }


            // Influence weights are multiples of 1/512 (0.498046875 = 255/512) and depend only on
            // the number of enabled channels.
            switch (activeChannels)
            {
                case 8:
                    trPs.InfluenceWeights[0].Set(0.498046875);
                    trPs.InfluenceWeights[1].Set(0.00390625);
                    trPs.InfluenceWeights[2].Set(0.0);
                    trPs.InfluenceWeights[3].Set(0.0);
                    trPs.InfluenceWeights[4].Set(0.00390625);
                    trPs.InfluenceWeights[5].Set(0.00390625);
                    break;
                case 9:
                    trPs.InfluenceWeights[0].Set(0.494140625);
                    trPs.InfluenceWeights[1].Set(0.4921875);
                    trPs.InfluenceWeights[2].Set(0.005859375);
                    trPs.InfluenceWeights[3].Set(0.0);
                    trPs.InfluenceWeights[4].Set(0.0);
                    trPs.InfluenceWeights[5].Set(0.005859375);
                    break;
                case 10:
                    trPs.InfluenceWeights[0].Set(0.498046875);
                    trPs.InfluenceWeights[1].Set(0.498046875);
                    trPs.InfluenceWeights[2].Set(0.498046875);
                    trPs.InfluenceWeights[3].Set(0.01171875);
                    trPs.InfluenceWeights[4].Set(0.0);
                    trPs.InfluenceWeights[5].Set(0.001953125);
                    break;
                case 11:
                    trPs.InfluenceWeights[0].Set(0.490234375);
                    trPs.InfluenceWeights[1].Set(0.484375);
                    trPs.InfluenceWeights[2].Set(0.478515625);
                    trPs.InfluenceWeights[3].Set(0.0078125);
                    trPs.InfluenceWeights[4].Set(0.005859375);
                    trPs.InfluenceWeights[5].Set(0.005859375);
                    break;
                case 12:
                    trPs.InfluenceWeights[0].Set(0.494140625);
                    trPs.InfluenceWeights[1].Set(0.4921875);
                    trPs.InfluenceWeights[2].Set(0.486328125);
                    trPs.InfluenceWeights[3].Set(0.484375);
                    trPs.InfluenceWeights[4].Set(0.005859375);
                    trPs.InfluenceWeights[5].Set(0.005859375);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("activeChannels");
            }


            // All slots start as contributing, then those whose influence weight above is 0.0 are
            // cleared: slots 2 and 3 for 8 channels, 3 and 4 for 9, and 4 for 10.
            for (int i = 0; i < 6; i++) trPs.IsSpecificWeight[i].Set(true);
            if (activeChannels == 8)
            {
                trPs.IsSpecificWeight[2].Set(false);
                trPs.IsSpecificWeight[3].Set(false);
            }
            else if (activeChannels == 9)
            {
                trPs.IsSpecificWeight[3].Set(false);
                trPs.IsSpecificWeight[4].Set(false);
            }
            else if (activeChannels == 10)
            {
                trPs.IsSpecificWeight[4].Set(false);
            }
            else if (activeChannels == 11 || activeChannels == 12)
            {
            }
            else
            {
                throw new ArgumentException("Number of active channels < 8. TR turned off? TODO after optimization.");
            }


            // With a 1:1 ratio Eta is a fixed value and the coefficient model below is skipped.
            if (comparer.Equal(agcCompressionRatio, 1))
            {
                // eta for no agc
                trPs.Eta.Set(0.062255859375);
            }
            else
            {
                #region Determine coeffs lookup table
                // Determine coeffs lookup table
                var coeffsLookupTable = new double[8];
                // The three NR minimum gains pick one of three coefficient families; other
                // combinations throw at the end of the chain.
                if (nrGainMin[0] == -6 && nrGainMin[1] == -6 && nrGainMin[2] == -6)
                {
                    // Each set has eight numbers: entries 0..6 weight chArray[0..6] and entry 7 is
                    // the constant term of Eta. The zero entries line up with non-contributing
                    // slots, e.g. for 8 channels slots 2 and 3 map to chArray[3] and chArray[4],
                    // whose coefficients are 0.
                    switch (activeChannels)
                    {
                        case 8:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                // The AGC row is always one of the four compressing settings here,
                                // because the 1:1 case took the branch above.
                                coeffsLookupTable[0] = -0.2792014489682;
                                coeffsLookupTable[1] = 0.2216876417288;
                                coeffsLookupTable[2] = -0.0008458883513;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0.8896347294689;
                                coeffsLookupTable[6] = -0.6959156157368;
                                coeffsLookupTable[7] = -114.7405304597244;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.0507420470956;
                                coeffsLookupTable[1] = 0.1536977934235;
                                coeffsLookupTable[2] = -0.0255717511846;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0.3017387946299;
                                coeffsLookupTable[6] = -0.3058156725616;
                                coeffsLookupTable[7] = 58.6032604746738;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.0706028251342;
                                coeffsLookupTable[1] = 0.1305772332153;
                                coeffsLookupTable[2] = -0.0442120399418;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = -0.0385244130848;
                                coeffsLookupTable[6] = -0.0827008084933;
                                coeffsLookupTable[7] = 119.4488590386475;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0531789119094;
                                coeffsLookupTable[1] = 0.0922538371738;
                                coeffsLookupTable[2] = -0.031592516697;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = -0.0258992776426;
                                coeffsLookupTable[6] = -0.0616998387589;
                                coeffsLookupTable[7] = 78.7743743027464;
                            }
                            break;

                        // For 9 channels the zeroed entries 4 and 5 belong to slots 3 and 4, which
                        // were marked non-contributing above.
                        case 9:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = 0.1144360958591;
                                coeffsLookupTable[1] = -0.1571305825743;
                                coeffsLookupTable[2] = 0.2481355423151;
                                coeffsLookupTable[3] = -0.0772756368427;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.0906433347536;
                                coeffsLookupTable[7] = -57.459177515232;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = 0.1081614155526;
                                coeffsLookupTable[1] = -0.0142244196137;
                                coeffsLookupTable[2] = 0.1317589678141;
                                coeffsLookupTable[3] = -0.0509318405759;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1493021946293;
                                coeffsLookupTable[7] = 33.0910818657135;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.0901154956583;
                                coeffsLookupTable[1] = 0.0326371104677;
                                coeffsLookupTable[2] = 0.0685252330416;
                                coeffsLookupTable[3] = -0.0320553573819;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1406833465647;
                                coeffsLookupTable[7] = 62.4527001366859;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0670079615518;
                                coeffsLookupTable[1] = 0.0493842110194;
                                coeffsLookupTable[2] = 0.0339982377999;
                                coeffsLookupTable[3] = -0.0206125044006;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1169377150007;
                                coeffsLookupTable[7] = 25.1871405871662;
                            }
                            break;

                        // For 10 channels only entry 5, belonging to slot 4, is zero.
                        case 10:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.180340437489;
                                coeffsLookupTable[1] = -1.1576637293598;
                                coeffsLookupTable[2] = 0.7541061203573;
                                coeffsLookupTable[3] = -0.1924733622086;
                                coeffsLookupTable[4] = 0.0092566357823;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.8065602872633;
                                coeffsLookupTable[7] = 50.0108610387414;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = 0.0115992585371;
                                coeffsLookupTable[1] = -0.5201602746032;
                                coeffsLookupTable[2] = 0.3738501382875;
                                coeffsLookupTable[3] = -0.0528876058433;
                                coeffsLookupTable[4] = -0.0205191609053;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.2386083906868;
                                coeffsLookupTable[7] = 90.586551648749;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.0513795956887;
                                coeffsLookupTable[1] = -0.2338631888901;
                                coeffsLookupTable[2] = 0.1906387026164;
                                coeffsLookupTable[3] = -0.0255406366847;
                                coeffsLookupTable[4] = -0.0136865965547;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.0566304377831;
                                coeffsLookupTable[7] = 98.730201645904;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0223748369134;
                                coeffsLookupTable[1] = -0.2045720074344;
                                coeffsLookupTable[2] = 0.1688553286916;
                                coeffsLookupTable[3] = -0.0394228581438;
                                coeffsLookupTable[4] = -0.003774730362;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.0740456589445;
                                coeffsLookupTable[7] = 53.5165822762517;
                            }
                            break;

                        // With 11 or 12 channels all six slots contribute, so no entry in 0..6 is
                        // forced to zero.
                        case 11:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.2870230712136;
                                coeffsLookupTable[1] = -0.4912389174384;
                                coeffsLookupTable[2] = 0.6156789775216;
                                coeffsLookupTable[3] = -0.5512480855572;
                                coeffsLookupTable[4] = 0.068465904908;
                                coeffsLookupTable[5] = 0.0909520754825;
                                coeffsLookupTable[6] = 0.6746153427322;
                                coeffsLookupTable[7] = -99.2106374728097;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.0893491626139;
                                coeffsLookupTable[1] = -0.456942479319;
                                coeffsLookupTable[2] = 0.4222417296866;
                                coeffsLookupTable[3] = -0.2145979418571;
                                coeffsLookupTable[4] = -0.0049755448803;
                                coeffsLookupTable[5] = 0.0418149176023;
                                coeffsLookupTable[6] = 0.3854375476169;
                                coeffsLookupTable[7] = 35.7669671216081;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = -0.0621963805351;
                                coeffsLookupTable[1] = 0.1104800584466;
                                coeffsLookupTable[2] = -0.1385040418122;
                                coeffsLookupTable[3] = 0.1712331495887;
                                coeffsLookupTable[4] = -0.1841288357303;
                                coeffsLookupTable[5] = 0.0692607519016;
                                coeffsLookupTable[6] = 0.0775274493768;
                                coeffsLookupTable[7] = 114.4201885493571;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = -0.1039343225638;
                                coeffsLookupTable[1] = -0.0938919535219;
                                coeffsLookupTable[2] = -0.0349429228076;
                                coeffsLookupTable[3] = 0.1951006803819;
                                coeffsLookupTable[4] = -0.2233170149689;
                                coeffsLookupTable[5] = 0.0762234337196;
                                coeffsLookupTable[6] = 0.2103989580169;
                                coeffsLookupTable[7] = 88.4864147085982;
                            }
                            break;

                        case 12:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.072294413364;
                                coeffsLookupTable[1] = -0.5753433770518;
                                coeffsLookupTable[2] = 1.8204557547141;
                                coeffsLookupTable[3] = -1.8980076697874;
                                coeffsLookupTable[4] = 1.265975404136;
                                coeffsLookupTable[5] = -0.6770287997015;
                                coeffsLookupTable[6] = 0.1849243593762;
                                coeffsLookupTable[7] = -46.0700279897156;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.0858390003463;
                                coeffsLookupTable[1] = -0.2413686508445;
                                coeffsLookupTable[2] = 1.0054603470479;
                                coeffsLookupTable[3] = -1.1265758455845;
                                coeffsLookupTable[4] = 0.8034488094916;
                                coeffsLookupTable[5] = -0.4475323840934;
                                coeffsLookupTable[6] = 0.121530993108;
                                coeffsLookupTable[7] = 49.838623172177;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = -0.0869775314645;
                                coeffsLookupTable[1] = -0.0110122738689;
                                coeffsLookupTable[2] = 0.4073742920676;
                                coeffsLookupTable[3] = -0.5170910866722;
                                coeffsLookupTable[4] = 0.3852197199537;
                                coeffsLookupTable[5] = -0.2146219555272;
                                coeffsLookupTable[6] = 0.0579912939167;
                                coeffsLookupTable[7] = 63.722318869481;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = -0.0837010051939;
                                coeffsLookupTable[1] = 0.0098002512584;
                                coeffsLookupTable[2] = 0.3331260013838;
                                coeffsLookupTable[3] = -0.4465876028623;
                                coeffsLookupTable[4] = 0.3526654930651;
                                coeffsLookupTable[5] = -0.2059043284579;
                                coeffsLookupTable[6] = 0.055597778387;
                                coeffsLookupTable[7] = 26.7472746071707;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("activeChannels");
                    }
                }
                else if ((nrGainMin[0] == -12 || nrGainMin[0] == -6) && nrGainMin[1] == -12 && nrGainMin[2] == -10)
                {
                    // The second family accepts the first gain as -12 or -6, so {-6, -12, -10}
                    // lands here, while {-6, -6, -6} was caught by the first test.
                    switch (activeChannels)
                    {
                        case 8:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.3642821515957;
                                coeffsLookupTable[1] = 0.2504006831523;
                                coeffsLookupTable[2] = -0.0019237570193;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 1.0350592817378;
                                coeffsLookupTable[6] = -0.7904945327909;
                                coeffsLookupTable[7] = -129.9207818166375;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.0491448082258;
                                coeffsLookupTable[1] = 0.126115808504;
                                coeffsLookupTable[2] = -0.0162613117536;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0.2963278775943;
                                coeffsLookupTable[6] = -0.2786384892377;
                                coeffsLookupTable[7] = 48.3147849575974;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.091436749401;
                                coeffsLookupTable[1] = 0.1553079972809;
                                coeffsLookupTable[2] = -0.0535073397771;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = -0.0801121689337;
                                coeffsLookupTable[6] = -0.0795181675643;
                                coeffsLookupTable[7] = 117.8321481134355;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0802907710763;
                                coeffsLookupTable[1] = 0.0992663406385;
                                coeffsLookupTable[2] = -0.0372905869596;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = -0.0870147529344;
                                coeffsLookupTable[6] = -0.0305496016592;
                                coeffsLookupTable[7] = 78.6952051423771;
                            }
                            break;
                        case 9:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = 0.1260637621893;
                                coeffsLookupTable[1] = -0.1014242644246;
                                coeffsLookupTable[2] = 0.2219568536411;
                                coeffsLookupTable[3] = -0.0725765906176;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1408375153015;
                                coeffsLookupTable[7] = -49.3612539577472;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = 0.1103756324141;
                                coeffsLookupTable[1] = -0.0164043288471;
                                coeffsLookupTable[2] = 0.1409433321914;
                                coeffsLookupTable[3] = -0.0541725660851;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1575563712123;
                                coeffsLookupTable[7] = 36.3107439370702;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.0885629294426;
                                coeffsLookupTable[1] = 0.0021873847333;
                                coeffsLookupTable[2] = 0.0958720449915;
                                coeffsLookupTable[3] = -0.0388990814299;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.130227828342;
                                coeffsLookupTable[7] = 59.3870065858377;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0720824263623;
                                coeffsLookupTable[1] = 0.0469244735179;
                                coeffsLookupTable[2] = 0.0426762979104;
                                coeffsLookupTable[3] = -0.0232285910877;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1260876369359;
                                coeffsLookupTable[7] = 23.3977361075177;
                            }
                            break;

                        case 10:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.2012009117789;
                                coeffsLookupTable[1] = -1.2329878000999;
                                coeffsLookupTable[2] = 0.8410501226881;
                                coeffsLookupTable[3] = -0.2450178231458;
                                coeffsLookupTable[4] = 0.0229522449561;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.8519453867752;
                                coeffsLookupTable[7] = 47.0920167942386;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = 0.0210557921688;
                                coeffsLookupTable[1] = -0.5389943389821;
                                coeffsLookupTable[2] = 0.3795419882289;
                                coeffsLookupTable[3] = -0.0356321954838;
                                coeffsLookupTable[4] = -0.0282748127675;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.2323883620931;
                                coeffsLookupTable[7] = 87.6285607634969;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.0852074257329;
                                coeffsLookupTable[1] = -0.2489649095049;
                                coeffsLookupTable[2] = 0.2578022991089;
                                coeffsLookupTable[3] = -0.0527615018426;
                                coeffsLookupTable[4] = -0.0127421768176;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.0042455576059;
                                coeffsLookupTable[7] = 95.2381474889168;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0497208357303;
                                coeffsLookupTable[1] = -0.1353650450539;
                                coeffsLookupTable[2] = 0.1350824142374;
                                coeffsLookupTable[3] = -0.0223972406602;
                                coeffsLookupTable[4] = -0.0090035466717;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.0016076925302;
                                coeffsLookupTable[7] = 52.7911271556158;
                            }
                            break;

                        case 11:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.3946093044411;
                                coeffsLookupTable[1] = 0.071134451267;
                                coeffsLookupTable[2] = 0.1677355026826;
                                coeffsLookupTable[3] = -0.3811918997076;
                                coeffsLookupTable[4] = -0.065270217336;
                                coeffsLookupTable[5] = 0.1516941906403;
                                coeffsLookupTable[6] = 0.5644295390268;
                                coeffsLookupTable[7] = -90.3554150162336;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.1719367572253;
                                coeffsLookupTable[1] = 0.7098581300984;
                                coeffsLookupTable[2] = -0.7641477455779;
                                coeffsLookupTable[3] = 0.5654522146717;
                                coeffsLookupTable[4] = -0.4977911707482;
                                coeffsLookupTable[5] = 0.1980574012643;
                                coeffsLookupTable[6] = 0.0494465532107;
                                coeffsLookupTable[7] = 43.7995965272413;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = -0.0532116615453;
                                coeffsLookupTable[1] = 0.2137436435978;
                                coeffsLookupTable[2] = -0.2091146152874;
                                coeffsLookupTable[3] = 0.1767177229406;
                                coeffsLookupTable[4] = -0.1561269490422;
                                coeffsLookupTable[5] = 0.0590956391576;
                                coeffsLookupTable[6] = 0.0119415629398;
                                coeffsLookupTable[7] = 96.9846077945699;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = -0.1043185841837;
                                coeffsLookupTable[1] = -0.170172865476;
                                coeffsLookupTable[2] = 0.0575015742979;
                                coeffsLookupTable[3] = 0.1368671839005;
                                coeffsLookupTable[4] = -0.2000713256709;
                                coeffsLookupTable[5] = 0.0729798685662;
                                coeffsLookupTable[6] = 0.2336256634571;
                                coeffsLookupTable[7] = 78.8013112369795;
                            }
                            break;

                        case 12:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.0310279889752;
                                coeffsLookupTable[1] = -0.749354448039;
                                coeffsLookupTable[2] = 2.0561838968797;
                                coeffsLookupTable[3] = -2.0305848969908;
                                coeffsLookupTable[4] = 1.3083175784474;
                                coeffsLookupTable[5] = -0.7049206332146;
                                coeffsLookupTable[6] = 0.1985641556844;
                                coeffsLookupTable[7] = -51.0955526533376;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.058728795675;
                                coeffsLookupTable[1] = -0.3469309849885;
                                coeffsLookupTable[2] = 1.1539700764446;
                                coeffsLookupTable[3] = -1.2150208784534;
                                coeffsLookupTable[4] = 0.8108713588751;
                                coeffsLookupTable[5] = -0.4347283329854;
                                coeffsLookupTable[6] = 0.1196880929794;
                                coeffsLookupTable[7] = 42.2457861776632;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = -0.0748962517328;
                                coeffsLookupTable[1] = -0.0413350574218;
                                coeffsLookupTable[2] = 0.4186493340959;
                                coeffsLookupTable[3] = -0.5043717293313;
                                coeffsLookupTable[4] = 0.3734942056575;
                                coeffsLookupTable[5] = -0.209005723368;
                                coeffsLookupTable[6] = 0.0579175823759;
                                coeffsLookupTable[7] = 55.0685885470257;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = -0.0671234980621;
                                coeffsLookupTable[1] = -0.0582108840575;
                                coeffsLookupTable[2] = 0.4393277076992;
                                coeffsLookupTable[3] = -0.5327342403339;
                                coeffsLookupTable[4] = 0.3977569754793;
                                coeffsLookupTable[5] = -0.2252903799713;
                                coeffsLookupTable[6] = 0.0618570399653;
                                coeffsLookupTable[7] = 19.5413438864114;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("activeChannels");
                    }
                }
                else if (nrGainMin[0] == -16 && nrGainMin[1] == -16 && nrGainMin[2] == -14)
                {
                    
                    // Third family, selected only by exactly {-16, -16, -14}.
                    switch (activeChannels)
                    {
                        case 8:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.4012174844502;
                                coeffsLookupTable[1] = 0.1864252370612;
                                coeffsLookupTable[2] = 0.0301469690098;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 1.1531052038206;
                                coeffsLookupTable[6] = -0.8196567542998;
                                coeffsLookupTable[7] = -173.0418533352534;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.0639204676179;
                                coeffsLookupTable[1] = 0.1772614637923;
                                coeffsLookupTable[2] = -0.0322096163459;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0.3159412462277;
                                coeffsLookupTable[6] = -0.3272026672785;
                                coeffsLookupTable[7] = 46.0458833703172;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.1029862317023;
                                coeffsLookupTable[1] = 0.1665810051832;
                                coeffsLookupTable[2] = -0.0587420158625;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = -0.105024349836;
                                coeffsLookupTable[6] = -0.0719003993996;
                                coeffsLookupTable[7] = 119.5118013447709;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0883134760636;
                                coeffsLookupTable[1] = 0.1206519124517;
                                coeffsLookupTable[2] = -0.0439740277036;
                                coeffsLookupTable[3] = 0;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = -0.0998072522448;
                                coeffsLookupTable[6] = -0.0401252017999;
                                coeffsLookupTable[7] = 74.904055484118;
                            }
                            break;

                        case 9:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = 0.1237141771436;
                                coeffsLookupTable[1] = -0.1408342182715;
                                coeffsLookupTable[2] = 0.262348813621;
                                coeffsLookupTable[3] = -0.0820095635243;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1326467772032;
                                coeffsLookupTable[7] = -71.1917814323738;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = 0.124004671658;
                                coeffsLookupTable[1] = -0.0329491781418;
                                coeffsLookupTable[2] = 0.1765016609637;
                                coeffsLookupTable[3] = -0.0654603910607;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1798535147905;
                                coeffsLookupTable[7] = 24.9305649523963;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.1133921390164;
                                coeffsLookupTable[1] = 0.0233183599656;
                                coeffsLookupTable[2] = 0.1125059624267;
                                coeffsLookupTable[3] = -0.0470861197382;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1839411052489;
                                coeffsLookupTable[7] = 54.2266998627029;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0941491931873;
                                coeffsLookupTable[1] = 0.0493197810389;
                                coeffsLookupTable[2] = 0.0662818010817;
                                coeffsLookupTable[3] = -0.031845646057;
                                coeffsLookupTable[4] = 0;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.1642796961868;
                                coeffsLookupTable[7] = 17.2224447479462;
                            }
                            break;

                        case 10:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.2479192311607;
                                coeffsLookupTable[1] = -1.256063528227;
                                coeffsLookupTable[2] = 0.874490096381;
                                coeffsLookupTable[3] = -0.2930429872177;
                                coeffsLookupTable[4] = 0.0435785193021;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.9105248364169;
                                coeffsLookupTable[7] = 26.9357357782886;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = 0.0682049477494;
                                coeffsLookupTable[1] = -0.4061948175822;
                                coeffsLookupTable[2] = 0.3456326410215;
                                coeffsLookupTable[3] = -0.0451602260991;
                                coeffsLookupTable[4] = -0.0234243482169;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.0892271406399;
                                coeffsLookupTable[7] = 80.0556129233285;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.061206839941;
                                coeffsLookupTable[1] = -0.3710086956558;
                                coeffsLookupTable[2] = 0.4005210141802;
                                coeffsLookupTable[3] = -0.1341041322471;
                                coeffsLookupTable[4] = 0.0042355701299;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = 0.0610002355586;
                                coeffsLookupTable[7] = 104.0508882870915;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0701541439237;
                                coeffsLookupTable[1] = -0.1243355909597;
                                coeffsLookupTable[2] = 0.1982992139634;
                                coeffsLookupTable[3] = -0.0848013283601;
                                coeffsLookupTable[4] = 0.008560237453;
                                coeffsLookupTable[5] = 0;
                                coeffsLookupTable[6] = -0.0495389094832;
                                coeffsLookupTable[7] = 51.9763072789357;
                            }
                            break;

                        case 11:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = -0.4628413178546;
                                coeffsLookupTable[1] = -1.8297967773078;
                                coeffsLookupTable[2] = 1.237355203887;
                                coeffsLookupTable[3] = -0.2009464291454;
                                coeffsLookupTable[4] = -0.3082452051528;
                                coeffsLookupTable[5] = 0.1729742183565;
                                coeffsLookupTable[6] = 1.4574680478423;
                                coeffsLookupTable[7] = -25.7936442564113;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = -0.2824170564838;
                                coeffsLookupTable[1] = -1.8038565788732;
                                coeffsLookupTable[2] = 1.4350977806273;
                                coeffsLookupTable[3] = -0.5241069087846;
                                coeffsLookupTable[4] = -0.0290057707934;
                                coeffsLookupTable[5] = 0.0789645735253;
                                coeffsLookupTable[6] = 1.186847562504;
                                coeffsLookupTable[7] = 29.8881110175296;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = -0.109686057644;
                                coeffsLookupTable[1] = 0.5875547593915;
                                coeffsLookupTable[2] = -0.5043974925565;
                                coeffsLookupTable[3] = 0.2360240691653;
                                coeffsLookupTable[4] = -0.1602937086516;
                                coeffsLookupTable[5] = 0.0709128335978;
                                coeffsLookupTable[6] = -0.0820132858684;
                                coeffsLookupTable[7] = 85.0580474855301;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = -0.0820853319988;
                                coeffsLookupTable[1] = -0.0836082759328;
                                coeffsLookupTable[2] = 0.0710374869933;
                                coeffsLookupTable[3] = 0.0984813331191;
                                coeffsLookupTable[4] = -0.1950296566573;
                                coeffsLookupTable[5] = 0.0789323873396;
                                coeffsLookupTable[6] = 0.1417600878101;
                                coeffsLookupTable[7] = 63.6116924588303;
                            }
                            break;

                        case 12:
                            if (AGCsel == AgcSetting.AGC2)
                            {
                                coeffsLookupTable[0] = 0.1336093174621;
                                coeffsLookupTable[1] = -1.4527795223691;
                                coeffsLookupTable[2] = 3.1016418355848;
                                coeffsLookupTable[3] = -2.7328095479814;
                                coeffsLookupTable[4] = 1.5376720874373;
                                coeffsLookupTable[5] = -0.7660344017106;
                                coeffsLookupTable[6] = 0.2225441981552;
                                coeffsLookupTable[7] = -76.3850953506755;
                            }
                            else if (AGCsel == AgcSetting.AGC2_5)
                            {
                                coeffsLookupTable[0] = 0.0691447685849;
                                coeffsLookupTable[1] = -0.8742404117675;
                                coeffsLookupTable[2] = 1.9229859416089;
                                coeffsLookupTable[3] = -1.7502865501965;
                                coeffsLookupTable[4] = 1.0281581942733;
                                coeffsLookupTable[5] = -0.5119476641225;
                                coeffsLookupTable[6] = 0.1444116213795;
                                coeffsLookupTable[7] = 18.9581873583432;
                            }
                            else if (AGCsel == AgcSetting.AGC3)
                            {
                                coeffsLookupTable[0] = 0.0624430759796;
                                coeffsLookupTable[1] = -0.6214579781417;
                                coeffsLookupTable[2] = 1.3040397153326;
                                coeffsLookupTable[3] = -1.1556529353118;
                                coeffsLookupTable[4] = 0.657698676538;
                                coeffsLookupTable[5] = -0.3067504630947;
                                coeffsLookupTable[6] = 0.0847869245751;
                                coeffsLookupTable[7] = 25.9778866391194;
                            }
                            else if (AGCsel == AgcSetting.AGC3_5)
                            {
                                coeffsLookupTable[0] = 0.0871732606649;
                                coeffsLookupTable[1] = -0.6066051832115;
                                coeffsLookupTable[2] = 1.1874343065608;
                                coeffsLookupTable[3] = -1.0328786218841;
                                coeffsLookupTable[4] = 0.5628378216017;
                                coeffsLookupTable[5] = -0.2411423577179;
                                coeffsLookupTable[6] = 0.0627777637533;
                                coeffsLookupTable[7] = -8.3106143278625;
                            }
                            break;

                        default:
                            throw new ArgumentOutOfRangeException("activeChannels");
                    }
                }
                else
                {
                    // Reached for any gain triple other than the three families, and only when the
                    // AGC ratio is not 1:1.
                    throw new ArgumentException("Wrong NR setting: minimum gain values out of range!");
                }
                #endregion
                // Per-channel boundary frequency: the geometric mean of a channel's upper edge and
                // the next channel's lower edge, e.g. FUp 2000 Hz and next FDown 1800 Hz give
                // about 1897.4 Hz; channel 11 uses its own upper edge.
                var centerFreqLiftup = new double[12];
                for (int i = 0; i < 11; i++)
                {
                    centerFreqLiftup[i] = Math.Sqrt(internals.FDown_Hz[i + 1] * internals.FUp_Hz[i]);
                }
                centerFreqLiftup[11] = internals.FUp_Hz[11];

                // Starting at 10000 means any contributing lower edge below 10000 Hz replaces it;
                // the maximum starts at 0.
                uint minChCenterFreq = 10000;
                uint maxChCenterFreq = 0;
                int chMaxInd = 0;
                // Model inputs: index 0 is the lowest lower edge, index i + 1 is slot i's boundary
                // frequency, and slots that do not contribute stay 0 so their coefficients add
                // nothing.
                var chArray = new uint[7];
                for (int i = 0; i < 6; i++)
                {
                    if (trPs.IsSpecificWeight[i].Get())
                    {
                        // Determine the minimal center frequency of one of the six channels
                        minChCenterFreq = Math.Min(minChCenterFreq, internals.FDown_Hz[chIndex[i]]);

                        // The strict comparison keeps the earliest slot when upper edges tie;
                        // chMaxInd stores slot + 1 so that it indexes chArray directly.
                        if (maxChCenterFreq < internals.FUp_Hz[chIndex[i]])
                        {
                            maxChCenterFreq = internals.FUp_Hz[chIndex[i]];
                            chMaxInd = i + 1;
                        }
                        // The cast to uint truncates, e.g. 1897.4 becomes 1897.
                        chArray[i + 1] = (uint)centerFreqLiftup[chIndex[i]];
                    }
                }

                chArray[0] = minChCenterFreq;
                // The highest-frequency slot gets its real upper edge in place of its boundary
                // frequency, which changes what its coefficient multiplies.
                chArray[chMaxInd] = maxChCenterFreq;

                // The constant term starts the sum, and then each of the seven coefficients is
                // multiplied by its frequency input.
                double eta = coeffsLookupTable[7];

                for (int i = 0; i < 7; i++) eta = eta + coeffsLookupTable[i] * chArray[i];

                // A sensitivity of 1 raises the raw value by 5 percent before quantising; any
                // other value leaves it unchanged.
                if (detectorSensitivity == 1)
                    eta *= 1.05;

                // Rounds (Math.Round rounds halves to even), clamps to 0..255 and scales by
                // 1/4096, e.g. 123.6 gives 124/4096 = 0.0302734375, a negative value gives 0 and
                // 300 gives 255/4096.
                eta = Math.Min(255.0, Math.Max(0, Math.Round(eta))) / 4096.0;
                trPs.Eta.Set(eta);
            }

            // Sentinels: 20001 kHz is above any rate DetermineChannelRate yields, and index 13 is
            // outside the six slots and stays so only if no slot contributes.
            double chMinRateKHz = 20001.0;
            int chMinRateInd = 13;
            double chMaxRateKHz = 0;
            int chMaxRateInd = 13;

            // Searches only contributing slots; the results are slot numbers 0..5, not filter-bank
            // channel numbers.
            for (int i = 0; i < 6; i++)
            {
                if (trPs.IsSpecificWeight[i].Get())
                {
                    // Strict comparisons keep the first slot when rates tie, for both the minimum
                    // and the maximum.
                    if (comparer.Greater(chMinRateKHz, channelRateKHz[chIndex[i]]))
                    {
                        chMinRateKHz = channelRateKHz[chIndex[i]];
                        chMinRateInd = i;
                    }

                    if (comparer.Less(chMaxRateKHz, channelRateKHz[chIndex[i]]))
                    {
                        chMaxRateKHz = channelRateKHz[chIndex[i]];
                        chMaxRateInd = i;
                    }
                }
            }
            // Sensitivity 0 selects the slowest contributing slot; 1 and every other value select
            // the fastest.
            switch(detectorSensitivity)
            {
                case 1:
                    trPs.ChHighestSamplRate.Set(chMaxRateInd);
                    break;
                case 0:
                    trPs.ChHighestSamplRate.Set(chMinRateInd);
                    break;
                default:
                    trPs.ChHighestSamplRate.Set(chMaxRateInd);
                    break;
            }
        }

        /// <summary>
        /// Sets the attack coefficient, the lower gain bound, the per-slot influence scales from
        /// interpolated bandwidth factors, and the per-slot release coefficients from each slot's
        /// rate and the suppression time.
        /// </summary>
        private static void SetGainCalculationParameters(TransientReductionParameterSet trPs, TransientReductionMetadata trMd, ProgramBankInternals internals, int[] chIndex, double[] channelRateKHz)
        {
            // Set AttackCoefficient
            trPs.AttackCoefficient.Set(0.0009765625);

            // Set normbwFactor and GainLowerBound lookup table
            double[] normbwFactorLookupTable = new double[6];
            // SuppressionExtend 1 lowers the gain floor to 0.125 and raises every factor by 1/128;
            // 0 and all other values use the standard table and floor 0.25.
            switch (trMd.SuppressionExtend)
            {
                case 0:
                    trPs.GainLowerBound.Set(0.25);
                    normbwFactorLookupTable[0] = 0.03125;
                    normbwFactorLookupTable[1] = 0.0390625;
                    normbwFactorLookupTable[2] = 0.046875;
                    normbwFactorLookupTable[3] = 0.0625;
                    normbwFactorLookupTable[4] = 0.078125;
                    normbwFactorLookupTable[5] = 0.09375;
                    break;

                case 1:
                    trPs.GainLowerBound.Set(0.125);
                    normbwFactorLookupTable[0] = 0.0390625;
                    normbwFactorLookupTable[1] = 0.046875;
                    normbwFactorLookupTable[2] = 0.0546875;
                    normbwFactorLookupTable[3] = 0.0703125;
                    normbwFactorLookupTable[4] = 0.0859375;
                    normbwFactorLookupTable[5] = 0.1015625;
                    break;

                default:
                    // Standard settings as well if suppression extend is deactivated
                    trPs.GainLowerBound.Set(0.25);
                    normbwFactorLookupTable[0] = 0.03125;
                    normbwFactorLookupTable[1] = 0.0390625;
                    normbwFactorLookupTable[2] = 0.046875;
                    normbwFactorLookupTable[3] = 0.0625;
                    normbwFactorLookupTable[4] = 0.078125;
                    normbwFactorLookupTable[5] = 0.09375;
                    break;
            }

            // Calculate center frequencies for interpolation of the normbwFactors
            var centerFreqTrVec = new int[6];
            // chSel counts contributing slots, so the centre and factor arrays are packed in slot
            // order and only their first chSel entries are meaningful.
            int chSel = 0;
            double[] normbwFactorsTrChannelsVec = new double[6];
            for (int i = 0; i < 6; i++)
            {
                if (trPs.IsSpecificWeight[i].Get())
                {
                    // Arithmetic band centre truncated to int, e.g. edges 1800 Hz and 2200 Hz give
                    // 2000.
                    centerFreqTrVec[chSel] = (int)(0.5 * (internals.FDown_Hz[chIndex[i]] + internals.FUp_Hz[chIndex[i]]));
                    chSel++;
                }
                normbwFactorsTrChannelsVec[i] = 0;
            }
            // Interpolation of normbw factors according to center frequencies of used TR channels 
            LinearInterpolation(AsicConstants.TransientReduction.DefaultCenterFrequencies, normbwFactorLookupTable, 6, centerFreqTrVec, normbwFactorsTrChannelsVec, chSel);

            // Reset so the packed interpolation results are read back in the same slot order they
            // were written.
            chSel = 0;

            // Normalize normbw factors to fit between 0 and 1
            for (int i = 0; i < 6; i++)
            {
                if (trPs.IsSpecificWeight[i].Get())
                {
                    // Quantises to 8-bit steps of 1/256, rounding down and clamping to 0..255,
                    // e.g. 0.05 gives floor(12.8) = 12, so 0.046875; values below 0 become 0.
                    trPs.InfluenceScale[i].Set(Math.Min(255.0, Math.Max(0.0, Math.Floor(256 * normbwFactorsTrChannelsVec[chSel]))) / 256);
                    chSel++;
                }
                else trPs.InfluenceScale[i].Set(0.0);
            }

            // Release coefficients are computed for all six slots, including those that do not
            // contribute, from the rate of whichever channel the slot maps to.
            for (int i = 0; i < 6; i++)
            {
                // Per-sample step that closes the share (1 - 0.95) / (1 - GainLowerBound) of the
                // gap over rate * time samples. Example: bound 0.25, 5 kHz, 100 ms gives
                // 0.0667^(1/500) = 0.9946, so 8192 * 0.0054 = 44.25.
                double releaseCoeff = 2 * _2e12 * (1 - Math.Pow((1 - delta) / (1 - trPs.GainLowerBound.Get()), 1.0 / (channelRateKHz[chIndex[i]] * trMd.SuppressionTime_ms)));
                // Rounds down, so 44.25 becomes 44.
                releaseCoeff = Math.Floor(releaseCoeff);
                // Clamps to 0..255 and scales by 8/65536, giving multiples of 1/8192, e.g. 44
                // gives 0.00537109375; a large result such as 431 is clamped to 255.
                trPs.ReleaseCoefficient[i].Set(8 * (1.0 / 65536) * Math.Max(0, Math.Min(255, releaseCoeff)));
            }
        }

        /// <summary>
        /// Quantises the gain range and turns the fading mode into a counter value; it depends on
        /// GainLowerBound already being set.
        /// </summary>
        private static void SetFadingParameter(TransientReductionParameterSet trPs, uint fadingMode)
        {
            var gainLB = trPs.GainLowerBound.Get();
            // The upper gain is always 1.0 here, so the fading span is 1 - GainLowerBound.
            var gainUB = 1.0; // fixed

            // Steps of 1/128 rounded down; the bounds 0.25 and 0.125 set in this class are already
            // exact multiples and pass unchanged.
            trPs.MinGain.Set(Math.Floor(128 * gainLB) / 128);
            trPs.MaxGain.Set(Math.Floor(128 * gainUB) / 128);

            double fadingDuration_ms = 10;
            // Modes 0..4 choose a fading duration; mode 5 sets the counter to its 4080 ceiling
            // directly, and any other mode throws NotImplementedException.
            switch (fadingMode)
            {
                case 0: fadingDuration_ms = 1; break;
                case 1: fadingDuration_ms = 3; break;
                case 2: fadingDuration_ms = 6; break;
                case 3: fadingDuration_ms = 9; break;
                case 4: fadingDuration_ms = 15; break;
                case 5: trPs.Cnt.Set(4080); return;

                default: throw new NotImplementedException();
            }

            // Duration times 20000 divided by 128 * span, rounded down to a multiple of 16 and
            // capped at 4080. Example: mode 2 (6 ms) with bound 0.25 gives 120000 / 96 = 1250,
            // then 78 * 16 = 1248; mode 4 with bound 0.25 gives 3125, so 3120.
            trPs.Cnt.Set(Math.Min(4080, 16 * Math.Floor(fadingDuration_ms * 20000 / (128 * (gainUB - gainLB)) / 16)));

        }

        /// <summary>
        /// The enum order does not matter; values are compared only for equality, and AGCOff marks
        /// the 1:1 case, which skips the coefficient tables.
        /// </summary>
        enum AgcSetting { AGCOff, AGC3_5, AGC3, AGC2_5, AGC2 }

        /// <summary>
        /// Piecewise-linear interpolation of N points through Ni reference points, with linear
        /// extrapolation on both ends. It needs Ni &gt;= 2, and because it takes the first xi[j]
        /// &gt;= x, it relies on the xi values ascending.
        /// </summary>
        private static void LinearInterpolation(IReadOnlyList<int> xi, double[] yi, int Ni, int[] x, double[] y, int N)
        // xi: x values of reference point; yi: function values of the reference poins; Ni: number of reference points; x: interpolationvalue; y: result; N: number of points
        {
            double m = 0;
            bool correctMinterval;

            // Each query point is handled on its own; only the first N entries of x and y are
            // touched.
            for (var i = 0; i < N; i++)
            {
                correctMinterval = false;

                // Searches from the second reference point, so a point below xi[0] falls into the
                // first segment and is extrapolated along it.
                for (int j = 1; j < Ni; j++)
                {
                    // Points equal to a reference x match that segment and return exactly yi[j].
                    if (x[i] <= xi[j])
                    {
                        // The difference of the two int x values becomes a double in the division
                        // because the numerator is double, so equal neighbours give an infinity or
                        // NaN rather than an exception.
                        m = (yi[j] - yi[j - 1]) / (xi[j] - xi[j - 1]);
                        // Example: xi {500, 1000}, yi {0.03125, 0.0390625}, x 750 gives a slope of
                        // 1.5625e-5 and y = 0.0390625 - 250 * 1.5625e-5 = 0.03515625.
                        y[i] = m * (x[i] - xi[j]) + yi[j];

                        correctMinterval = true;
                        break;
                    }
                }
                // Points above the last reference x are extrapolated along the last segment, so
                // the result can exceed the table's range; the caller clamps it afterwards.
                if (!correctMinterval)
                {
                    m = (yi[Ni - 1] - yi[Ni - 2]) / (xi[Ni - 1] - xi[Ni - 2]);
                    y[i] = m * (x[i] - xi[Ni - 1]) + yi[Ni - 1];
                }
            }
        }


        #endregion

    }
}
