/*
 * Maps up to twelve metadata channels onto packed filter-bank slots. Channels in Csss or Env mode
 * are assigned in order to slots 0 to stopChan−1, and their band limits and envelope rates are
 * copied into internals. controlPs.FbAdd records each kept channel's slot, and Csss channels also
 * get their sampling-sequence weights encoded. A restart-on-swap sort then orders the slots by
 * center frequency, moving every per-slot value along with them. Finally a group shaping delay is
 * derived from each center frequency, with floors that depend on how many slots are active. Some
 * noise-reduction subband flags are cleared depending on the channel count and transient reduction
 * mode.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    internal class ChannelProcessingModule
    {
        /// <summary>
        /// Indexes every per-channel array from 0 to 11 (CsssCoeff also 0 to 7 per channel), so
        /// each needs at least that many entries.
        /// </summary>
        internal static void Assemble(ChannelProcessingMetadata cpMd, FilterBankMetadata fbMd, NoiseReductionMetadata nrMd, TransientReductionMetadata trMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, ControlParameterSet controlPs, ZeroCrossingParameterSet zcPs)
        {
            //------------------------------ Initialize internal values ------------------------------
            int enableChan;
            int i, j;
            // stopChan counts the channels kept so far and is also the next free slot.
            int stopChan = 0;

            double[] centerFreq = new double[12];
            // shufa[slot] records which metadata channel fills each slot. Slots never filled keep
            // 15, the same value FbAdd is reset to.
            int[] shufa = { 15, 15, 15, 15, 15, 15, 15, 15, 15, 15, 15, 15 };

            // Resets all twelve slots and FbAdd entries, so channels not kept here carry no enable
            // flag or coefficients.
            for (i = 0; i < 12; i++)
            {
                zcPs.CsssEn[i].Set(false);
                controlPs.CsssCacheEn[i].Set(false);
                fbPs.EnableChannels[i].Set(false);
                controlPs.FbAdd[i].Set(15);

                for (j = 0; j < 8; j++)
                {
                    controlPs.CsssCoeff[i][j].Set(0);
                }
            }

            //------------------------------ Process metadata ------------------------------
            for (i = 0; i < 12; i++)
            {
                // Csss settings go into the next free slot, not slot i, so skipped channels leave
                // no gaps.
                if (cpMd.ChannelOperationMode[i] == CpChannelOperationMode.Csss)
                {
                    zcPs.CsssEn[stopChan].Set(true);

                    controlPs.CsssCacheEn[stopChan].Set(true);

                    for (j = 0; j < 8; j++)
                    {
                        FloatComparer epsilon = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);

                        // Weights of exactly 1 or 0 are stored as-is. Other weights are scaled to
                        // sixteenths.
                        if (epsilon.Equal(cpMd.ChannelSpecificSamplingSequence[i][j], (double)1))
                        {
                            controlPs.CsssCoeff[stopChan][j].Set(1);
                        }
                        else if (epsilon.Equal(cpMd.ChannelSpecificSamplingSequence[i][j], (double)0))
                        {
                            controlPs.CsssCoeff[stopChan][j].Set(0);
                        }
                        else
                        {
                            // Weights map from [0, 16] to  [1, 15]
                            uint weightValue = (uint)Math.Round(cpMd.ChannelSpecificSamplingSequence[i][j] * 16);
                            // For example, 0.5 gives 8 and is stored as 8. 0.95 gives 15 and is
                            // stored as 1. 0.06 gives 1 and is stored as 0.
                            if (weightValue == 1)
                            {
                                weightValue = 0;
                            }
                            else if (weightValue >= 15)
                            {
                                weightValue = 1;
                            }

                            controlPs.CsssCoeff[stopChan][j].Set((int)weightValue);
                        }
                    }
                }

                // Both Csss and Env channels take a slot. Channels in any other mode are left out
                // of the filter bank.
                if (cpMd.ChannelOperationMode[i] == CpChannelOperationMode.Csss || cpMd.ChannelOperationMode[i] == CpChannelOperationMode.Env)
                {
                    internals.FUp_Hz[stopChan] = fbMd.MaximumFrequency[i];
                    internals.FDown_Hz[stopChan] = fbMd.MinimumFrequency[i];
                    // The center frequency is the band midpoint (250 and 500 give 375). It is the
                    // sort key below.
                    centerFreq[stopChan] = (internals.FUp_Hz[stopChan] + internals.FDown_Hz[stopChan]) * 0.5;

                    shufa[stopChan] = i;

                    fbPs.EnableChannels[stopChan].Set(true);

                    internals.DesiredEnvelopeRate_Hz[stopChan] = cpMd.DesiredEnvelopeRate[i];
                    // FbAdd is indexed by metadata channel i and holds that channel's slot number.
                    controlPs.FbAdd[i].Set(stopChan);

                    stopChan++;
                }
            }

            // Noise-reduction subband flags exist for the first six slots only and are indexed by
            // slot position. The sort below does not move them.
            if (nrMd.OperationMode == NrOperationMode.On)
            {
                // Force Subbands 5 & 6 to "HF Subbands"
                for (i = 0; i < 6; i++)
                {
                    if (fbPs.EnableChannels[i].Get())
                    {
                        internals.NrSfbEnabled[i] = (uint)cpMd.NrSubbandSplitting[i];
                    }
                }
            }
            else
            {
                for (i = 0; i < 6; i++)
                {
                    internals.NrSfbEnabled[i] = 0; // Set all channels to "HF subbands off"
                }
            }

            // Determine the order of the channels
            i = 0;
            // Each pass scans from the start, swaps the first out-of-order pair and restarts. i
            // counts the in-order pairs seen, so the loop ends only when a full pass finds all
            // stopChan−1 pairs in order. With 0 or 1 slots it never runs. Example: 800, 300, 500
            // becomes 300, 800, 500, then 300, 500, 800, and the next pass ends the loop.
            while (i < stopChan - 1)
            {
                i = 0;
                for (j = 0; j < stopChan - 1; j++)
                {
                    if (centerFreq[j] > centerFreq[j + 1])
                    {
                        uint temp = internals.FUp_Hz[j + 1];
                        internals.FUp_Hz[j + 1] = internals.FUp_Hz[j];
                        internals.FUp_Hz[j] = temp;

                        temp = internals.FDown_Hz[j + 1];
                        internals.FDown_Hz[j + 1] = internals.FDown_Hz[j];
                        internals.FDown_Hz[j] = temp;

                        double temp2 = centerFreq[j + 1];
                        centerFreq[j + 1] = centerFreq[j];
                        centerFreq[j] = temp2;

                        var rtemp = internals.DesiredEnvelopeRate_Hz[j + 1];
                        internals.DesiredEnvelopeRate_Hz[j + 1] = internals.DesiredEnvelopeRate_Hz[j];
                        internals.DesiredEnvelopeRate_Hz[j] = rtemp;

                        // FbAdd is keyed by metadata channel, so the slot numbers of the two
                        // owning channels are exchanged through shufa before shufa itself is
                        // swapped. EnableChannels needs no swap because slots 0 to stopChan−1 are
                        // all enabled.
                        int itemp = controlPs.FbAdd[shufa[j + 1]].Get();
                        controlPs.FbAdd[shufa[j + 1]].Set(controlPs.FbAdd[shufa[j]].Get());
                        controlPs.FbAdd[shufa[j]].Set(itemp);

                        itemp = shufa[j + 1];
                        shufa[j + 1] = shufa[j];
                        shufa[j] = itemp;

                        var btemp = zcPs.CsssEn[j + 1].Get();
                        zcPs.CsssEn[j + 1].Set(zcPs.CsssEn[j].Get());
                        zcPs.CsssEn[j].Set(btemp);

                        btemp = controlPs.CsssCacheEn[j + 1].Get();
                        controlPs.CsssCacheEn[j + 1].Set(controlPs.CsssCacheEn[j].Get());
                        controlPs.CsssCacheEn[j].Set(btemp);

                        for (int k = 0; k < 8; k++)
                        {
                            itemp = controlPs.CsssCoeff[j + 1][k].Get();
                            controlPs.CsssCoeff[j + 1][k].Set(controlPs.CsssCoeff[j][k].Get());
                            controlPs.CsssCoeff[j][k].Set(itemp);
                        }

                        break; // Break out of for-loop over j
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            // Each slot's delay is 4.78·(165.4+fc)^−1.05·1000. A center frequency of 1000 gives
            // about 2.88, and the delay falls as frequency rises.
            double id = -1.05;

            for (i = 0; i < stopChan; i++)
            {
                double temp = 165.4 + centerFreq[i];
                internals.GroupShapingDelay_ms[i] = 4.78 * Math.Pow(temp, id) * 1000;
            }

            // The processing delay of the last band is determined by not smoothing the responses and delays of this band to make sure
            // the control responses on this band are time aligned to those on the next lower band. This is needed because it is required
            // to control the first window switch of the IFFT after the envelopes of all bands are available. 
            // This is achieved by setting the processing delay of the last band to at least the smallest delay. 
            if (stopChan > 0)
            {
                internals.GroupShapingDelay_ms[stopChan - 1] = Math.Max(1.55, internals.GroupShapingDelay_ms[stopChan - 1]);
            }

            // Turn Noise Reduction OFF on UF channels (both channels depending on falling or rising slope in transient detector).
            if (stopChan == 8)
            {
                // Transient reduction clears subband flag 4 only when exactly eight slots are
                // active. Flag 5 is cleared below for eight to eleven slots.
                if (trMd.OperationMode == TrOperationMode.TransientReduction)
                {
                    internals.NrSfbEnabled[4] = 0;
                }
            }

            // The upper slots get a fixed delay of 1.55: the top four with 8 or 9 slots, slot 5
            // and up with 10 or 11, and slot 6 and up with 12.
            if (stopChan == 8 || stopChan == 9)
            {
                for (i = stopChan - 4; i < stopChan; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }

                if (trMd.OperationMode == TrOperationMode.TransientReduction)
                {
                    internals.NrSfbEnabled[5] = 0;
                }
            }

            if (stopChan == 10)
            {
                for (i = 5; i < stopChan; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }
                if (trMd.OperationMode == TrOperationMode.TransientReduction)
                {
                    internals.NrSfbEnabled[5] = 0;
                }
            }

            if (stopChan == 11)
            {
                if (trMd.OperationMode == TrOperationMode.TransientReduction)
                {
                    internals.NrSfbEnabled[5] = 0;
                }

                for (i = 5; i < stopChan; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }
            }

            if (stopChan == 12)
            {
                for (i = 6; i < stopChan; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }
            }

            // In order to minimize the RAM usage the GSD is not allowed to fall below particular thresholds (1.55ms)
            // In this way the transparency buffers can be made smaller as the GSD is upper-bounded. Note that the
            // second transparency gain (Output buffer) remains fixed in time.
            for (i = stopChan - 1; i >= 0; i--)
            {
                // Working from the top slot down, each delay is raised to at least the top slot's
                // delay, which the floor above keeps at 1.55 or more.
                internals.GroupShapingDelay_ms[i] = Math.Max(internals.GroupShapingDelay_ms[i], internals.GroupShapingDelay_ms[stopChan - 1]);
            }
        }
    }
}
