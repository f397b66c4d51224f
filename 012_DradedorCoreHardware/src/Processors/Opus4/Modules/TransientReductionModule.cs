/*
 * Turns transient-reduction, AGC and noise-reduction metadata, together with the filter-bank,
 * noise-reduction and envelope parameter sets, into the transient-reduction parameter set for a
 * 12-channel filter bank. Assemble is the entry point: it derives an AGC gain from the gain lookup
 * table, counts enabled channels, lets the operation mode set the basic switches, and returns
 * early when that leaves TrMode false. Otherwise it maps six TR slots to filter-bank channels,
 * computes a rate per channel, then fills detector, gain and fading parameters in a fixed order.
 * The order matters because later steps read values earlier ones wrote into trPs: CheckConditions
 * reads IsSpecificWeight set by SetDetectorParameters, and SetFadingParameter reads GainLowerBound
 * set by SetGainCalculationParameters. Invalid combinations end in exceptions, often after part of
 * trPs has already been written.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    using System;

    using Dradedor.Core.Utility.Common;

    /// <summary>
    /// Every shown member is static, so the only state that outlives a call to Assemble is what
    /// gets written into the parameter sets passed in.
    /// </summary>
    internal class TransientReductionModule
    {
        /// <summary>
        /// Serves as the upper clamp (as _2e8 - 1 = 255) on the release coefficient numerator in
        /// SetGainCalculationParameters.
        /// </summary>
        private const double _2e8 = 256.0;
        private const double _2e9 = 512.0;
        private const double _2e12 = 4096.0;

        private const double _2e16 = 65536.0;

        /// <summary>
        /// Enters the release coefficient formula only as (1 - delta) = 0.05, divided by (1 -
        /// GainLowerBound); changing it shifts every ReleaseCoefficient at once.
        /// </summary>
        private const double delta = 0.95;

        /// <summary>
        /// The two scratch arrays below are shared by reference between the helper calls: SetChSel
        /// fills chIndex and DetermineChannelRate fills channelRateKHz before any later step reads
        /// them. All per-channel parameter arrays are indexed up to 11, and the TR arrays up to 5,
        /// so the parameter sets must provide at least 12 and 6 entries respectively.
        /// </summary>
        internal static void Assemble(
            Metadata.TransientReductionMetadata trMd,
            Metadata.AutomaticGainControlMetadata agcMd,
            Metadata.NoiseReductionMetadata nrMd,
            ProgramBankInternals internals,
            ParameterSets.AgcRcParameterSet agcRcPs,
            ParameterSets.TransientReductionParameterSet trPs,
            ParameterSets.FilterBankParameterSet fbPs,
            ParameterSets.NoiseReductionParameterSet nrPs,
            ParameterSets.EnvelopeCalculationParameterSet envPs)
        {
            // chIndex maps each of the six TR slots to a filter-bank channel number;
            // channelRateKHz holds one rate per filter-bank channel, indexed by that channel
            // number.
            int[] chIndex = new int[6];
            double[] channelRateKHz = new double[12];

            // Only entry 0 of the lookup table is used; its low three bits (mod 8) act as an
            // exponent selector and the rest (div 8) as a mantissa.
            int gainIndex = agcRcPs.GainLookupTable.Get()[0];
            int gainModulo8 = gainIndex % 8;
            // The cast truncates toward zero, so for non-negative indices this equals integer
            // division by 8.
            int gainDiv8 = (int)(gainIndex / 8.0);

            double gain;
            // Worked values: index 8 gives mod 0, div 1, so 1 * 0.03125 = 0.03125; index 9 gives
            // 2^0 + 1 * 2^-5 = 1.03125; index 1 gives 2^0 + 0 = 1.0, and index 256 gives 32 *
            // 0.03125 = 1.0. The result is only consulted by CheckConditions when the compression
            // ratio is 1.
            if (gainModulo8 == 0)
            {
                gain = (double)gainDiv8 * 0.03125;
            }
            else
            {
                gain = Math.Pow(2, gainModulo8 - 1) + (gainDiv8 * Math.Pow(2, gainModulo8 - 6));
            }

            // Counts every enabled channel wherever it sits; contiguity from channel 0 is only
            // enforced later, by CheckConditions, and only in TransientReduction mode.
            int activeChannels = 0;
            for (int k = 0; k < 12; k++)
            {
                if (fbPs.EnableChannels[k].Get())
                {
                    activeChannels++;
                }
            }

            // This must run before the TrMode test because it is what sets TrMode for every known
            // mode; for a mode it does not recognise, TrMode keeps whatever value trPs already
            // held. It throws for TransientReduction with fewer than 8 enabled channels.
            SetGeneralBehaviour(trMd.OperationMode, trPs, activeChannels);

            // TR not active?
            if (!trPs.TrMode.Get())
            {
                // Exit
                return;
            }

            // From here on chIndex is valid; every later step reads filter-bank and NR data
            // through it rather than by slot number.
            SetChSel(trPs, fbPs, chIndex);

            // Rates are computed for all 12 channels, enabled or not, so later lookups through
            // chIndex never read an unfilled entry.
            DetermineChannelRate(fbPs, nrPs, envPs, channelRateKHz);

            // Throws unless the channel count is 8 to 12 and the compression ratio is one of five
            // supported values, so any mode that leaves TrMode true, onset and high-level modes
            // included, needs 8 to 12 enabled channels. It also writes IsSpecificWeight, which
            // every following step uses to decide which slots take part.
            SetDetectorParameters(trPs, internals, agcMd.CompressionRatio, nrMd.GainMin, activeChannels, chIndex, trMd.DetectorSensitivity, channelRateKHz);

            // Validation runs after the detector parameters are written, so when it throws, Alpha,
            // InfluenceWeights, IsSpecificWeight and Eta are already set on trPs.
            CheckConditions(trMd, nrMd, internals, fbPs, nrPs, trPs, chIndex, agcMd.CompressionRatio, gain);

            // Writes GainLowerBound, which SetFadingParameter reads next; reversing these two
            // calls would make the fading values use a stale lower bound.
            SetGainCalculationParameters(trPs, trMd, internals, chIndex, channelRateKHz);

            SetFadingParameter(trPs, trMd.FadingMode);
        }

        /// <summary>
        /// Writes nothing and only throws; callers rely on it to reject settings under which the
        /// detector and gain values computed around it would not apply. The channel checks read
        /// IsSpecificWeight, so it must be called after SetDetectorParameters.
        /// </summary>
        private static void CheckConditions(
            Metadata.TransientReductionMetadata trMd,
            Metadata.NoiseReductionMetadata nrMd,
            ProgramBankInternals internals,
            ParameterSets.FilterBankParameterSet fbPs,
            ParameterSets.NoiseReductionParameterSet nrPs,
            ParameterSets.TransientReductionParameterSet trPs,
            int[] chIndex,
            double agcCompressionRatio,
            double gain)
        {
            // FloatComparer supplies the tolerance for the ratio and group-delay comparisons, so
            // values such as 2.5 match even with small representation error.
            FloatComparer fc = new FloatComparer();

            if (trMd.OperationMode != Metadata.TrOperationMode.TransientReduction)
            {
                // No checks, since TR is not actually in use
                return;
            }

            // Precondition check AGC and NR
            if (fc.Equal(agcCompressionRatio, 1.0))
            {
                // With a 1:1 ratio the gain derived from the lookup table in Assemble must lie
                // within 1e-7 of 1.0, for example index 1 or 256.
                if (fc.Greater(Math.Abs(gain - 1), 1e-7))
                {
                    throw new ArgumentException("Tr::checkConditions(): AGC compression ratio is 1:1 and used AGC gain != 1.0. Hence transient reduction is not possible at the moment.");
                }
            }
            else if (fc.NotEqual(agcCompressionRatio, 2.0) &&
                     fc.NotEqual(agcCompressionRatio, 2.5) &&
                     fc.NotEqual(agcCompressionRatio, 3.0) &&
                     fc.NotEqual(agcCompressionRatio, 3.5))
            {
                // Only ratios 1, 2, 2.5, 3 and 3.5 pass, the same set SetDetectorParameters maps
                // to an Alpha value.
                throw new ArgumentException("AGC compression ratio is not 1:2, 1:2.5, 1:3 or 1:3.5. Hence transient reduction is not possible at the moment");
            }

            // groupDelay is filled compactly, one entry per selected slot in slot order; only the
            // first groupDelaySize entries are meaningful.
            double[] groupDelay = new double[6];
            int counter;

            int groupDelaySize = 0;
            for (counter = 0; counter < 6; counter++)
            {
                // A slot contributes only when its mapped filter-bank channel is enabled and the
                // slot is flagged in IsSpecificWeight.
                if (fbPs.EnableChannels[chIndex[counter]].Get() && trPs.IsSpecificWeight[counter].Get())
                {
                    // Example: kernel length 32, delay 0, DSFactor 1 gives (31 + 0) * 2 = 62;
                    // because DSFactor > 0 the next step adds 1.5 + 1.5 * 2 = 4.5, giving 66.5.
                    groupDelay[groupDelaySize] = ((fbPs.KernelLength[chIndex[counter]].Get() - 1) + fbPs.Delay[chIndex[counter]].Get()) * (fbPs.DSFactor[chIndex[counter]].Get() + 1);

                    if (fbPs.DSFactor[chIndex[counter]].Get() > 0)
                    {
                        groupDelay[groupDelaySize] += 1.5 + 1.5 * (fbPs.DSFactor[chIndex[counter]].Get() + 1);
                    }

                    // chIndex is below 6 only for the fallback channels 3 to 5 chosen by SetChSel.
                    // For those, active NR with SrSplit replaces the value above with (L - 1) * (N
                    // + 1) * (DSFactor + 1); for example L = 4, N = 1, DSFactor = 1 gives 3 * 2 *
                    // 2 = 12.
                    if (chIndex[counter] < 6 && nrPs.NrEnabled[chIndex[counter]].Get() && nrPs.SrSplitEnabled[chIndex[counter]].Get())
                    {
                        groupDelay[groupDelaySize] = ((nrPs.L[chIndex[counter]] - 1) * (nrPs.N[chIndex[counter]].Get() + 1) * (fbPs.DSFactor[chIndex[counter]].Get() + 1));
                    }

                    groupDelaySize++;
                }
            }

            // Every selected slot must match slot 0 within FloatComparer tolerance; with zero or
            // one selected slot this loop does nothing.
            for (counter = 1; counter < groupDelaySize; counter++)
            {
                if (fc.NotEqual(groupDelay[counter], groupDelay[0]))
                {
                    throw new InvalidOperationException("Group delay of TR channels is not equal. Hence transient reduction is not possible");
                }
            }

            for (counter = 0; counter < 6; counter++)
            {
                if (fbPs.EnableChannels[chIndex[counter]].Get() && trPs.IsSpecificWeight[counter].Get())
                {
                    // Each selected slot needs NR enabled with its Mode flag set. The GainMin test
                    // is independent of the slot: any of the first three NR minimum gains being
                    // zero or positive fails it, as long as at least one slot is selected.
                    if (!nrPs.NrEnabled[chIndex[counter]].Get() || !nrPs.Mode[chIndex[counter]].Get()
                        || nrMd.GainMin[0] >= 0 || nrMd.GainMin[1] >= 0 || nrMd.GainMin[2] >= 0)
                    {
                        throw new InvalidOperationException("NR is turned off or NR gain is not applied in a TR channel. Hence transient reduction is not possible");
                    }
                }
            }

            // ok turns false at the first disabled channel, and any enabled channel after that
            // throws. For example, enables T, T, F, T throw at channel 3, while T, T, F, F pass.
            bool ok = true;
            for (int k = 0; k < 12; k++)
            {
                if (!fbPs.EnableChannels[k].Get())
                {
                    ok = false;
                }
                else if (!ok)
                {
                    throw new ArgumentException("Inactive channels must be arrange at the highest possible channels. Hence transient reduction is not possible.");
                }
            }

            for (int k = 0; k < 11; k++)
            {
                // FDown + FUp is twice the centre frequency, so this requires non-decreasing
                // centres, with equal neighbours allowed. Pairs whose upper channel is disabled
                // are skipped, which exempts the disabled tail already checked above.
                if (fbPs.EnableChannels[k + 1].Get() && internals.FDown_Hz[k] + internals.FUp_Hz[k] > internals.FDown_Hz[k + 1] + internals.FUp_Hz[k + 1])
                {
                    throw new ArgumentException("Center frequencies are not rising. Hence transient reduction is not possible.");
                }
            }
        }

        private static void SetGeneralBehaviour(Metadata.TrOperationMode mode, ParameterSets.TransientReductionParameterSet trPs, int activeChannels)
        {
            // Resulting switches per mode: Off gives TrMode false, Indicator 0,
            // GainApplicationMode false; TransientReduction gives true, 1, true; OnsetEnhancement
            // gives true, 0, false; OnsetSuppression gives true, 0, true; HighLevelEnhancement
            // gives true, 2, false; HighLevelSuppression gives true, 2, true. Indicator and
            // GainApplicationMode are written identically for all six slots, and an unrecognised
            // mode writes nothing at all.
            switch (mode)
            {
                // Obviously toggle switch trMode
                case Metadata.TrOperationMode.Off:
                    {
                        trPs.TrMode.Set(false);
                        for (int k = 0; k < 6; k++)
                        {
                            trPs.Indicator[k].Set(0);
                            trPs.GainApplicationMode[k].Set(false);
                        }

                        break;
                    }

                // Transient Reduction
                case Metadata.TrOperationMode.TransientReduction:
                    {
                        // TransientReduction needs at least 8 enabled channels; otherwise the
                        // switches are first reset to the Off state and then the exception is
                        // thrown, so a caller that catches it finds TR disabled rather than
                        // half-configured.
                        if (activeChannels > 7)
                        {
                            trPs.TrMode.Set(true);
                            for (int k = 0; k < 6; k++)
                            {
                                trPs.Indicator[k].Set(1);
                                trPs.GainApplicationMode[k].Set(true);
                            }
                        }
                        else
                        {
                            trPs.TrMode.Set(false);
                            for (int k = 0; k < 6; k++)
                            {
                                trPs.Indicator[k].Set(0);
                                trPs.GainApplicationMode[k].Set(false);
                            }

                            throw new ArgumentException("Too few channels, TR not possible");
                        }

                        break;
                    }

                // Onset
                case Metadata.TrOperationMode.OnsetEnhancement:
                    {
                        trPs.TrMode.Set(true);
                        for (int k = 0; k < 6; k++)
                        {
                            trPs.Indicator[k].Set(0);
                            trPs.GainApplicationMode[k].Set(false);
                        }

                        break;
                    }

                // Onset
                case Metadata.TrOperationMode.OnsetSuppression:
                    {
                        trPs.TrMode.Set(true);
                        for (int k = 0; k < 6; k++)
                        {
                            trPs.Indicator[k].Set(0);
                            trPs.GainApplicationMode[k].Set(true);
                        }

                        break;
                    }

                // HighLevel
                case Metadata.TrOperationMode.HighLevelEnhancement:
                    {
                        trPs.TrMode.Set(true);
                        for (int k = 0; k < 6; k++)
                        {
                            trPs.Indicator[k].Set(2);
                            trPs.GainApplicationMode[k].Set(false);
                        }

                        break;
                    }

                // HighLevel
                case Metadata.TrOperationMode.HighLevelSuppression:
                    {
                        trPs.TrMode.Set(true);
                        for (int k = 0; k < 6; k++)
                        {
                            trPs.Indicator[k].Set(2);
                            trPs.GainApplicationMode[k].Set(true);
                        }

                        break;
                    }

                // Invalid modes
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Slots 0 to 5 default to channels 6 to 11. Slots 3, 4 and 5 fall back to channels 3, 4
        /// and 5 when channels 9, 10 and 11 are disabled, and UsedFilterbands[0..2] record whether
        /// the upper channel was kept. Example with channels 0 to 9 enabled: chIndex becomes {6, 7,
        /// 8, 9, 4, 5} and UsedFilterbands becomes {true, false, false}. Slots 0 to 2 always map to
        /// channels 6 to 8, even when those are disabled.
        /// </summary>
        private static void SetChSel(ParameterSets.TransientReductionParameterSet trPs, ParameterSets.FilterBankParameterSet fbPs, int[] chIndex)
        {
            for (int k = 0; k < 6; k++)
            {
                chIndex[k] = k + 6;
            }

            // All three flags start true, so after the checks each one reflects only the current
            // enable state and not a value left over from an earlier call.
            trPs.UsedFilterbands[0].Set(true);
            trPs.UsedFilterbands[1].Set(true);
            trPs.UsedFilterbands[2].Set(true);

            if (!fbPs.EnableChannels[9].Get())
            {
                trPs.UsedFilterbands[0].Set(false);
                chIndex[3] = 3;
            }

            if (!fbPs.EnableChannels[10].Get())
            {
                trPs.UsedFilterbands[1].Set(false);
                chIndex[4] = 4;
            }

            if (!fbPs.EnableChannels[11].Get())
            {
                trPs.UsedFilterbands[2].Set(false);
                chIndex[5] = 5;
            }
        }

        /// <summary>
        /// Each channel's rate is 20.0 divided by the product of its decimation and update factors.
        /// Each stored factor is used plus one, so a stored 0 means a factor of 1. Example:
        /// DSFactor 1, UpdateRatesQ 0, envelope UpdateRates 1 and NR off give i = 2 * 1 * 2 = 4 and
        /// a rate of 5.0.
        /// </summary>
        private static void DetermineChannelRate(ParameterSets.FilterBankParameterSet fbPs, ParameterSets.NoiseReductionParameterSet nrPs, ParameterSets.EnvelopeCalculationParameterSet envPs, double[] channelRateKHz)
        {
            // Compute channel sampling rates for all channels
            for (int k = 0; k < 12; k++)
            {
                int i = (fbPs.DSFactor[k].Get() + 1) * (fbPs.UpdateRatesQ[k].Get() + 1) * (envPs.UpdateRates[k].Get() + 1);

                // The NR update rate only slows the channel when NR is enabled on it; for the
                // example above, an NR UpdateRates of 1 would double i to 8 and halve the rate to
                // 2.5.
                if (nrPs.NrEnabled[k].Get())
                {
                    i *= (nrPs.UpdateRates[k].Get() + 1);
                }

                channelRateKHz[k] = 20.0 / i;
            }
        }

        /// <summary>
        /// Produces five groups of outputs: Alpha from the compression ratio, InfluenceWeights and
        /// IsSpecificWeight from the channel count, Eta from the ratio, the NR minimum-gain triple,
        /// the channel count and the slot frequencies, and ChHighestSamplRate from the slot rates.
        /// It throws ArgumentOutOfRangeException for a ratio outside the five supported values or a
        /// count outside 8 to 12, before IsSpecificWeight is touched.
        /// </summary>
        private static void SetDetectorParameters(ParameterSets.TransientReductionParameterSet trPs, ProgramBankInternals internals, double agcCompressionRatio, int[] nrGainMin, int activeChannels, int[] chIndex, uint detectorSensitivity, double[] channelRateKHz)
        {
            int k;
            FloatComparer fc = new FloatComparer();
            // setting records which of the four ratios above 1 matched; below, it picks the
            // coefficient row for Eta within each NR and channel-count table.
            Common.AgcSetting setting;

            // Set detector coefficients depending on agc settings
            if (fc.Equal(agcCompressionRatio, 1.0))
            {
                // 2.000496828556061e-4/0.0515;
                trPs.Alpha.Set(0.0038909912109375);
                setting = Common.AgcSetting.AGCOff;
            }
            else if (fc.Equal(agcCompressionRatio, 2.0))
            {
                // 2.000496828556061e-4 / 0.0546;
                trPs.Alpha.Set(0.003662109375);
                setting = Common.AgcSetting.AGC2;
            }
            else if (fc.Equal(agcCompressionRatio, 2.5))
            {
                trPs.Alpha.Set(0.001678466796875);
                setting = Common.AgcSetting.AGC2_5;
            }
            else if (fc.Equal(agcCompressionRatio, 3.0))
            {
                trPs.Alpha.Set(0.000518798828125);
                setting = Common.AgcSetting.AGC3;
            }
            else if (fc.Equal(agcCompressionRatio, 3.5))
            {
                trPs.Alpha.Set(0.0006256103515625);
                setting = Common.AgcSetting.AGC3_5;
            }
            else
            {
                throw new ArgumentOutOfRangeException("agcCompressionRatio");
            }

            // Each count from 8 to 12 has its own fixed set of six weights, written to all six
            // slots whether or not the slot is selected later.
            switch (activeChannels)
            {
                // Weighting for 8 active channels
                case 8:
                    trPs.InfluenceWeights[0].Set(0.498046875);                     // (255/512)
                    trPs.InfluenceWeights[1].Set(0.00390625);
                    trPs.InfluenceWeights[2].Set(0);
                    trPs.InfluenceWeights[3].Set(0);
                    trPs.InfluenceWeights[4].Set(0.00390625);
                    trPs.InfluenceWeights[5].Set(0.00390625);
                    break;

                // Weighting for 9 active channels
                case 9:
                    trPs.InfluenceWeights[0].Set(0.494140625);
                    trPs.InfluenceWeights[1].Set(0.4921875);
                    trPs.InfluenceWeights[2].Set(0.005859375);
                    trPs.InfluenceWeights[3].Set(0);
                    trPs.InfluenceWeights[4].Set(0);
                    trPs.InfluenceWeights[5].Set(0.005859375);
                    break;

                // Weighting for 10 active channels
                case 10:
                    trPs.InfluenceWeights[0].Set(0.498046875);
                    trPs.InfluenceWeights[1].Set(0.498046875);
                    trPs.InfluenceWeights[2].Set(0.498046875);
                    trPs.InfluenceWeights[3].Set(0.01171875);
                    trPs.InfluenceWeights[4].Set(0);
                    trPs.InfluenceWeights[5].Set(0.001953125);
                    break;

                // Weighting for 11 active channels
                case 11:
                    trPs.InfluenceWeights[0].Set(0.490234375);
                    trPs.InfluenceWeights[1].Set(0.484375);
                    trPs.InfluenceWeights[2].Set(0.478515625);
                    trPs.InfluenceWeights[3].Set(0.0078125);
                    trPs.InfluenceWeights[4].Set(0.005859375);
                    trPs.InfluenceWeights[5].Set(0.005859375);
                    break;

                // Weighting for 12 active channels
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

            // All slots start selected; the next switch deselects slots by count. With enabled
            // channels 0 to n-1 and the chIndex from SetChSel, the remaining slots always map to
            // enabled channels. For 8 channels, chIndex {6, 7, 8, 3, 4, 5} loses slots 2 and 3,
            // leaving channels 6, 7, 4, 5. For 9, slots 3 and 4 go, leaving 6, 7, 8, 5. For 10,
            // slot 4 goes, leaving 6, 7, 8, 9, 5. For 11 and 12 all six stay.
            for (k = 0; k < 6; k++)
            {
                trPs.IsSpecificWeight[k].Set(true);
            }

            switch (activeChannels)
            {
                // for active channels < 12
                case 10:
                    trPs.IsSpecificWeight[4].Set(false);
                    // After deselecting, counts 8 to 10 jump into the shared Eta computation under
                    // case 11 and 12.
                    goto case 11;

                case 9:
                    trPs.IsSpecificWeight[4].Set(false);
                    trPs.IsSpecificWeight[3].Set(false);
                    goto case 11;

                case 8:
                    trPs.IsSpecificWeight[2].Set(false);
                    trPs.IsSpecificWeight[3].Set(false);
                    goto case 11;

                default:
                    throw new ArgumentException("Number of active channels < 8. TR turned off? TODO after optimization.");

                case 11:
                case 12:
                    // With a 1:1 ratio Eta is a fixed value and no coefficient table or frequency
                    // data is used.
                    if (fc.Equal(agcCompressionRatio, 1.0))
                    {
                        trPs.Eta.Set(0.062255859375); // (255/4096);
                    }
                    else
                    {
                        // c[0] to c[6] weight the seven entries of chfreq built below and c[7] is
                        // the constant term; one of three NR tables, then the channel count, then
                        // the AGC setting selects the row.
                        double[] c = new double[8];
                        // Exactly three NR minimum-gain triples are accepted, compared as exact
                        // integers: (-6, -6, -6), (-12 or -6, -12, -10) and (-16, -16, -14);
                        // anything else throws further down.
                        if (nrGainMin[0] == -6 && nrGainMin[1] == -6 && nrGainMin[2] == -6)
                        {
                            switch (activeChannels)
                            {
                                // For 8 channels slots 2 and 3 are deselected, so chfreq[3] and
                                // chfreq[4] stay 0; the zero c[3] and c[4] in every 8-channel row
                                // match that.
                                case 8:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.2792014489682;
                                        c[1] = 0.2216876417288;
                                        c[2] = -0.0008458883513;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = 0.8896347294689;
                                        c[6] = -0.6959156157368;
                                        c[7] = -114.7405304597244;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.0507420470956;
                                        c[1] = 0.1536977934235;
                                        c[2] = -0.0255717511846;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = 0.3017387946299;
                                        c[6] = -0.3058156725616;
                                        c[7] = 58.6032604746738;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.0706028251342;
                                        c[1] = 0.1305772332153;
                                        c[2] = -0.0442120399418;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = -0.0385244130848;
                                        c[6] = -0.0827008084933;
                                        c[7] = 119.4488590386475;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0531789119094;
                                        c[1] = 0.0922538371738;
                                        c[2] = -0.031592516697;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = -0.0258992776426;
                                        c[6] = -0.0616998387589;
                                        c[7] = 78.7743743027464;
                                    }

                                    break;

                                // For 9 channels slots 3 and 4 are deselected, leaving chfreq[4]
                                // and chfreq[5] at 0, and c[4] and c[5] are zero in every
                                // 9-channel row.
                                case 9:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = 0.1144360958591;
                                        c[1] = -0.1571305825743;
                                        c[2] = 0.2481355423151;
                                        c[3] = -0.0772756368427;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.0906433347536;
                                        c[7] = -57.459177515232;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = 0.1081614155526;
                                        c[1] = -0.0142244196137;
                                        c[2] = 0.1317589678141;
                                        c[3] = -0.0509318405759;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1493021946293;
                                        c[7] = 33.0910818657135;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.0901154956583;
                                        c[1] = 0.0326371104677;
                                        c[2] = 0.0685252330416;
                                        c[3] = -0.0320553573819;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1406833465647;
                                        c[7] = 62.4527001366859;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0670079615518;
                                        c[1] = 0.0493842110194;
                                        c[2] = 0.0339982377999;
                                        c[3] = -0.0206125044006;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1169377150007;
                                        c[7] = 25.1871405871662;
                                    }

                                    break;

                                // For 10 channels only slot 4 is deselected, leaving chfreq[5] at
                                // 0, which matches the zero c[5] in each 10-channel row.
                                case 10:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.180340437489;
                                        c[1] = -1.1576637293598;
                                        c[2] = 0.7541061203573;
                                        c[3] = -0.1924733622086;
                                        c[4] = 0.0092566357823;
                                        c[5] = 0;
                                        c[6] = 0.8065602872633;
                                        c[7] = 50.0108610387414;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = 0.0115992585371;
                                        c[1] = -0.5201602746032;
                                        c[2] = 0.3738501382875;
                                        c[3] = -0.0528876058433;
                                        c[4] = -0.0205191609053;
                                        c[5] = 0;
                                        c[6] = 0.2386083906868;
                                        c[7] = 90.586551648749;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.0513795956887;
                                        c[1] = -0.2338631888901;
                                        c[2] = 0.1906387026164;
                                        c[3] = -0.0255406366847;
                                        c[4] = -0.0136865965547;
                                        c[5] = 0;
                                        c[6] = 0.0566304377831;
                                        c[7] = 98.730201645904;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0223748369134;
                                        c[1] = -0.2045720074344;
                                        c[2] = 0.1688553286916;
                                        c[3] = -0.0394228581438;
                                        c[4] = -0.003774730362;
                                        c[5] = 0;
                                        c[6] = 0.0740456589445;
                                        c[7] = 53.5165822762517;
                                    }

                                    break;

                                // With 11 or 12 channels every slot is selected, so all seven
                                // weights carry a frequency term.
                                case 11:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.2870230712136;
                                        c[1] = -0.4912389174384;
                                        c[2] = 0.6156789775216;
                                        c[3] = -0.5512480855572;
                                        c[4] = 0.068465904908;
                                        c[5] = 0.0909520754825;
                                        c[6] = 0.6746153427322;
                                        c[7] = -99.2106374728097;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.0893491626139;
                                        c[1] = -0.456942479319;
                                        c[2] = 0.4222417296866;
                                        c[3] = -0.2145979418571;
                                        c[4] = -0.0049755448803;
                                        c[5] = 0.0418149176023;
                                        c[6] = 0.3854375476169;
                                        c[7] = 35.7669671216081;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = -0.0621963805351;
                                        c[1] = 0.1104800584466;
                                        c[2] = -0.1385040418122;
                                        c[3] = 0.1712331495887;
                                        c[4] = -0.1841288357303;
                                        c[5] = 0.0692607519016;
                                        c[6] = 0.0775274493768;
                                        c[7] = 114.4201885493571;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = -0.1039343225638;
                                        c[1] = -0.0938919535219;
                                        c[2] = -0.0349429228076;
                                        c[3] = 0.1951006803819;
                                        c[4] = -0.2233170149689;
                                        c[5] = 0.0762234337196;
                                        c[6] = 0.2103989580169;
                                        c[7] = 88.4864147085982;
                                    }

                                    break;

                                case 12:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.072294413364;
                                        c[1] = -0.5753433770518;
                                        c[2] = 1.8204557547141;
                                        c[3] = -1.8980076697874;
                                        c[4] = 1.265975404136;
                                        c[5] = -0.6770287997015;
                                        c[6] = 0.1849243593762;
                                        c[7] = -46.0700279897156;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.0858390003463;
                                        c[1] = -0.2413686508445;
                                        c[2] = 1.0054603470479;
                                        c[3] = -1.1265758455845;
                                        c[4] = 0.8034488094916;
                                        c[5] = -0.4475323840934;
                                        c[6] = 0.121530993108;
                                        c[7] = 49.838623172177;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = -0.0869775314645;
                                        c[1] = -0.0110122738689;
                                        c[2] = 0.4073742920676;
                                        c[3] = -0.5170910866722;
                                        c[4] = 0.3852197199537;
                                        c[5] = -0.2146219555272;
                                        c[6] = 0.0579912939167;
                                        c[7] = 63.722318869481;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = -0.0837010051939;
                                        c[1] = 0.0098002512584;
                                        c[2] = 0.3331260013838;
                                        c[3] = -0.4465876028623;
                                        c[4] = 0.3526654930651;
                                        c[5] = -0.2059043284579;
                                        c[6] = 0.055597778387;
                                        c[7] = 26.7472746071707;
                                    }

                                    break;

                                default:
                                    throw new ArgumentOutOfRangeException("activeChannels");
                            }
                        }
                        else if ((nrGainMin[0] == -12 || nrGainMin[0] == -6) && nrGainMin[1] == -12 && nrGainMin[2] == -10)
                        {
                            switch (activeChannels)
                            {
                                case 8:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.3642821515957;
                                        c[1] = 0.2504006831523;
                                        c[2] = -0.0019237570193;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = 1.0350592817378;
                                        c[6] = -0.7904945327909;
                                        c[7] = -129.9207818166375;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.0491448082258;
                                        c[1] = 0.126115808504;
                                        c[2] = -0.0162613117536;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = 0.2963278775943;
                                        c[6] = -0.2786384892377;
                                        c[7] = 48.3147849575974;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.091436749401;
                                        c[1] = 0.1553079972809;
                                        c[2] = -0.0535073397771;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = -0.0801121689337;
                                        c[6] = -0.0795181675643;
                                        c[7] = 117.8321481134355;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0802907710763;
                                        c[1] = 0.0992663406385;
                                        c[2] = -0.0372905869596;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = -0.0870147529344;
                                        c[6] = -0.0305496016592;
                                        c[7] = 78.6952051423771;
                                    }

                                    break;

                                case 9:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = 0.1260637621893;
                                        c[1] = -0.1014242644246;
                                        c[2] = 0.2219568536411;
                                        c[3] = -0.0725765906176;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1408375153015;
                                        c[7] = -49.3612539577472;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = 0.1103756324141;
                                        c[1] = -0.0164043288471;
                                        c[2] = 0.1409433321914;
                                        c[3] = -0.0541725660851;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1575563712123;
                                        c[7] = 36.3107439370702;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.0885629294426;
                                        c[1] = 0.0021873847333;
                                        c[2] = 0.0958720449915;
                                        c[3] = -0.0388990814299;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.130227828342;
                                        c[7] = 59.3870065858377;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0720824263623;
                                        c[1] = 0.0469244735179;
                                        c[2] = 0.0426762979104;
                                        c[3] = -0.0232285910877;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1260876369359;
                                        c[7] = 23.3977361075177;
                                    }

                                    break;

                                case 10:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.2012009117789;
                                        c[1] = -1.2329878000999;
                                        c[2] = 0.8410501226881;
                                        c[3] = -0.2450178231458;
                                        c[4] = 0.0229522449561;
                                        c[5] = 0;
                                        c[6] = 0.8519453867752;
                                        c[7] = 47.0920167942386;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = 0.0210557921688;
                                        c[1] = -0.5389943389821;
                                        c[2] = 0.3795419882289;
                                        c[3] = -0.0356321954838;
                                        c[4] = -0.0282748127675;
                                        c[5] = 0;
                                        c[6] = 0.2323883620931;
                                        c[7] = 87.6285607634969;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.0852074257329;
                                        c[1] = -0.2489649095049;
                                        c[2] = 0.2578022991089;
                                        c[3] = -0.0527615018426;
                                        c[4] = -0.0127421768176;
                                        c[5] = 0;
                                        c[6] = -0.0042455576059;
                                        c[7] = 95.2381474889168;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0497208357303;
                                        c[1] = -0.1353650450539;
                                        c[2] = 0.1350824142374;
                                        c[3] = -0.0223972406602;
                                        c[4] = -0.0090035466717;
                                        c[5] = 0;
                                        c[6] = -0.0016076925302;
                                        c[7] = 52.7911271556158;
                                    }

                                    break;

                                case 11:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.3946093044411;
                                        c[1] = 0.071134451267;
                                        c[2] = 0.1677355026826;
                                        c[3] = -0.3811918997076;
                                        c[4] = -0.065270217336;
                                        c[5] = 0.1516941906403;
                                        c[6] = 0.5644295390268;
                                        c[7] = -90.3554150162336;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.1719367572253;
                                        c[1] = 0.7098581300984;
                                        c[2] = -0.7641477455779;
                                        c[3] = 0.5654522146717;
                                        c[4] = -0.4977911707482;
                                        c[5] = 0.1980574012643;
                                        c[6] = 0.0494465532107;
                                        c[7] = 43.7995965272413;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = -0.0532116615453;
                                        c[1] = 0.2137436435978;
                                        c[2] = -0.2091146152874;
                                        c[3] = 0.1767177229406;
                                        c[4] = -0.1561269490422;
                                        c[5] = 0.0590956391576;
                                        c[6] = 0.0119415629398;
                                        c[7] = 96.9846077945699;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = -0.1043185841837;
                                        c[1] = -0.170172865476;
                                        c[2] = 0.0575015742979;
                                        c[3] = 0.1368671839005;
                                        c[4] = -0.2000713256709;
                                        c[5] = 0.0729798685662;
                                        c[6] = 0.2336256634571;
                                        c[7] = 78.8013112369795;
                                    }

                                    break;

                                case 12:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.0310279889752;
                                        c[1] = -0.749354448039;
                                        c[2] = 2.0561838968797;
                                        c[3] = -2.0305848969908;
                                        c[4] = 1.3083175784474;
                                        c[5] = -0.7049206332146;
                                        c[6] = 0.1985641556844;
                                        c[7] = -51.0955526533376;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.058728795675;
                                        c[1] = -0.3469309849885;
                                        c[2] = 1.1539700764446;
                                        c[3] = -1.2150208784534;
                                        c[4] = 0.8108713588751;
                                        c[5] = -0.4347283329854;
                                        c[6] = 0.1196880929794;
                                        c[7] = 42.2457861776632;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = -0.0748962517328;
                                        c[1] = -0.0413350574218;
                                        c[2] = 0.4186493340959;
                                        c[3] = -0.5043717293313;
                                        c[4] = 0.3734942056575;
                                        c[5] = -0.209005723368;
                                        c[6] = 0.0579175823759;
                                        c[7] = 55.0685885470257;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = -0.0671234980621;
                                        c[1] = -0.0582108840575;
                                        c[2] = 0.4393277076992;
                                        c[3] = -0.5327342403339;
                                        c[4] = 0.3977569754793;
                                        c[5] = -0.2252903799713;
                                        c[6] = 0.0618570399653;
                                        c[7] = 19.5413438864114;
                                    }

                                    break;

                                default:
                                    throw new ArgumentOutOfRangeException("activeChannels");
                            }
                        }
                        else if (nrGainMin[0] == -16 && nrGainMin[1] == -16 && nrGainMin[2] == -14)
                        {
                            switch (activeChannels)
                            {
                                case 8:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.4012174844502;
                                        c[1] = 0.1864252370612;
                                        c[2] = 0.0301469690098;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = 1.1531052038206;
                                        c[6] = -0.8196567542998;
                                        c[7] = -173.0418533352534;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.0639204676179;
                                        c[1] = 0.1772614637923;
                                        c[2] = -0.0322096163459;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = 0.3159412462277;
                                        c[6] = -0.3272026672785;
                                        c[7] = 46.0458833703172;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.1029862317023;
                                        c[1] = 0.1665810051832;
                                        c[2] = -0.0587420158625;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = -0.105024349836;
                                        c[6] = -0.0719003993996;
                                        c[7] = 119.5118013447709;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0883134760636;
                                        c[1] = 0.1206519124517;
                                        c[2] = -0.0439740277036;
                                        c[3] = 0;
                                        c[4] = 0;
                                        c[5] = -0.0998072522448;
                                        c[6] = -0.0401252017999;
                                        c[7] = 74.904055484118;
                                    }

                                    break;

                                case 9:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = 0.1237141771436;
                                        c[1] = -0.1408342182715;
                                        c[2] = 0.262348813621;
                                        c[3] = -0.0820095635243;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1326467772032;
                                        c[7] = -71.1917814323738;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = 0.124004671658;
                                        c[1] = -0.0329491781418;
                                        c[2] = 0.1765016609637;
                                        c[3] = -0.0654603910607;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1798535147905;
                                        c[7] = 24.9305649523963;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.1133921390164;
                                        c[1] = 0.0233183599656;
                                        c[2] = 0.1125059624267;
                                        c[3] = -0.0470861197382;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1839411052489;
                                        c[7] = 54.2266998627029;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0941491931873;
                                        c[1] = 0.0493197810389;
                                        c[2] = 0.0662818010817;
                                        c[3] = -0.031845646057;
                                        c[4] = 0;
                                        c[5] = 0;
                                        c[6] = -0.1642796961868;
                                        c[7] = 17.2224447479462;
                                    }

                                    break;

                                case 10:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.2479192311607;
                                        c[1] = -1.256063528227;
                                        c[2] = 0.874490096381;
                                        c[3] = -0.2930429872177;
                                        c[4] = 0.0435785193021;
                                        c[5] = 0;
                                        c[6] = 0.9105248364169;
                                        c[7] = 26.9357357782886;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = 0.0682049477494;
                                        c[1] = -0.4061948175822;
                                        c[2] = 0.3456326410215;
                                        c[3] = -0.0451602260991;
                                        c[4] = -0.0234243482169;
                                        c[5] = 0;
                                        c[6] = 0.0892271406399;
                                        c[7] = 80.0556129233285;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.061206839941;
                                        c[1] = -0.3710086956558;
                                        c[2] = 0.4005210141802;
                                        c[3] = -0.1341041322471;
                                        c[4] = 0.0042355701299;
                                        c[5] = 0;
                                        c[6] = 0.0610002355586;
                                        c[7] = 104.0508882870915;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0701541439237;
                                        c[1] = -0.1243355909597;
                                        c[2] = 0.1982992139634;
                                        c[3] = -0.0848013283601;
                                        c[4] = 0.008560237453;
                                        c[5] = 0;
                                        c[6] = -0.0495389094832;
                                        c[7] = 51.9763072789357;
                                    }

                                    break;

                                case 11:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = -0.4628413178546;
                                        c[1] = -1.8297967773078;
                                        c[2] = 1.237355203887;
                                        c[3] = -0.2009464291454;
                                        c[4] = -0.3082452051528;
                                        c[5] = 0.1729742183565;
                                        c[6] = 1.4574680478423;
                                        c[7] = -25.7936442564113;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = -0.2824170564838;
                                        c[1] = -1.8038565788732;
                                        c[2] = 1.4350977806273;
                                        c[3] = -0.5241069087846;
                                        c[4] = -0.0290057707934;
                                        c[5] = 0.0789645735253;
                                        c[6] = 1.186847562504;
                                        c[7] = 29.8881110175296;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = -0.109686057644;
                                        c[1] = 0.5875547593915;
                                        c[2] = -0.5043974925565;
                                        c[3] = 0.2360240691653;
                                        c[4] = -0.1602937086516;
                                        c[5] = 0.0709128335978;
                                        c[6] = -0.0820132858684;
                                        c[7] = 85.0580474855301;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = -0.0820853319988;
                                        c[1] = -0.0836082759328;
                                        c[2] = 0.0710374869933;
                                        c[3] = 0.0984813331191;
                                        c[4] = -0.1950296566573;
                                        c[5] = 0.0789323873396;
                                        c[6] = 0.1417600878101;
                                        c[7] = 63.6116924588303;
                                    }

                                    break;

                                case 12:

                                    if (setting == Common.AgcSetting.AGC2)
                                    {
                                        c[0] = 0.1336093174621;
                                        c[1] = -1.4527795223691;
                                        c[2] = 3.1016418355848;
                                        c[3] = -2.7328095479814;
                                        c[4] = 1.5376720874373;
                                        c[5] = -0.7660344017106;
                                        c[6] = 0.2225441981552;
                                        c[7] = -76.3850953506755;
                                    }
                                    else if (setting == Common.AgcSetting.AGC2_5)
                                    {
                                        c[0] = 0.0691447685849;
                                        c[1] = -0.8742404117675;
                                        c[2] = 1.9229859416089;
                                        c[3] = -1.7502865501965;
                                        c[4] = 1.0281581942733;
                                        c[5] = -0.5119476641225;
                                        c[6] = 0.1444116213795;
                                        c[7] = 18.9581873583432;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3)
                                    {
                                        c[0] = 0.0624430759796;
                                        c[1] = -0.6214579781417;
                                        c[2] = 1.3040397153326;
                                        c[3] = -1.1556529353118;
                                        c[4] = 0.657698676538;
                                        c[5] = -0.3067504630947;
                                        c[6] = 0.0847869245751;
                                        c[7] = 25.9778866391194;
                                    }
                                    else if (setting == Common.AgcSetting.AGC3_5)
                                    {
                                        c[0] = 0.0871732606649;
                                        c[1] = -0.6066051832115;
                                        c[2] = 1.1874343065608;
                                        c[3] = -1.0328786218841;
                                        c[4] = 0.5628378216017;
                                        c[5] = -0.2411423577179;
                                        c[6] = 0.0627777637533;
                                        c[7] = -8.3106143278625;
                                    }

                                    break;

                                default:
                                    throw new ArgumentOutOfRangeException("activeChannels");
                            }
                        }
                        else
                        {
                            // Reached for any NR minimum-gain triple outside the three tables,
                            // after Alpha, InfluenceWeights and IsSpecificWeight have already been
                            // written.
                            throw new ArgumentException("Wrong NR setting: minimum gain values out of range!");
                        }

                        // Entry k holds the geometric mean of channel k's upper edge and channel
                        // k+1's lower edge. For example, FUp 1000 and next FDown 1210 give
                        // sqrt(1,210,000) = 1100. The last channel has no neighbour and uses its
                        // own upper edge.
                        double[] chfreqSquared = new double[12];
                        for (k = 0; k < 11; k++)
                        {
                            // Casting FDown to double makes the product a double, so large
                            // frequencies cannot wrap the way a 32-bit unsigned product would.
                            chfreqSquared[k] = Math.Sqrt((double)internals.FDown_Hz[k + 1] * internals.FUp_Hz[k]);
                        }

                        chfreqSquared[11] = internals.FUp_Hz[11];

                        // Use the lowest channel for computing eta and set the rest to 20 kHz, since
                        // our training only provided an eta value for the lowest frequency.
                        uint minFreq = 10000;
                        // chfreq layout: entry 0 holds the lowest lower edge of the selected
                        // slots, and entries 1 to 6 hold the boundary values of slots 0 to 5. The
                        // entry of the slot with the highest upper edge is then replaced by that
                        // edge. Deselected slots leave their entry at 0.
                        uint maxFreq = 0;
                        int highestFreqCh = 0;
                        uint[] chfreq = new uint[7];

                        for (k = 0; k < 6; k++)
                        {
                            // minFreq only drops below its 10000 start if a selected lower edge is
                            // smaller. maxFreq uses a strict comparison, so when two slots share
                            // the highest upper edge, the earlier slot is the one replaced.
                            if (trPs.IsSpecificWeight[k].Get())
                            {
                                minFreq = Math.Min(minFreq, internals.FDown_Hz[chIndex[k]]);
                                if (maxFreq < internals.FUp_Hz[chIndex[k]])
                                {
                                    maxFreq = internals.FUp_Hz[chIndex[k]];
                                    highestFreqCh = k + 1;
                                }

                                // The cast truncates, so a boundary of 1100.9 Hz becomes 1100.
                                chfreq[k + 1] = (uint)chfreqSquared[chIndex[k]];
                            }
                        }

                        // These two assignments run after the loop, so they override the boundary
                        // values it stored for entry 0 and for the top slot.
                        chfreq[0] = minFreq;
                        chfreq[highestFreqCh] = maxFreq;

                        // Estimate eta value and round it in Q8.4
                        double eta = c[7];
                        // Example: with only c[7] = 50 and c[1] = 0.01 non-zero and chfreq[1] =
                        // 1100, eta = 50 + 11 = 61 before scaling and rounding.
                        for (k = 0; k < 7; k++)
                        {
                            eta += c[k] * chfreq[k];
                        }

                        // Sensitivity 1 raises Eta by 5 percent before rounding; it also makes the
                        // detector-channel choice below pick the highest-rate slot.
                        if (detectorSensitivity == 1)
                        {
                            eta *= 1.05; // detector sensitivity high ~ meaning earliest detection. i.e. less unwanted effects
                        }

                        // Rounded with Math.Round's default to-even rule, clamped to 0..255, then
                        // divided by 4096. Example: 61 becomes 61/4096, about 0.0149; 63.05 scaled
                        // to 66.2 rounds to 66; a negative estimate becomes 0; 300 becomes
                        // 255/4096.
                        eta = Math.Min(255.0, Math.Max(0.0, Math.Round(eta))) / (256.0 * 16.0);
                        trPs.Eta.Set(eta);
                    }

                    break;
            }

            // The scan looks only at selected slots and stores slot numbers (0 to 5), not channel
            // numbers. minChannelRate starts above any rate produced from 20.0, so the first
            // selected slot always sets it. Strict comparisons keep the first slot among equal
            // rates.
            double minChannelRate = 20001;
            int minFreqCh = 13;
            double maxChannelRate = 0;
            int maxFreqCh = 13;

            for (k = 0; k < 6; k++)
            {
                if (trPs.IsSpecificWeight[k].Get())
                {
                    if (fc.Greater(minChannelRate, channelRateKHz[chIndex[k]]))
                    {
                        minChannelRate = channelRateKHz[chIndex[k]];
                        minFreqCh = k;
                    }

                    if (fc.Less(maxChannelRate, channelRateKHz[chIndex[k]]))
                    {
                        maxChannelRate = channelRateKHz[chIndex[k]];
                        maxFreqCh = k;
                    }
                }
            }

            // Sensitivity 0 picks the slot with the lowest rate; 1 and every other value pick the
            // slot with the highest rate.
            switch (detectorSensitivity)
            {
                // Include the lower sample rate channel as main detector
                case 0:
                    trPs.ChHighestSamplRate.Set(minFreqCh);
                    break;

                // Include the higher sample rate channel as main detector
                case 1:
                    trPs.ChHighestSamplRate.Set(maxFreqCh);
                    break;

                default:
                    trPs.ChHighestSamplRate.Set(maxFreqCh);
                    break;
            }
        }

        /// <summary>
        /// Sets the saturation bounds, the per-slot influence scale interpolated over the slots'
        /// centre frequencies, and a per-slot release coefficient derived from each channel's rate
        /// and the requested suppression time. GainLowerBound is written first because the release
        /// formula reads it back from trPs, and SetFadingParameter reads it afterwards.
        /// </summary>
        private static void SetGainCalculationParameters(ParameterSets.TransientReductionParameterSet trPs, Metadata.TransientReductionMetadata trMd, ProgramBankInternals internals, int[] chIndex, double[] channelRateKHz)
        {
            //// Set FSAT

            trPs.AttackCoefficient.Set(1 / 1024.0);      // values in ms but unused anyway!

            // channelMaxGains holds one value per point of the default centre-frequency table and
            // is the y side of the interpolation below.
            double[] channelMaxGains = new double[6];

            // SuppressionExtend 1 selects the deeper 0.125 bound with larger per-point values; 0
            // and every other value use the 0.25 bound and identical points.
            switch (trMd.SuppressionExtend)
            {
                // 12 dB
                case 0:
                    trPs.GainLowerBound.Set(0.25);            // g_sat_low = 10^(-12/20)

                    channelMaxGains[0] = 2.0 / 64.0; // 16 kHz
                    channelMaxGains[1] = 2.0 / 51.2; // 12 kHz
                    channelMaxGains[2] = 1.5 / 32.0; // 8 kHz
                    channelMaxGains[3] = 2.0 / 32.0; // 6 kHz
                    channelMaxGains[4] = 2.5 / 32.0; // 4 kHz
                    channelMaxGains[5] = 3.0 / 32.0; // 2 kHz
                    break;

                // 18 dB
                case 1:
                    trPs.GainLowerBound.Set(0.125);           // g_sat_low = 10^(-18/20)

                    channelMaxGains[0] = 2.5 / 64.0; // 16 kHz
                    channelMaxGains[1] = 3.0 / 64.0; // 12 kHz
                    channelMaxGains[2] = 3.5 / 64.0; // 8 kHz
                    channelMaxGains[3] = 4.5 / 64.0; // 6 kHz
                    channelMaxGains[4] = 5.5 / 64.0; // 4 kHz
                    channelMaxGains[5] = 6.5 / 64.0; // 2 kHz
                    break;

                default:
                    trPs.GainLowerBound.Set(0.25);            // g_sat_low = 10^(-12/20)

                    channelMaxGains[0] = 2.0 / 64.0;
                    channelMaxGains[1] = 2.0 / 51.2;
                    channelMaxGains[2] = 1.5 / 32.0;
                    channelMaxGains[3] = 2.0 / 32.0;
                    channelMaxGains[4] = 2.5 / 32.0;
                    channelMaxGains[5] = 3.0 / 32.0;
                    break;
            }

            // centerFreq is compacted to the selected slots in slot order, and activeChannels here
            // counts those slots rather than enabled filter-bank channels. Example: FDown 4000 and
            // FUp 6000 give 5000. The (int) cast truncates half-hertz results.
            int[] centerFreq = new int[6];
            int activeChannels = 0;
            double[] influenceScale = new double[6];

            for (int k = 0; k < 6; k++)
            {
                if (trPs.IsSpecificWeight[k].Get())
                {
                    centerFreq[activeChannels] = (int)(0.5 * (internals.FDown_Hz[chIndex[k]] + internals.FUp_Hz[chIndex[k]]));
                    activeChannels++;
                }

                influenceScale[k] = 0;
            }

            // Interpolates over all six default points; only the first activeChannels entries of
            // influenceScale receive values, and the rest keep the zeros set above.
            LinearInterpolation(AsicConstantsOpus4.TransientReduction.DefaultCenterFrequencies, channelMaxGains, 6, centerFreq, influenceScale, activeChannels);

            // The compact results are spread back to their slots in the same order they were
            // packed, and deselected slots get 0.
            activeChannels = 0;
            for (int k = 0; k < 6; k++)
            {
                if (trPs.IsSpecificWeight[k].Get())
                {
                    // Quantized down to 1/256 steps and clamped to 0..255/256. For example, 0.0625
                    // becomes floor(16)/256 = 0.0625, 0.05 becomes floor(12.8) = 12, i.e.
                    // 0.046875, and a negative extrapolated value becomes 0.
                    trPs.InfluenceScale[k].Set(Math.Min(255, Math.Max(0, Math.Floor(256 * influenceScale[activeChannels]))) / 256.0);
                    activeChannels++;
                }
                else
                {
                    trPs.InfluenceScale[k].Set(0);
                }
            }

            // Computed for all six slots, selected or not, each from the rate of its mapped
            // channel.
            for (int k = 0; k < 6; k++)
            {
                // eq_rls
                double temp = Math.Floor(8192.0 * (1 - Math.Pow((1 - delta) / (1 - trPs.GainLowerBound.Get()), (1 / (channelRateKHz[chIndex[k]] * trMd.SuppressionTimeInMs)))));

                // Example: GainLowerBound 0.25 gives a base of 0.05/0.75 = 0.0667; a rate of 5 and
                // 100 ms give exponent 1/500, 0.0667^0.002 = 0.9946, and 8192 * 0.0054 = 44.25,
                // floored to 44, so the coefficient is 44/8192. A suppression time of 0 drives the
                // power to 0, so temp becomes 8192 and is clamped to 255/8192.
                trPs.ReleaseCoefficient[k].Set((1 / 8192.0) * Math.Max(0, Math.Min(_2e8 - 1, temp)));
            }
        }

        /// <summary>
        /// Reads the GainLowerBound just written by SetGainCalculationParameters, so it has to run
        /// after that method.
        /// </summary>
        private static void SetFadingParameter(ParameterSets.TransientReductionParameterSet trPs, uint fadingMode)
        {
            double minGain = trPs.GainLowerBound.Get();
            double maxGain = 1.0;

            // Both bounds are floored to 1/128 steps; 0.25 stays 32/128, 0.125 stays 16/128 and
            // the upper bound stays 1.0.
            trPs.MinGain.Set(Math.Floor(128.0 * minGain) / 128.0);
            trPs.MaxGain.Set(Math.Floor(128.0 * maxGain) / 128.0);

            double fadingTimeInMs = 10;
            // Modes 0 to 4 select fading times of 1, 3, 6, 9 and 15 ms; mode 5 sets the maximum
            // count directly; any other value throws before Cnt is written.
            switch (fadingMode)
            {
                case 0:
                    fadingTimeInMs = 1;
                    break;

                case 1:
                    fadingTimeInMs = 3;
                    break;

                case 2:
                    fadingTimeInMs = 6;
                    break;

                case 3:
                    fadingTimeInMs = 9;
                    break;

                case 4:
                    fadingTimeInMs = 15;
                    break;

                case 5:
                    // 255 << 4 is 4080, the same ceiling the formula below clamps to.
                    trPs.Cnt.Set(255 << 4);
                    return;

                default:
                    throw new ArgumentOutOfRangeException("fadingMode");
            }

            // The count is the fading time times 20000, divided by 128 times the gain span, then
            // floored to a multiple of 16 and capped at 4080. Example: 1 ms with lower bound 0.25
            // gives 20000 / 96 = 208.3, then 13 * 16 = 208; 15 ms with 0.125 gives 300000 / 112 =
            // 2678.6, then 167 * 16 = 2672.
            trPs.Cnt.Set(Math.Min(255 << 4, 16 * Math.Floor(fadingTimeInMs * 20e3 / (128.0 * (maxGain - minGain)) / 16.0)));
        }

        /// <summary>
        /// Implements linear 1-D interpolation.
        /// </summary>
        /// <param name="xi">arguments defining the interpolation interval</param>
        /// <param name="yi">argument containing the singularities in the interpolation interval</param>
        /// <param name="Ni">size of arrays xi and yi</param>
        /// <param name="x">points at which to interpolate</param>
        /// <param name="y">should be zero at input. Upon return will contain interpolated values.</param>
        /// <param name="N">size of arrays x, y</param>
        private static void LinearInterpolation(int[] xi, double[] yi, int Ni, int[] x, double[] y, int N)
        {
            // For each x[k] the segment is the first j from 1 on with x[k] <= xi[j], interpolated
            // between points j-1 and j; values below xi[0] extrapolate along the first segment.
            // The search assumes xi ascends, and Ni must be at least 2. Equal neighbouring xi
            // values divide by zero and yield infinity or NaN. Example: xi {1000, 2000}, yi {0.1,
            // 0.2}: x 1500 gives 0.15 and x 500 gives 0.05.
            double m = 0;
            bool use = false;

            for (int k = 0; k < N; k++)
            {
                use = false;
                for (int j = 1; j < Ni; j++)
                {
                    // Because j starts at 1, the first segment also serves every x at or below
                    // xi[1], including points left of xi[0].
                    if (x[k] <= xi[j])
                    {
                        m = (yi[j] - yi[j - 1]) / (xi[j] - xi[j - 1]);
                        y[k] = m * (x[k] - xi[j]) + yi[j];
                        use = true;
                        break;
                    }
                }

                // for x > xi_max use linear extrapolation (N-2|N-1)
                if (!use)
                {
                    // Points above the last xi extend the final segment; with xi {1000, 2000} and
                    // yi {0.1, 0.2}, x 2500 gives 0.25.
                    m = (yi[Ni - 1] - yi[Ni - 2]) / (xi[Ni - 1] - xi[Ni - 2]);
                    y[k] = m * (x[k] - xi[Ni - 1]) + yi[Ni - 1];
                }
            }
        }
    }
}
