/*
 * Maps the 12 metadata channels onto a packed list of filter-bank slots, keeping only channels in
 * Csss or Env mode, in channel order. It then sorts the slots by centre frequency. Slot-indexed
 * arrays (frequencies, envelope rates, CSSS flags and coefficients) move together during the sort.
 * FbAdd, indexed by original channel, is rewritten to follow its slot. Finally it derives a group
 * shaping delay per slot, with fixed overrides that depend on how many slots are in use.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Implement the assembler module for ChannelProcessing.
    /// </summary>
    internal class ChannelProcessingModule
    {
        internal static void Assemble(ChannelProcessingMetadata cpMd, FilterBankMetadata fbMd, NoiseReductionMetadata nrMd, TransientReductionMetadata trMd, ProgramBankInternals internals, FilterBankParameterSet fbPs, ControlParameterSet controlPs, ZeroCrossingParameterSet zcPs)
        {
            int j;
            // cutoffFrequency and index run parallel to the slots; index[k] is the original
            // channel held in slot k, and 15 marks an unused slot.
            var cutoffFrequency = new double[12];
            var index = new[] { 15, 15, 15, 15, 15, 15, 15, 15, 15, 15, 15, 15 };

            // Set the default values.
            int i;
            // Every slot and channel is reset first, so channels not picked up below stay disabled
            // and their FbAdd stays at 15 (unmapped).
            for (i = 0; i < 12; i++)
            {
                zcPs.CsssEn[i].Set(false);
                controlPs.CsssCacheEn[i].Set(false);
                fbPs.EnableChannels[i].Set(false);
                controlPs.FbAdd[i].Set(15);
                for (j = 0; j < 8; j++)
                    controlPs.CsssCoeff[i][j].Set(0);
            }

            // Set the filter bank parameter set.
            int numberOfSubbands = 0;
            for (i = 0; i < 12; i++)
            {
                // The CSSS values are written to slot numberOfSubbands before the counter is
                // incremented in the next block. A Csss channel passes both conditions, so its
                // CSSS data and its frequencies land in the same slot.
                if (cpMd.ChannelOperationMode[i] == CpChannelOperationMode.Csss)
                {
                    zcPs.CsssEn[numberOfSubbands].Set(true);
                    controlPs.CsssCacheEn[numberOfSubbands].Set(true);

                    // We calculate with a tolerance of eps.
                    for (j = 0; j < 8; j++)
                    {
                        var compYes = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);
                        // Values of exactly 1 or 0 are stored unchanged.
                        if (compYes.Equal(cpMd.ChannelSpecificSamplingSequence[i][j], 1))
                            controlPs.CsssCoeff[numberOfSubbands][j]
                                .Set(1);
                        else if (compYes.Equal(cpMd.ChannelSpecificSamplingSequence[i][j], 0))
                            controlPs.CsssCoeff[numberOfSubbands][j]
                                .Set(0);
                        else
                        {
                            // Other values are scaled to 16ths with Math.Round's default to-even
                            // rounding, then 1 becomes 0 and 15 or more becomes 1. For example,
                            // 0.15625 gives 2.5, which rounds to 2; 0.06 gives 0.96, which rounds
                            // to 1 and is stored as 0; 0.95 gives 15.2, which rounds to 15 and is
                            // stored as 1.
                            var coeff = (uint)Math.Round(cpMd.ChannelSpecificSamplingSequence[i][j] * 16);
                            switch (coeff)
                            {
                                case 1:
                                    coeff = 0; break;
                                case >= 15:
                                    coeff = 1; break;
                            }

                            controlPs.CsssCoeff[numberOfSubbands][j].Set((int)coeff);
                        }
                    }
                }


                if (cpMd.ChannelOperationMode[i] is CpChannelOperationMode.Csss or CpChannelOperationMode.Env)
                {
                    internals.FUp_Hz[numberOfSubbands] = fbMd.MaximumFrequency[i];
                    internals.FDown_Hz[numberOfSubbands] = fbMd.MinimumFrequency[i];
                    // The centre is the midpoint of the band; limits of 1000 and 2000 Hz give
                    // 1500.
                    cutoffFrequency[numberOfSubbands] = 0.5 * (internals.FUp_Hz[numberOfSubbands] + internals.FDown_Hz[numberOfSubbands]);
                    index[numberOfSubbands] = i;
                    fbPs.EnableChannels[numberOfSubbands].Set(true);
                    internals.DesiredEnvelopeRate_Hz[numberOfSubbands] = cpMd.DesiredEnvelopeRate[i];
                    // FbAdd is indexed by the original channel and records which slot that channel
                    // occupies.
                    controlPs.FbAdd[i].Set(numberOfSubbands);

                    // Increment the numberOfSubbands counter.
                    numberOfSubbands++;
                }
            }

            // Noise Reduction parameter set.
            if (nrMd.OperationMode == NrOperationMode.On)
            {
                // Only the first six slots are considered. The same index i selects both the
                // slot's enable flag and the NrSubbandSplitting entry.
                for (i = 0; i < 6; i++)
                {
                    if (fbPs.EnableChannels[i].Get())
                        internals.NrSfbEnabled[i] = cpMd.NrSubbandSplitting[i];
                }
            }
            else
            {
                for (i = 0; i < 6; i++)
                    internals.NrSfbEnabled[i] = 0;
            }


            i = 0;
            // i counts in-order adjacent pairs from slot 0. Each pass swaps only the first
            // out-of-order pair and then rescans, so the loop ends after a full scan with no swap.
            // Example: cutoffs 3000, 1000, 2000 become 1000, 3000, 2000, then 1000, 2000, 3000,
            // and the third scan ends with i = 2. With zero or one slot the loop never runs.
            while (i < numberOfSubbands - 1)
            {
                // The inner loop has to run through N-1 channels to sort the array.
                // If there are unsorted channels after finishing the inner loop, the outer loop will start again.
                i = 0;
                for (j = 0; j < numberOfSubbands - 1; j++)
                {
                    // Check whether values have to be swapped.
                    if (cutoffFrequency[j] > cutoffFrequency[j + 1])
                    {
                        // Swap the filter bank parameters
                        var temp = internals.FUp_Hz[j + 1];
                        internals.FUp_Hz[j + 1] = internals.FUp_Hz[j];
                        internals.FUp_Hz[j] = temp;
                        temp = internals.FDown_Hz[j + 1];
                        internals.FDown_Hz[j + 1] = internals.FDown_Hz[j];
                        internals.FDown_Hz[j] = temp;
                        var tempd = cutoffFrequency[j + 1];
                        cutoffFrequency[j + 1] = cutoffFrequency[j];
                        cutoffFrequency[j] = tempd;
                        var tempr = internals.DesiredEnvelopeRate_Hz[j + 1];
                        internals.DesiredEnvelopeRate_Hz[j + 1] = internals.DesiredEnvelopeRate_Hz[j];
                        internals.DesiredEnvelopeRate_Hz[j] = tempr;

                        // Swap the control parameters.
                        var tempi = controlPs.FbAdd[index[j + 1]].Get();
                        // The FbAdd values of the two original channels are exchanged and index is
                        // swapped to match, so each original channel still points at the slot now
                        // holding its data.
                        controlPs.FbAdd[index[j + 1]].Set(controlPs.FbAdd[index[j]].Get());
                        controlPs.FbAdd[index[j]].Set(tempi);
                        tempi = index[j + 1];
                        index[j + 1] = index[j];
                        index[j] = tempi;

                        // Swap the zero crossing parameters.
                        var tempb = zcPs.CsssEn[j + 1].Get();
                        zcPs.CsssEn[j + 1].Set(zcPs.CsssEn[j].Get());
                        zcPs.CsssEn[j].Set(tempb);

                        tempb = controlPs.CsssCacheEn[j + 1].Get();
                        controlPs.CsssCacheEn[j + 1].Set(controlPs.CsssCacheEn[j].Get());
                        controlPs.CsssCacheEn[j].Set(tempb);
                        for (var k = 0; k < 8; k++)
                        {
                            tempi = controlPs.CsssCoeff[j + 1][k].Get();
                            controlPs.CsssCoeff[j + 1][k].Set(controlPs.CsssCoeff[j][k].Get());
                            controlPs.CsssCoeff[j][k].Set(tempi);
                        }

                        // Because the comparison is a strict >, slots with equal cutoffs keep
                        // their order.
                        break;
                    }
                    i++;
                }
            }

            // Calculates the group shaping delay.
            const double delayCoefficient = -1.05;
            for (i = 0; i < numberOfSubbands; i++)
            {
                // Gives the delay in ms, which falls as frequency rises. A cutoff of 1000 Hz gives
                // 4.78 * 1165.4^-1.05 * 1000 ≈ 2.88 ms.
                var shiftedFrequency = 165.4 + cutoffFrequency[i];
                internals.GroupShapingDelay_ms[i] =
                    4.78 * Math.Pow(shiftedFrequency, delayCoefficient) * 1000;
            }

            // GD correction.
            if (numberOfSubbands > 0)
            {
                // After sorting, the last slot has the highest cutoff; its delay is raised to at
                // least 1.55 ms.
                internals.GroupShapingDelay_ms[numberOfSubbands - 1] = Math.Max(
                    1.55,
                    internals.GroupShapingDelay_ms[numberOfSubbands - 1]);
            }

            // Special cases.
            switch (numberOfSubbands)
            {
                // Fewer than 8 slots take no override.
                case 8 or 9:
                    {
                        // With 8 slots and transient reduction on, NR splitting is cleared for
                        // both slots 4 and 5; with 9, 10 or 11 slots, only slot 5 is cleared.
                        if (numberOfSubbands == 8 && trMd.OperationMode == TrOperationMode.TransientReduction)
                            internals.NrSfbEnabled[4] = 0;

                        // Sets the top four slots to 1.55: slots 4..7 for 8 slots, 5..8 for 9.
                        for (i = numberOfSubbands - 4; i < numberOfSubbands; i++)
                        {
                            internals.GroupShapingDelay_ms[i] = 1.55;
                        }

                        if (trMd.OperationMode == TrOperationMode.TransientReduction)
                            internals.NrSfbEnabled[5] = 0;
                        break;
                    }
                case 10:
                    {
                        // From slot 5 up to the last slot.
                        for (i = 5; i < numberOfSubbands; i++)
                        {
                            internals.GroupShapingDelay_ms[i] = 1.55;
                        }

                        if (trMd.OperationMode == TrOperationMode.TransientReduction)
                            internals.NrSfbEnabled[5] = 0;
                        break;
                    }
                case 11:
                    {
                        if (trMd.OperationMode == TrOperationMode.TransientReduction)
                            internals.NrSfbEnabled[5] = 0;

                        for (i = 5; i < numberOfSubbands; i++)
                        {
                            internals.GroupShapingDelay_ms[i] = 1.55;
                        }

                        break;
                    }
                case 12:
                    {
                        // Slots 6..11.
                        for (i = 6; i < numberOfSubbands; i++)
                        {
                            internals.GroupShapingDelay_ms[i] = 1.55;
                        }

                        break;
                    }
            }

            // The group shaping delay of each channel is at least the group shaping delay of the highest frequency channel.
            for (i = numberOfSubbands - 1; i >= 0; i--)
                internals.GroupShapingDelay_ms[i] = Math.Max(internals.GroupShapingDelay_ms[i], internals.GroupShapingDelay_ms[numberOfSubbands - 1]);
        }
    }
}
