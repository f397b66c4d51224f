/*
 * Builds the transient-reduction parameter set from transient-reduction, AGC and noise-reduction
 * metadata, from the filterbank, noise-reduction and envelope parameter sets, and from
 * program-bank internals. Assemble is the single entry point. It decodes an input-side gain from
 * the AGC lookup table, counts the enabled filterbank channels and sets the mode flags. Only when
 * TrMode ends up true does it go on to run channel selection, channel rates, detector setup,
 * consistency checks, gain-calculation setup and fading setup, in that order. These steps share
 * two arrays that Assemble allocates, chIndex and channelRateKHz, and they also read back flags
 * that earlier steps wrote into trPs. An unsupported combination ends in an exception, and by then
 * trPs may already be partly written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.Parameters;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Stateless holder of static methods, so every result goes into the
    /// TransientReductionParameterSet passed in. The _2eN constants below are powers of two (2^8,
    /// 2^9, 2^12, 2^16) used as divisors to store values as fixed-point counts.
    /// </summary>
    internal class TransientReductionModule
    {
        /// <summary>
        /// Scaling factor
        /// </summary>
        private const double _2e8 = 256.0;

        /// <summary>
        /// Set in SetDetectorParameters from the AGC compression ratio: 1 gives AGCOff, and 2, 2.5,
        /// 3 and 3.5 give the matching members. It is read only to pick one Eta coefficient set.
        /// </summary>
        private enum AgcSetting { AGCOff, AGC3_5, AGC3, AGC2_5, AGC2 };

        /// <summary>
        /// Scaling factor
        /// </summary>
        private const double _2e9 = 512.0;

        /// <summary>
        /// Scaling factor
        /// </summary>
        private const double _2e12 = 4096.0;

        /// <summary>
        /// Scaling factor
        /// </summary>
        private const double _2e16 = 65536.0;

        /// <summary>
        /// Constant
        /// </summary>
        private const double delta = 0.95;

        #region Methods

        #region Public Methods

        /// <summary>
        /// Assembles object
        /// </summary>
        /// <param name="trMd">Transient Redcution Metadata</param>
        /// <param name="agcMd">AGC metadata</param>
        /// <param name="nrMd">NR metadata</param>
        /// <param name="internals">Program Bank Internals</param>
        /// <param name="agcRcPs">AGC parameter set</param>
        /// <param name="trPs">TR parameter set</param>
        /// <param name="fbPs">Filterbank Parameter Set</param>
        /// <param name="nrPs">NR Parameter Set</param>
        /// <param name="envPs">Envelopes parameter set</param>
        internal static void Assemble(TransientReductionMetadata trMd, AutomaticGainControlMetadata agcMd, NoiseReductionMetadata nrMd,
                                     ProgramBankInternals internals, AgcRcParameterSet agcRcPs,
                                     TransientReductionParameterSet trPs, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs,
                                     EnvelopeCalculationParameterSet envPs)
        {
            // Gain corresponding to AGC gain on the input side
            double gain;
            // Slot u of chIndex holds the filterbank channel (0 to 11) that TR slot u reads.
            // SetChSel fills it, and every later step indexes per-channel parameters through it.
            int[] chIndex = new int[6]; //chIndex contains Channel Indices of used filterbands
            // One rate per filterbank channel. DetermineChannelRate fills it before
            // SetDetectorParameters and SetGainCalculationParameters read it through chIndex.
            double[] channelRateKHz = new double[12]; // channel rates in KHz
            // Only the first entry of the AGC gain lookup table is used to rebuild the gain that
            // CheckConditions compares with 1.0.
            int gainLookupTableInDB = agcRcPs.GainLookupTable.Get()[0];
            // Remainder modulo 8 selects a power-of-two range; for example, an entry of 20 gives
            // 4.
            int lookupIndex1 = gainLookupTableInDB % 8;
            // Quotient by 8, truncated toward zero, counts steps within that range; an entry of 20
            // gives 2.
            int lookupIndex2 = (int)(gainLookupTableInDB / 8.0);

            // A zero remainder makes the gain a multiple of 1/32. For example, 16 gives 2 *
            // 0.03125 = 0.0625, and 256 gives exactly 1.0.
            if (lookupIndex1 == 0) {
                gain = lookupIndex2 * 0.03125;
            }
            else {
                // Otherwise the gain is 2^(r-1) plus q steps of 2^(r-6). For example, 20 gives 8 +
                // 2 * 0.25 = 8.5, and an entry of 1 gives exactly 1.0.
                gain = Math.Pow(2,lookupIndex1 - 1) + lookupIndex2 * Math.Pow(2,lookupIndex1 - 6);
            }
            // Counts enabled channels anywhere in the 12-band filterbank. The count alone, not the
            // channel positions, later picks the mode check, the influence weights, the
            // specific-weight pattern and the Eta coefficients.
            int activeChannels = 0; // number of active filter bands
            for (int i = 0; i < 12; i++)
            {
                // Each of the 12 enable flags is read, so the count ranges from 0 to 12.
                if (fbPs.EnableChannels[i].Get()) activeChannels++;
            }
            // Runs first and for every mode, so that Off clears TrMode, Indicator and
            // GainApplicationMode. In TransientReduction mode with 7 or fewer channels it clears
            // them and then throws.
            SetGeneralBehaviour(trMd.OperationMode, trPs, activeChannels);
            // When TrMode is false after that call, every other TR parameter keeps its previous
            // value.
            if (!trPs.TrMode.Get()) return;
            // Must precede every later step, because each of them reads chIndex.
            SetChSel(trPs, fbPs, chIndex);
            // Fills channelRateKHz, which the detector step and the gain-calculation step both
            // need.
            DetermineChannelRate(fbPs, nrPs, envPs, channelRateKHz);
            // Writes Alpha, InfluenceWeights, IsSpecificWeight, Eta and ChHighestSamplRate. It
            // throws for a channel count outside 8 to 12, which is where onset and high-level
            // modes with too few channels fail.
            SetDetectorParameters(trPs, internals, agcMd.CompressionRatio, nrMd.GainMin, activeChannels, chIndex, trMd.DetectorSensitivity, channelRateKHz);
            // Must follow SetDetectorParameters because it reads IsSpecificWeight. It validates
            // only TransientReduction mode, and when it throws, the earlier trPs writes stay in
            // place.
            CheckConditions(trMd, nrMd, internals, fbPs, nrPs, trPs, chIndex, agcMd.CompressionRatio, gain);
            // Writes GainLowerBound, which SetFadingParameter reads, so these two calls must stay
            // in this order.
            SetGainCalculationParameters(trPs, trMd, internals, chIndex, channelRateKHz);
            // Last step: derives MinGain, MaxGain and Cnt from GainLowerBound and the fading mode.
            SetFadingParameter(trPs, trMd.FadingMode);
        }

        /// <summary>
        /// Checks conditions
        /// </summary>
        /// <param name="trMd">Transient Reduction Metadata</param>
        /// <param name="nrMd">NR Metadata</param>
        /// <param name="internals">Program bank internals</param>
        /// <param name="fbPs">Filterbank Parameter Set</param>
        /// <param name="nrPs">NR Parameter Set</param>
        /// <param name="trPs">TR Parameter Set</param>
        /// <param name="chIndex">Channel index</param>
        /// <param name="agcCompressionRatio">AGC compression ratio</param>
        /// <param name="gain">gain</param>
        private static void CheckConditions(TransientReductionMetadata trMd, NoiseReductionMetadata nrMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, TransientReductionParameterSet trPs,
                                            int[] chIndex, double agcCompressionRatio, double gain)
        {
            // Throws on the first violated rule. The rules cover the AGC ratio and gain, equal
            // group delay across TR channels, active NR in each TR channel, enabled channels
            // packed from channel 0, and non-decreasing band centres. The comparer is built with
            // the double machine epsilon as its relative tolerance.
            FloatComparer comparer = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);
            // Onset and high-level modes skip every check below.
            if (trMd.OperationMode != TrOperationMode.TransientReduction) return;
            // A 1:1 ratio is accepted only together with a decoded gain of 1.0. Any other ratio
            // must be one of the four that SetDetectorParameters has Alpha and Eta tables for.
            if (comparer.Equal(agcCompressionRatio, 1.0))
            {

                // The gain must lie within 1e-7 of 1.0; lookup entries 1 and 256 both decode to
                // exactly 1.0.
                if (comparer.Greater(Math.Abs(gain - 1.0), 1e-7))
                {
                    throw new ArgumentException("Tr::checkConditions(): AGC compression ratio is 1:1 and used AGC gain != 1.0. Hence transient reduction is not possible at the moment.");
                }

            }
            else if (comparer.NotEqual(agcCompressionRatio, 2.0) &&
                     comparer.NotEqual(agcCompressionRatio, 2.5) &&
                     comparer.NotEqual(agcCompressionRatio, 3.0) &&
                     comparer.NotEqual(agcCompressionRatio, 3.5))
            {

                throw new ArgumentException("AGC compression ratio is not 1:2, 1:2.5, 1:3 or 1:3.5. Hence transient reduction is not possible at the moment");
            }

            // Check for signal delay
            double[] delayCheck = new double[6];
            // One counter is shared by the four check loops below; each loop resets it.
            int u;

            // Counts the TR slots that sit on an enabled channel and have a specific weight. Their
            // delays are packed into delayCheck[0] to delayCheck[delayCount - 1].
            int delayCount = 0;
            for (u = 0; u < 6; u++)
            {
                if (fbPs.EnableChannels[chIndex[u]].Get() && trPs.IsSpecificWeight[u].Get())
                {
                    // Delay value: kernel length minus one plus the configured delay, multiplied
                    // by DSFactor + 1. For example, kernel 16, delay 2 and DSFactor 1 give 17 * 2
                    // = 34.
                    delayCheck[delayCount] = ((fbPs.KernelLength[chIndex[u]].Get() - 1) + fbPs.Delay[chIndex[u]].Get()) * (fbPs.DSFactor[chIndex[u]].Get() + 1);
                    // Only downsampled channels get the extra 1.5 + 1.5 * (DSFactor + 1) term; the
                    // example above becomes 34 + 4.5 = 38.5.
                    if (fbPs.DSFactor[chIndex[u]].Get() > 0)
                    {
                        delayCheck[delayCount] += 1.5 + 1.5 * (fbPs.DSFactor[chIndex[u]].Get() + 1);
                    }
                    // Only channels 0 to 5 are tested for NR with split enabled.
                    if (chIndex[u] < 6 && nrPs.NrEnabled[chIndex[u]].Get() && nrPs.SrSplitEnabled[chIndex[u]].Get())
                    {
                        // When NR with split is enabled, the value from the filterbank terms is
                        // replaced by (L - 1) * (N + 1) * (DSFactor + 1), not added to it.
                        delayCheck[delayCount] = (nrPs.L[chIndex[u]] - 1) * (nrPs.N[chIndex[u]].Get() + 1) * (fbPs.DSFactor[chIndex[u]].Get() + 1);
                    }
                    delayCount++;
                }
            }
            // Every collected delay must compare equal to the first one; with zero or one
            // collected delays this loop does nothing.
            for (u = 1; u < delayCount; u++)
            {
                if (comparer.NotEqual(delayCheck[u], delayCheck[0]))
                {
                    throw new InvalidOperationException("Group delay of TR channels is not equal. Hence transient reduction is not possible");
                }
            }

            // Check for active NR
            for (u = 0; u < 6; u++)
            {
                // Uses the same slot filter as the delay loop, so slots without a specific weight
                // are not checked.
                if (fbPs.EnableChannels[chIndex[u]].Get() && trPs.IsSpecificWeight[u].Get())
                {
                    // Each such slot needs NR enabled, NR Mode set and all three GainMin entries
                    // negative. A GainMin of zero fails even when NR is on.
                    if (!(nrPs.NrEnabled[chIndex[u]].Get() && nrPs.Mode[chIndex[u]].Get() && nrMd.GainMin[0] < 0 && nrMd.GainMin[1] < 0 && nrMd.GainMin[2] < 0))
                    {
                        throw new InvalidOperationException("NR is turned off or NR gain is not applied in a TR channel. Hence transient reduction is not possible");
                    }
                }
            }

            // Check channel arrangement (active only at upper part of the filterbank)
            bool check = true;
            // Enabled channels must form one run starting at channel 0. Once a disabled channel is
            // seen, any later enabled channel throws, so the pattern on, on, off, on fails at
            // channel 3.
            for (u = 0; u < 12; u++)
            {
                if (!fbPs.EnableChannels[u].Get())
                {
                    // The flag is never set back to true, so every channel after the first
                    // disabled one must also be disabled.
                    check = false;
                }
                else if (!check)
                {
                    throw new ArgumentException("Inactive channels must be arrange at the highest possible channels. Hence transient reduction is not possible.");
                }
            }
            // FDown + FUp is twice a band's midpoint. Each enabled channel from 1 upward must have
            // a sum at least as large as the previous channel's, so equal centres pass.
            for (u = 0; u < 11; u++)
            {
                // A disabled channel u + 1 is not compared, so after the packing check above only
                // the enabled run is tested.
                if (fbPs.EnableChannels[u + 1].Get() && internals.FDown_Hz[u] + internals.FUp_Hz[u] > internals.FDown_Hz[u + 1] + internals.FUp_Hz[u + 1])
                {
                    throw new ArgumentException("Center frequencies are not rising. Hence transient reduction is not possible.");
                }
            }
        }

        /// <summary>
        /// Sets the general behaviour of TR Parameter Set
        /// </summary>
        /// <param name="mode">TR Operation Mode</param>
        /// <param name="trPs">TR Parameter Set</param>
        /// <param name="activeChannels">Active channels</param>
        private static void SetGeneralBehaviour(TrOperationMode mode, TransientReductionParameterSet trPs, int activeChannels)
        {
            // Maps the operation mode to TrMode, Indicator and GainApplicationMode for all six
            // slots. A mode value not listed here leaves all three unchanged.
            switch (mode)
            {
                case TrOperationMode.Off:
                    // Off clears TrMode, so Assemble stops right after this call.
                    trPs.TrMode.Set(false);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(0);
                        trPs.GainApplicationMode[i].Set(false);
                    }
                    break;
                case TrOperationMode.TransientReduction:
                    // TransientReduction needs at least 8 enabled channels. Below that, all flags
                    // are cleared before the throw, so a caller that catches the exception finds
                    // TR switched off.
                    if (activeChannels > 7)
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
                        trPs.TrMode.Set(false);
                        for (int i = 0; i < 6; i++)
                        {
                            trPs.Indicator[i].Set(0);
                            trPs.GainApplicationMode[i].Set(false);
                        }
                        // Thrown only after the flags are cleared, which is why Assemble calls
                        // this method before its TrMode test.
                        throw new ArgumentException("Too few channels, TR not possible");
                    }
                    break;
                case TrOperationMode.OnsetEnhancement:
                    // Onset and high-level modes set TrMode with no channel-count check here;
                    // SetDetectorParameters rejects counts below 8 later.
                    trPs.TrMode.Set(true);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(0);
                        trPs.GainApplicationMode[i].Set(false);
                    }
                    break;
                // The suppression variants differ from the enhancement variants only in
                // GainApplicationMode being true. Indicator is 0 for the onset modes and 2 for the
                // high-level modes.
                case TrOperationMode.OnsetSuppression:
                    trPs.TrMode.Set(true);
                    for (int i = 0; i < 6; i++)
                    {
                        trPs.Indicator[i].Set(0);
                        trPs.GainApplicationMode[i].Set(true);
                    }
                    break;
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
        /// Sets the channel selection
        /// </summary>
        /// <param name="trPs">TR Parameter Set</param>
        /// <param name="fbPs">Filterbank Parameter Set</param>
        /// <param name="chIndex">Channel index</param>
        private static void SetChSel(TransientReductionParameterSet trPs, FilterBankParameterSet fbPs, int[] chIndex)
        {
            // First filterbank partition
            for (int i = 0; i < 6; i++) chIndex[i] = i + 6;

            // TR UsedFilterbands with channel enabling
            trPs.UsedFilterbands[0].Set(true);
            // Slots 0 to 5 start on channels 6 to 11. UsedFilterbands 0 to 2 follow the enable
            // flags of channels 9 to 11, and a disabled one of those is replaced by the channel
            // six below it. With channels 0 to 9 enabled, chIndex becomes 6, 7, 8, 9, 4, 5 and
            // UsedFilterbands becomes true, false, false.
            trPs.UsedFilterbands[1].Set(true);
            trPs.UsedFilterbands[2].Set(true);
            // Slots 0 to 2 are never swapped, so channels 6 to 8 stay selected even if disabled;
            // IsSpecificWeight decides later whether those slots count.
            if (!fbPs.EnableChannels[9].Get())
            {
                trPs.UsedFilterbands[0].Set(false);
                chIndex[3] = 3; // Channel 9 in filterbank bank is not enabled
            }
            if (!fbPs.EnableChannels[10].Get())
            {
                trPs.UsedFilterbands[1].Set(false);
                chIndex[4] = 4; // Channel 10 in filterbank bank is not enabled
            }
            if (!fbPs.EnableChannels[11].Get())
            {
                trPs.UsedFilterbands[2].Set(false);
                chIndex[5] = 5; // Channel 11 in filterbank bank is not enabled
            }
        }

        /// <summary>
        /// Determines channel rate
        /// </summary>
        /// <param name="fbPs">Filterbank Parameter Set</param>
        /// <param name="nrPs">NR Parameter Set</param>
        /// <param name="envPs">Envelopes Parameter set</param>
        /// <param name="channelRateKHz">Channel rate in kilohertz</param>
        private static void DetermineChannelRate(FilterBankParameterSet fbPs, NoiseReductionParameterSet nrPs, EnvelopeCalculationParameterSet envPs, double[] channelRateKHz)
        {
            // For each channel the rate is 20.0 divided by (DSFactor + 1) * (filterbank
            // UpdateRatesQ + 1) * (envelope UpdateRates + 1). The NR UpdateRates + 1 factor is
            // included only where NR is enabled. Example: DSFactor 1, UpdateRatesQ 0, envelope
            // rate 1 and NR off give 20 / 4 = 5.0.
            for (int i = 0; i < 12; i++)
            {
                // Integer product; the division below is done in double because 20.0 is a double.
                int ratio = (fbPs.DSFactor[i].Get() + 1) * (fbPs.UpdateRatesQ[i].Get() + 1) * (envPs.UpdateRates[i].Get() + 1);
                if (nrPs.NrEnabled[i].Get()) ratio *= nrPs.UpdateRates[i].Get() + 1;
                channelRateKHz[i] = 20.0 / ratio;
            }
        }

        /// <summary>
        /// Sets the detector parameters
        /// </summary>
        /// <param name="trPs">TR Parameter Set</param>
        /// <param name="internals">Program bank internals</param>
        /// <param name="agcCompressionRatio">AGC compression ratio</param>
        /// <param name="nrGainMin">NR min gain</param>
        /// <param name="activeChannels">Active channels</param>
        /// <param name="chIndex">Channel Index</param>
        /// <param name="detectorSensitivity">Detector sensitivity</param>
        /// <param name="channelRateKHz">Channel rate in kilohertz</param>
        private static void SetDetectorParameters(TransientReductionParameterSet trPs, ProgramBankInternals internals, double agcCompressionRatio,
                                                  int[] nrGainMin, int activeChannels, int[] chIndex, uint detectorSensitivity, double[] channelRateKHz)
        {
            // Alpha and the AgcSetting come from the AGC ratio. InfluenceWeights and
            // IsSpecificWeight come from the active-channel count. Eta comes from a fitted linear
            // formula over band frequencies, and ChHighestSamplRate from the rates of the specific
            // slots. Throws for a ratio other than 1, 2, 2.5, 3 or 3.5, for a channel count
            // outside 8 to 12, and for an NR gain-minimum triple outside the three tabulated ones.
            int i;
            FloatComparer comparer = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);
            AgcSetting agc;

            // Alpha
            // The following values have been calculated by using the exact AGC gains in a spreadsheet.
            if (comparer.Equal(agcCompressionRatio, 1.0))
            {
                // Alpha is stored as a count over 2^16; for example, 240 / 65536 ≈ 0.00366 for
                // ratio 2.
                trPs.Alpha.Set(255.0 / _2e16);
                agc = AgcSetting.AGCOff;
            }
            else if (comparer.Equal(agcCompressionRatio, 2.0))
            {
                trPs.Alpha.Set(240.0 / _2e16);
                agc = AgcSetting.AGC2;
            }
            else if (comparer.Equal(agcCompressionRatio, 2.5))
            {
                trPs.Alpha.Set(110.0 / _2e16);
                agc = AgcSetting.AGC2_5;
            }
            else if (comparer.Equal(agcCompressionRatio, 3.0))
            {
                trPs.Alpha.Set(34.0 / _2e16);
                agc = AgcSetting.AGC3;
            }
            else if (comparer.Equal(agcCompressionRatio, 3.5))
            {
                trPs.Alpha.Set(41.0 / _2e16);
                agc = AgcSetting.AGC3_5;
            }
            else
            {
                // This method runs before CheckConditions in Assemble, so this is where an
                // unsupported ratio first fails, in any mode.
                throw new ArgumentOutOfRangeException("agcCompressionRatio");
            }

            // Influence weights
            switch (activeChannels)
            {
                // Weights are counts over 512, so 255 gives about 0.498 and 2 about 0.0039. Every
                // 0.0 entry falls on a slot that the switch below marks as not specific.
                case 8:
                    trPs.InfluenceWeights[0].Set(255.0 / _2e9);
                    trPs.InfluenceWeights[1].Set(2.0 / _2e9);
                    trPs.InfluenceWeights[2].Set(0.0);
                    trPs.InfluenceWeights[3].Set(0.0);
                    trPs.InfluenceWeights[4].Set(2.0 / _2e9);
                    trPs.InfluenceWeights[5].Set(2.0 / _2e9);
                    break;
                case 9:
                    trPs.InfluenceWeights[0].Set(253.0 / _2e9);
                    trPs.InfluenceWeights[1].Set(252.0 / _2e9);
                    trPs.InfluenceWeights[2].Set(3.0 / _2e9);
                    trPs.InfluenceWeights[3].Set(0.0);
                    trPs.InfluenceWeights[4].Set(0.0);
                    trPs.InfluenceWeights[5].Set(3.0 / _2e9);
                    break;
                case 10:
                    trPs.InfluenceWeights[0].Set(255.0 / _2e9);
                    trPs.InfluenceWeights[1].Set(255.0 / _2e9);
                    trPs.InfluenceWeights[2].Set(255.0 / _2e9);
                    trPs.InfluenceWeights[3].Set(6.0 / _2e9);
                    trPs.InfluenceWeights[4].Set(0.0);
                    trPs.InfluenceWeights[5].Set(1.0 / _2e9);
                    break;
                case 11:
                    trPs.InfluenceWeights[0].Set(251.0 / _2e9);
                    trPs.InfluenceWeights[1].Set(248.0 / _2e9);
                    trPs.InfluenceWeights[2].Set(245.0 / _2e9);
                    trPs.InfluenceWeights[3].Set(4.0 / _2e9);
                    trPs.InfluenceWeights[4].Set(3.0 / _2e9);
                    trPs.InfluenceWeights[5].Set(3.0 / _2e9);
                    break;
                case 12:
                    trPs.InfluenceWeights[0].Set(253.0 / _2e9);
                    trPs.InfluenceWeights[1].Set(252.0 / _2e9);
                    trPs.InfluenceWeights[2].Set(249.0 / _2e9);
                    trPs.InfluenceWeights[3].Set(248.0 / _2e9);
                    trPs.InfluenceWeights[4].Set(3.0 / _2e9);
                    trPs.InfluenceWeights[5].Set(3.0 / _2e9);
                    break;
                default:
                    // Counts outside 8 to 12 end here, which covers onset and high-level modes
                    // that SetGeneralBehaviour let through.
                    throw new ArgumentOutOfRangeException("activeChannels");
            }

            // All six slots start as specific. The switch then clears slots 2 and 3 for 8
            // channels, slots 3 and 4 for 9 channels, and slot 4 for 10 channels.
            for (i = 0; i < 6; i++) trPs.IsSpecificWeight[i].Set(true);
            switch (activeChannels)
            {
                case 11:
                case 12:
                    break;
                case 10:
                    trPs.IsSpecificWeight[4].Set(false);
                    break;
                case 9:
                    trPs.IsSpecificWeight[4].Set(false);
                    trPs.IsSpecificWeight[3].Set(false);
                    break;
                case 8:
                    trPs.IsSpecificWeight[2].Set(false);
                    trPs.IsSpecificWeight[3].Set(false);
                    break;
                default:
                    throw new ArgumentException("Number of active channels < 8. TR turned off? TODO after optimization.");
            }

            // Eta
            // = cnst + b1 * fc_min + b2 * fc_max + b3 * fc_adj1 + b4 * fc_adj2 + b5 * fc_max(Q) + b6 * fc_adj1(Q) + b7 * fc_adj2(Q)
            if (comparer.Equal(agcCompressionRatio, 1.0))
            {
                // With the AGC off, Eta is the fixed value 255 / 4096 (about 0.0623), and the NR
                // gain minima are not consulted.
                trPs.Eta.Set(255.0 / _2e12);
            }
            else
            {
                // b[0] to b[6] multiply fcs[0] to fcs[6], and b[7] is the constant term. The set
                // is chosen by the NR gain-minimum triple, then the channel count, then the AGC
                // setting. This branch excludes ratio 1, so agc is always one of the four handled
                // settings and all eight entries are assigned.
                double[] b = new double[8]; // fit parameters

                // First table: all three NR minimum gains are -6.
                if ((nrGainMin[0] == -6) && (nrGainMin[1] == -6) && (nrGainMin[2] == -6))
                {
                    switch (activeChannels)
                    {
                        // With 8 channels, slots 2 and 3 are not specific, so fcs[3] and fcs[4]
                        // stay 0; the matching b[3] and b[4] are 0 in every 8-channel set.
                        case 8:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.2792014489682;
                                b[1] = 0.2216876417288;
                                b[2] = -0.0008458883513;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = 0.8896347294689;
                                b[6] = -0.6959156157368;
                                b[7] = -114.7405304597244;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.0507420470956;
                                b[1] = 0.1536977934235;
                                b[2] = -0.0255717511846;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = 0.3017387946299;
                                b[6] = -0.3058156725616;
                                b[7] = 58.6032604746738;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.0706028251342;
                                b[1] = 0.1305772332153;
                                b[2] = -0.0442120399418;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = -0.0385244130848;
                                b[6] = -0.0827008084933;
                                b[7] = 119.4488590386475;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0531789119094;
                                b[1] = 0.0922538371738;
                                b[2] = -0.031592516697;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = -0.0258992776426;
                                b[6] = -0.0616998387589;
                                b[7] = 78.7743743027464;
                            }
                            break;
                        // With 9 channels, slots 3 and 4 are not specific; b[4] and b[5] are 0 in
                        // every 9-channel set.
                        case 9:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = 0.1144360958591;
                                b[1] = -0.1571305825743;
                                b[2] = 0.2481355423151;
                                b[3] = -0.0772756368427;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.0906433347536;
                                b[7] = -57.459177515232;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = 0.1081614155526;
                                b[1] = -0.0142244196137;
                                b[2] = 0.1317589678141;
                                b[3] = -0.0509318405759;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1493021946293;
                                b[7] = 33.0910818657135;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.0901154956583;
                                b[1] = 0.0326371104677;
                                b[2] = 0.0685252330416;
                                b[3] = -0.0320553573819;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1406833465647;
                                b[7] = 62.4527001366859;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0670079615518;
                                b[1] = 0.0493842110194;
                                b[2] = 0.0339982377999;
                                b[3] = -0.0206125044006;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1169377150007;
                                b[7] = 25.1871405871662;
                            }
                            break;
                        // With 10 channels, slot 4 is not specific; b[5] is 0 in every 10-channel
                        // set.
                        case 10:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.180340437489;
                                b[1] = -1.1576637293598;
                                b[2] = 0.7541061203573;
                                b[3] = -0.1924733622086;
                                b[4] = 0.0092566357823;
                                b[5] = 0.0;
                                b[6] = 0.8065602872633;
                                b[7] = 50.0108610387414;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = 0.0115992585371;
                                b[1] = -0.5201602746032;
                                b[2] = 0.3738501382875;
                                b[3] = -0.0528876058433;
                                b[4] = -0.0205191609053;
                                b[5] = 0.0;
                                b[6] = 0.2386083906868;
                                b[7] = 90.586551648749;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.0513795956887;
                                b[1] = -0.2338631888901;
                                b[2] = 0.1906387026164;
                                b[3] = -0.0255406366847;
                                b[4] = -0.0136865965547;
                                b[5] = 0.0;
                                b[6] = 0.0566304377831;
                                b[7] = 98.730201645904;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0223748369134;
                                b[1] = -0.2045720074344;
                                b[2] = 0.1688553286916;
                                b[3] = -0.0394228581438;
                                b[4] = -0.003774730362;
                                b[5] = 0.0;
                                b[6] = 0.0740456589445;
                                b[7] = 53.5165822762517;
                            }
                            break;
                        case 11:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.2870230712136;
                                b[1] = -0.4912389174384;
                                b[2] = 0.6156789775216;
                                b[3] = -0.5512480855572;
                                b[4] = 0.068465904908;
                                b[5] = 0.0909520754825;
                                b[6] = 0.6746153427322;
                                b[7] = -99.2106374728097;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.0893491626139;
                                b[1] = -0.456942479319;
                                b[2] = 0.4222417296866;
                                b[3] = -0.2145979418571;
                                b[4] = -0.0049755448803;
                                b[5] = 0.0418149176023;
                                b[6] = 0.3854375476169;
                                b[7] = 35.7669671216081;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = -0.0621963805351;
                                b[1] = 0.1104800584466;
                                b[2] = -0.1385040418122;
                                b[3] = 0.1712331495887;
                                b[4] = -0.1841288357303;
                                b[5] = 0.0692607519016;
                                b[6] = 0.0775274493768;
                                b[7] = 114.4201885493571;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = -0.1039343225638;
                                b[1] = -0.0938919535219;
                                b[2] = -0.0349429228076;
                                b[3] = 0.1951006803819;
                                b[4] = -0.2233170149689;
                                b[5] = 0.0762234337196;
                                b[6] = 0.2103989580169;
                                b[7] = 88.4864147085982;
                            }
                            break;
                        case 12:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.072294413364;
                                b[1] = -0.5753433770518;
                                b[2] = 1.8204557547141;
                                b[3] = -1.8980076697874;
                                b[4] = 1.265975404136;
                                b[5] = -0.6770287997015;
                                b[6] = 0.1849243593762;
                                b[7] = -46.0700279897156;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.0858390003463;
                                b[1] = -0.2413686508445;
                                b[2] = 1.0054603470479;
                                b[3] = -1.1265758455845;
                                b[4] = 0.8034488094916;
                                b[5] = -0.4475323840934;
                                b[6] = 0.121530993108;
                                b[7] = 49.838623172177;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = -0.0869775314645;
                                b[1] = -0.0110122738689;
                                b[2] = 0.4073742920676;
                                b[3] = -0.5170910866722;
                                b[4] = 0.3852197199537;
                                b[5] = -0.2146219555272;
                                b[6] = 0.0579912939167;
                                b[7] = 63.722318869481;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = -0.0837010051939;
                                b[1] = 0.0098002512584;
                                b[2] = 0.3331260013838;
                                b[3] = -0.4465876028623;
                                b[4] = 0.3526654930651;
                                b[5] = -0.2059043284579;
                                b[6] = 0.055597778387;
                                b[7] = 26.7472746071707;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("activeChannels");
                    }
                }
                else if (((nrGainMin[0] == -12) || (nrGainMin[0] == -6)) && (nrGainMin[1] == -12) && (nrGainMin[2] == -10))
                {
                    switch (activeChannels)
                    {
                        case 8:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.3642821515957;
                                b[1] = 0.2504006831523;
                                b[2] = -0.0019237570193;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = 1.0350592817378;
                                b[6] = -0.7904945327909;
                                b[7] = -129.9207818166375;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.0491448082258;
                                b[1] = 0.126115808504;
                                b[2] = -0.0162613117536;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = 0.2963278775943;
                                b[6] = -0.2786384892377;
                                b[7] = 48.3147849575974;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.091436749401;
                                b[1] = 0.1553079972809;
                                b[2] = -0.0535073397771;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = -0.0801121689337;
                                b[6] = -0.0795181675643;
                                b[7] = 117.8321481134355;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0802907710763;
                                b[1] = 0.0992663406385;
                                b[2] = -0.0372905869596;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = -0.0870147529344;
                                b[6] = -0.0305496016592;
                                b[7] = 78.6952051423771;
                            }
                            break;
                        case 9:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = 0.1260637621893;
                                b[1] = -0.1014242644246;
                                b[2] = 0.2219568536411;
                                b[3] = -0.0725765906176;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1408375153015;
                                b[7] = -49.3612539577472;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = 0.1103756324141;
                                b[1] = -0.0164043288471;
                                b[2] = 0.1409433321914;
                                b[3] = -0.0541725660851;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1575563712123;
                                b[7] = 36.3107439370702;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.0885629294426;
                                b[1] = 0.0021873847333;
                                b[2] = 0.0958720449915;
                                b[3] = -0.0388990814299;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.130227828342;
                                b[7] = 59.3870065858377;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0720824263623;
                                b[1] = 0.0469244735179;
                                b[2] = 0.0426762979104;
                                b[3] = -0.0232285910877;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1260876369359;
                                b[7] = 23.3977361075177;
                            }
                            break;
                        case 10:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.2012009117789;
                                b[1] = -1.2329878000999;
                                b[2] = 0.8410501226881;
                                b[3] = -0.2450178231458;
                                b[4] = 0.0229522449561;
                                b[5] = 0.0;
                                b[6] = 0.8519453867752;
                                b[7] = 47.0920167942386;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = 0.0210557921688;
                                b[1] = -0.5389943389821;
                                b[2] = 0.3795419882289;
                                b[3] = -0.0356321954838;
                                b[4] = -0.0282748127675;
                                b[5] = 0.0;
                                b[6] = 0.2323883620931;
                                b[7] = 87.6285607634969;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.0852074257329;
                                b[1] = -0.2489649095049;
                                b[2] = 0.2578022991089;
                                b[3] = -0.0527615018426;
                                b[4] = -0.0127421768176;
                                b[5] = 0.0;
                                b[6] = -0.0042455576059;
                                b[7] = 95.2381474889168;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0497208357303;
                                b[1] = -0.1353650450539;
                                b[2] = 0.1350824142374;
                                b[3] = -0.0223972406602;
                                b[4] = -0.0090035466717;
                                b[5] = 0.0;
                                b[6] = -0.0016076925302;
                                b[7] = 52.7911271556158;
                            }
                            break;
                        case 11:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.3946093044411;
                                b[1] = 0.071134451267;
                                b[2] = 0.1677355026826;
                                b[3] = -0.3811918997076;
                                b[4] = -0.065270217336;
                                b[5] = 0.1516941906403;
                                b[6] = 0.5644295390268;
                                b[7] = -90.3554150162336;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.1719367572253;
                                b[1] = 0.7098581300984;
                                b[2] = -0.7641477455779;
                                b[3] = 0.5654522146717;
                                b[4] = -0.4977911707482;
                                b[5] = 0.1980574012643;
                                b[6] = 0.0494465532107;
                                b[7] = 43.7995965272413;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = -0.0532116615453;
                                b[1] = 0.2137436435978;
                                b[2] = -0.2091146152874;
                                b[3] = 0.1767177229406;
                                b[4] = -0.1561269490422;
                                b[5] = 0.0590956391576;
                                b[6] = 0.0119415629398;
                                b[7] = 96.9846077945699;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = -0.1043185841837;
                                b[1] = -0.170172865476;
                                b[2] = 0.0575015742979;
                                b[3] = 0.1368671839005;
                                b[4] = -0.2000713256709;
                                b[5] = 0.0729798685662;
                                b[6] = 0.2336256634571;
                                b[7] = 78.8013112369795;
                            }
                            break;
                        case 12:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.0310279889752;
                                b[1] = -0.749354448039;
                                b[2] = 2.0561838968797;
                                b[3] = -2.0305848969908;
                                b[4] = 1.3083175784474;
                                b[5] = -0.7049206332146;
                                b[6] = 0.1985641556844;
                                b[7] = -51.0955526533376;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.058728795675;
                                b[1] = -0.3469309849885;
                                b[2] = 1.1539700764446;
                                b[3] = -1.2150208784534;
                                b[4] = 0.8108713588751;
                                b[5] = -0.4347283329854;
                                b[6] = 0.1196880929794;
                                b[7] = 42.2457861776632;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = -0.0748962517328;
                                b[1] = -0.0413350574218;
                                b[2] = 0.4186493340959;
                                b[3] = -0.5043717293313;
                                b[4] = 0.3734942056575;
                                b[5] = -0.209005723368;
                                b[6] = 0.0579175823759;
                                b[7] = 55.0685885470257;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = -0.0671234980621;
                                b[1] = -0.0582108840575;
                                b[2] = 0.4393277076992;
                                b[3] = -0.5327342403339;
                                b[4] = 0.3977569754793;
                                b[5] = -0.2252903799713;
                                b[6] = 0.0618570399653;
                                b[7] = 19.5413438864114;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("activeChannels");
                    }
                }
                else if ((nrGainMin[0] == -16) && (nrGainMin[1] == -16) && (nrGainMin[2] == -14))
                {
                    switch (activeChannels)
                    {
                        case 8:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.4012174844502;
                                b[1] = 0.1864252370612;
                                b[2] = 0.0301469690098;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = 1.1531052038206;
                                b[6] = -0.8196567542998;
                                b[7] = -173.0418533352534;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.0639204676179;
                                b[1] = 0.1772614637923;
                                b[2] = -0.0322096163459;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = 0.3159412462277;
                                b[6] = -0.3272026672785;
                                b[7] = 46.0458833703172;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.1029862317023;
                                b[1] = 0.1665810051832;
                                b[2] = -0.0587420158625;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = -0.105024349836;
                                b[6] = -0.0719003993996;
                                b[7] = 119.5118013447709;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0883134760636;
                                b[1] = 0.1206519124517;
                                b[2] = -0.0439740277036;
                                b[3] = 0.0;
                                b[4] = 0.0;
                                b[5] = -0.0998072522448;
                                b[6] = -0.0401252017999;
                                b[7] = 74.904055484118;
                            }
                            break;
                        case 9:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = 0.1237141771436;
                                b[1] = -0.1408342182715;
                                b[2] = 0.262348813621;
                                b[3] = -0.0820095635243;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1326467772032;
                                b[7] = -71.1917814323738;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = 0.124004671658;
                                b[1] = -0.0329491781418;
                                b[2] = 0.1765016609637;
                                b[3] = -0.0654603910607;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1798535147905;
                                b[7] = 24.9305649523963;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.1133921390164;
                                b[1] = 0.0233183599656;
                                b[2] = 0.1125059624267;
                                b[3] = -0.0470861197382;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1839411052489;
                                b[7] = 54.2266998627029;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0941491931873;
                                b[1] = 0.0493197810389;
                                b[2] = 0.0662818010817;
                                b[3] = -0.031845646057;
                                b[4] = 0.0;
                                b[5] = 0.0;
                                b[6] = -0.1642796961868;
                                b[7] = 17.2224447479462;
                            }
                            break;
                        case 10:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.2479192311607;
                                b[1] = -1.256063528227;
                                b[2] = 0.874490096381;
                                b[3] = -0.2930429872177;
                                b[4] = 0.0435785193021;
                                b[5] = 0.0;
                                b[6] = 0.9105248364169;
                                b[7] = 26.9357357782886;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = 0.0682049477494;
                                b[1] = -0.4061948175822;
                                b[2] = 0.3456326410215;
                                b[3] = -0.0451602260991;
                                b[4] = -0.0234243482169;
                                b[5] = 0.0;
                                b[6] = 0.0892271406399;
                                b[7] = 80.0556129233285;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.061206839941;
                                b[1] = -0.3710086956558;
                                b[2] = 0.4005210141802;
                                b[3] = -0.1341041322471;
                                b[4] = 0.0042355701299;
                                b[5] = 0.0;
                                b[6] = 0.0610002355586;
                                b[7] = 104.0508882870915;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0701541439237;
                                b[1] = -0.1243355909597;
                                b[2] = 0.1982992139634;
                                b[3] = -0.0848013283601;
                                b[4] = 0.008560237453;
                                b[5] = 0.0;
                                b[6] = -0.0495389094832;
                                b[7] = 51.9763072789357;
                            }
                            break;
                        case 11:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = -0.4628413178546;
                                b[1] = -1.8297967773078;
                                b[2] = 1.237355203887;
                                b[3] = -0.2009464291454;
                                b[4] = -0.3082452051528;
                                b[5] = 0.1729742183565;
                                b[6] = 1.4574680478423;
                                b[7] = -25.7936442564113;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = -0.2824170564838;
                                b[1] = -1.8038565788732;
                                b[2] = 1.4350977806273;
                                b[3] = -0.5241069087846;
                                b[4] = -0.0290057707934;
                                b[5] = 0.0789645735253;
                                b[6] = 1.186847562504;
                                b[7] = 29.8881110175296;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = -0.109686057644;
                                b[1] = 0.5875547593915;
                                b[2] = -0.5043974925565;
                                b[3] = 0.2360240691653;
                                b[4] = -0.1602937086516;
                                b[5] = 0.0709128335978;
                                b[6] = -0.0820132858684;
                                b[7] = 85.0580474855301;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = -0.0820853319988;
                                b[1] = -0.0836082759328;
                                b[2] = 0.0710374869933;
                                b[3] = 0.0984813331191;
                                b[4] = -0.1950296566573;
                                b[5] = 0.0789323873396;
                                b[6] = 0.1417600878101;
                                b[7] = 63.6116924588303;
                            }
                            break;
                        case 12:
                            if (agc == AgcSetting.AGC2)
                            {
                                b[0] = 0.1336093174621;
                                b[1] = -1.4527795223691;
                                b[2] = 3.1016418355848;
                                b[3] = -2.7328095479814;
                                b[4] = 1.5376720874373;
                                b[5] = -0.7660344017106;
                                b[6] = 0.2225441981552;
                                b[7] = -76.3850953506755;
                            }
                            else if (agc == AgcSetting.AGC2_5)
                            {
                                b[0] = 0.0691447685849;
                                b[1] = -0.8742404117675;
                                b[2] = 1.9229859416089;
                                b[3] = -1.7502865501965;
                                b[4] = 1.0281581942733;
                                b[5] = -0.5119476641225;
                                b[6] = 0.1444116213795;
                                b[7] = 18.9581873583432;
                            }
                            else if (agc == AgcSetting.AGC3)
                            {
                                b[0] = 0.0624430759796;
                                b[1] = -0.6214579781417;
                                b[2] = 1.3040397153326;
                                b[3] = -1.1556529353118;
                                b[4] = 0.657698676538;
                                b[5] = -0.3067504630947;
                                b[6] = 0.0847869245751;
                                b[7] = 25.9778866391194;
                            }
                            else if (agc == AgcSetting.AGC3_5)
                            {
                                b[0] = 0.0871732606649;
                                b[1] = -0.6066051832115;
                                b[2] = 1.1874343065608;
                                b[3] = -1.0328786218841;
                                b[4] = 0.5628378216017;
                                b[5] = -0.2411423577179;
                                b[6] = 0.0627777637533;
                                b[7] = -8.3106143278625;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("activeChannels");
                    }
                }
                else
                {
                    throw new ArgumentException("Wrong NR setting: minimum gain values out of range!");
                }

                // Calculation of true center frequencies
                double[] filt = new double[12];
                // Each entry is the geometric mean of a band's upper edge and the next band's
                // lower edge; for example, FUp 1210 and next FDown 1000 give 1100. The last band
                // uses its own upper edge.
                for (i = 0; i < 11; i++)
                {
                    filt[i] = Math.Sqrt(internals.FDown_Hz[i + 1] * internals.FUp_Hz[i]);
                }
                filt[11] = internals.FUp_Hz[11];
                // fcMin starts at 10000, so the first specific slot's lower edge replaces it
                // unless that edge is larger; fcMax starts at 0.
                uint fcMin = 10000;
                uint fcMax = 0;
                int fcMaxIndex = 0;
                // fcs[0] ends up as the lowest lower edge among specific slots, and fcs[1] to
                // fcs[6] hold the per-slot frequencies. Non-specific slots stay 0 and so add
                // nothing to the sum.
                uint[] fcs = new uint[7];
                for (i = 0; i < 6; i++)
                {
                    if (trPs.IsSpecificWeight[i].Get())
                    {
                        fcMin = Math.Min(fcMin, internals.FDown_Hz[chIndex[i]]);
                        if (fcMax < internals.FUp_Hz[chIndex[i]])
                        {
                            fcMax = internals.FUp_Hz[chIndex[i]];
                            // A strict comparison keeps the first slot on a tie. fcMaxIndex is an
                            // fcs position (slot + 1), not a channel number.
                            fcMaxIndex = i + 1;
                        }
                        // The cast to uint truncates, so 1100.9 becomes 1100.
                        fcs[i + 1] = (uint)filt[chIndex[i]];
                    }
                }
                fcs[0] = fcMin;
                // The entry of the band with the highest upper edge is overwritten with that edge
                // instead of its geometric-mean frequency.
                fcs[fcMaxIndex] = fcMax;

                // The sum starts from the constant term b[7].
                double y = b[7];
                for (i = 0; i < 7; i++) y += b[i] * fcs[i];
                // Sensitivity 1 raises the value by 5 percent before rounding; other sensitivities
                // leave it unchanged.
                if (detectorSensitivity == 1) y *= 1.05;

                // Math.Round defaults to round-half-to-even, so 100.5 becomes 100 and 101.5
                // becomes 102. The result is clamped to 0 to 255 and stored as a count over 4096.
                y = Math.Min(255, Math.Max(0, Math.Round(y))) / _2e12;
                trPs.Eta.Set(y);
            }

            // Choosing smallest and highest sample rates
            double fsMin = 20001;
            // fsMin starts at 20001, so any rate of 20 or less replaces it. The index 13 is
            // overwritten as soon as one slot is specific.
            int fsMinIndex = 13;
            double fsMax = 0;
            int fsMaxIndex = 13;
            for (i = 0; i < 6; i++)
            {
                if (trPs.IsSpecificWeight[i].Get())
                {
                    // Strict comparisons keep the first slot among equal rates. The stored indices
                    // are TR slot numbers 0 to 5, not filterbank channels.
                    if (comparer.Greater(fsMin, channelRateKHz[chIndex[i]]))
                    {
                        fsMin = channelRateKHz[chIndex[i]];
                        fsMinIndex = i;
                    }
                    if (comparer.Less(fsMax, channelRateKHz[chIndex[i]]))
                    {
                        fsMax = channelRateKHz[chIndex[i]];
                        fsMaxIndex = i;
                    }
                }
            }
            // Sensitivity 0 selects the slowest specific slot; 1 and every other value select the
            // fastest.
            switch (detectorSensitivity)
            {
                case 1:
                    trPs.ChHighestSamplRate.Set(fsMaxIndex);
                    break;
                case 0:
                    trPs.ChHighestSamplRate.Set(fsMinIndex);
                    break;
                default:
                    trPs.ChHighestSamplRate.Set(fsMaxIndex);
                    break;
            }
        }

        /// <summary>
        /// Sets gain calculation parameters
        /// </summary>
        /// <param name="trPs">TR Parameter Set</param>
        /// <param name="trMd">TR Metadata.</param>
        /// <param name="internals">Program bank internals</param>
        /// <param name="chIndex">Channel index</param>
        /// <param name="channelRateKHz">Channel rate in kHz</param>
        private static void SetGainCalculationParameters(TransientReductionParameterSet trPs, TransientReductionMetadata trMd, ProgramBankInternals internals,
                                                         int[] chIndex, double[] channelRateKHz)
        {
            // Attack Coefficient
            // For the time being a fixed attack  time of 50 ms is chosen
            trPs.AttackCoefficient.Set(1.0 / 1024.0);

            // Compute InfluenceScale(s) by means of a nearest neighbourhood interpolation at the filter midfrequencies
            int i;
            // SuppressionExtend 1 selects the deeper bound 0.125 and the higher influence table. 0
            // and every other value select 0.25 with the lower table. The six vi entries are
            // influence levels at the six DefaultCenterFrequencies, interpolated at each specific
            // slot's band midpoint. All vi values are multiples of 1/256.
            double[] vi = new double[6];
            switch (trMd.SuppressionExtend)
            {
                case 0:
                    trPs.GainLowerBound.Set(0.25);
                    vi[0] = 0.03125;
                    vi[1] = 0.0390625;
                    vi[2] = 0.046875;
                    vi[3] = 0.0625;
                    vi[4] = 0.078125;
                    vi[5] = 0.09375;
                    break;
                case 1:
                    trPs.GainLowerBound.Set(0.125);
                    vi[0] = 0.0390625;
                    vi[1] = 0.046875;
                    vi[2] = 0.0546875;
                    vi[3] = 0.0703125;
                    vi[4] = 0.0859375;
                    vi[5] = 0.1015625;
                    break;
                default:
                    trPs.GainLowerBound.Set(0.25);
                    vi[0] = 0.03125;
                    vi[1] = 0.0390625;
                    vi[2] = 0.046875;
                    vi[3] = 0.0625;
                    vi[4] = 0.078125;
                    vi[5] = 0.09375;
                    break;
            }

            // v and y are packed, so entry n belongs to the n-th specific slot, not to slot n. The
            // loop after the interpolation walks the slots in the same order to unpack them.
            int[] v = new int[6];
            int n = 0; // specific weights count
            double[] y = new double[6];
            for (i = 0; i < 6; i++)
            {
                if (trPs.IsSpecificWeight[i].Get())
                {
                    // The band midpoint is truncated to an int; for example, edges 1000 and 1251
                    // give 1125.
                    v[n] = (int)(0.5 * (internals.FDown_Hz[chIndex[i]] + internals.FUp_Hz[chIndex[i]]));
                    n++;
                }
                // All six y entries are cleared, but the interpolation writes only the first n.
                y[i] = 0.0;
            }

            // Needs DefaultCenterFrequencies to hold at least six ascending, distinct values that
            // pair with vi.
            LinearInterpolation(AsicConstants.TransientReduction.DefaultCenterFrequencies, vi, 6, v, y, n);
            n = 0;
            for (i = 0; i < 6; i++)
            {
                if (trPs.IsSpecificWeight[i].Get())
                {
                    // Floored to a multiple of 1/256 and clamped to 0 to 255/256; for example,
                    // 0.05 gives floor(12.8) = 12, so 0.046875.
                    trPs.InfluenceScale[i].Set(Math.Min(255, Math.Max(0, Math.Floor(_2e8 * y[n]))) / _2e8);
                    n++;
                }
                else
                {
                    // Non-specific slots get an influence scale of 0.
                    trPs.InfluenceScale[i].Set(0.0);
                }
            }

            // Release coefficients are set for all six slots, including non-specific ones, so
            // every chIndex entry must be a valid channel.
            for (i = 0; i < 6; i++)
            {
                // (1 - 0.95) / (1 - GainLowerBound) is raised to the power 1 / (rate in kHz * time
                // in ms). Example: bound 0.25, 5 kHz and 100 ms give 0.0667^(1/500) ≈ 0.9946, and
                // 8192 * 0.0054 ≈ 44.25 floors to 44.
                double temp2 = Math.Floor(8192.0 * (1.0 - Math.Pow((1.0 - delta) / (1.0 - trPs.GainLowerBound.Get()), 1.0 / (channelRateKHz[chIndex[i]] * trMd.SuppressionTimeInMs))));
                // Clamped to 0 to 255 and stored over 8192, so 44 gives about 0.00537. A
                // suppression time of 0 makes the exponent infinite and the power 0, which yields
                // 255 / 8192.
                trPs.ReleaseCoefficient[i].Set((1.0 / 8192.0) * Math.Max(0, Math.Min(255, temp2)));
            }
        }

        /// <summary>
        /// Sets fading parameters
        /// </summary>
        /// <param name="trPs">TR Parameter Set</param>
        /// <param name="fadingMode">Fading mode</param>
        private static void SetFadingParameter(TransientReductionParameterSet trPs, uint fadingMode)
        {
            // Reads the GainLowerBound written by SetGainCalculationParameters, so this method
            // must run after it.
            double gainLowerBound = trPs.GainLowerBound.Get();
            double gainUpperBound = 1.0;

            // Additional linear fading parameters of the gain from gmax (top) to gmin (bottom)
            trPs.MinGain.Set(Math.Floor(128.0 * gainLowerBound) / 128.0);
            // Both gains are floored to multiples of 1/128; 0.25, 0.125 and 1.0 stay exact.
            trPs.MaxGain.Set(Math.Floor(128.0 * gainUpperBound) / 128.0);
            double releaseTime;
            // Fading modes 0 to 4 pick time factors 1, 3, 6, 9 and 15. Mode 5 writes the 4080 cap
            // directly. Any other value throws after MinGain and MaxGain have already been
            // written.
            switch (fadingMode)
            {
                case 0:
                    releaseTime = 1.0;
                    break;
                case 1:
                    releaseTime = 3.0;
                    break;
                case 2:
                    releaseTime = 6.0;
                    break;
                case 3:
                    releaseTime = 9.0;
                    break;
                case 4:
                    releaseTime = 15.0;
                    break;
                case 5:
                    trPs.Cnt.Set(4080.0); // Maximum release time of 4080 ms
                    return;  // Exit here since release time has been calculated already
                default:
                    throw new ArgumentOutOfRangeException("fadingMode");
            }
            // Count = factor * 20000 / (128 * (1 - bound)), floored to a multiple of 16 and capped
            // at 4080. Example: mode 1 with bound 0.25 gives 60000 / 96 = 625, and 625 / 16 =
            // 39.06 floors to 39, so 624; mode 4 with bound 0.25 gives 3125, so 3120.
            trPs.Cnt.Set(Math.Min(4080, 16 * Math.Floor(releaseTime * 20000 / (128 * (gainUpperBound - gainLowerBound)) / 16)));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Piecewise-linear interpolation of N points x over Ni knots (xi, yi), writing y[0] to
        /// y[N-1]. For each x it finds the first knot from index 1 with x ≤ knot and uses the
        /// segment ending there. Points below xi[0] are therefore extrapolated from the first
        /// segment. Knots must be ascending and distinct, and Ni must be at least 2. Example: knots
        /// 1000 → 0.03125 and 2000 → 0.0390625 give 1500 → 0.03515625.
        /// </summary>
        private static void LinearInterpolation(IReadOnlyList<int> xi, double[] yi, int Ni, int[] x, double[] y, int N)
        {
            double k = 0;
            bool found = false;
            for (int j = 0; j < N; j++)
            {
                found = false;
                // The search starts at index 1 because each segment uses knot i - 1 as its left
                // end.
                for (int i = 1; i < Ni; i++)
                {
                    if (x[j] <= xi[i])
                    {
                        k = (yi[i] - yi[i - 1]) / (xi[i] - xi[i - 1]);
                        // A point equal to knot i gets exactly yi[i], because the slope is
                        // multiplied by zero.
                        y[j] = k * (x[j] - xi[i]) + yi[i];
                        found = true;
                        break;
                    }
                }
                if (!found) // Entered value was greater than the max frequency from the list
                {
                    // Uses the slope of the last two knots, continuing that segment past the final
                    // knot.
                    k = (yi[Ni - 1] - yi[Ni - 2]) / (xi[Ni - 1] - xi[Ni - 2]);
                    y[j] = k * (x[j] - xi[Ni - 1]) + yi[Ni - 1];
                }
            }
        }

        #endregion

        #endregion
    }
}
