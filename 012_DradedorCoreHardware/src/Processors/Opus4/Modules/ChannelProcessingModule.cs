/*
 * Turns up to 12 channel settings into filter-bank, control and zero-crossing register values plus
 * derived internals. Channels in Csss or Env mode are packed, in input order, into the lowest
 * slots, and FbAdd records the slot each input channel went to. The slots are then reordered by
 * ascending center frequency, and every per-slot value and the FbAdd mapping move with them. Group
 * shaping delays come from the sorted center frequencies, then fixed overrides apply that depend
 * on the active slot count and on transient reduction. NR subband flags are set before the sort
 * and adjusted after it.
 */
using System;
using System.Linq;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class ChannelProcessingModule
    {
        /// <summary>
        /// Per-channel arrays are indexed up to 12 entries and CsssCoeff rows up to 8; results are
        /// written into the passed sets and internals, and nothing is returned.
        /// </summary>
        internal static void Assemble(
            ChannelProcessingMetadata cpMd,
            FilterBankMetadata fbMd,
            NoiseReductionMetadata nrMd,
            TransientReductionMetadata trMd,
            ProgramBankInternals internals,
            FilterBankParameterSet fbPs,
            ControlParameterSet controlPs,
            ZeroCrossingParameterSet zcPs)
        {
            // Number of active (Csss or Env) channels found so far, which is also the next free
            // packed slot.
            var counter = 0;
            // Center frequency per packed slot, used as the sort key and for the delay formula;
            // slots at or past counter stay 0.
            var centerFrequencies = new double[12];
            // Input channel that occupies each packed slot, so the sort can reach that channel's
            // FbAdd entry; slots past counter keep the initial 15.
            var indexes = new int[] { 15, 15, 15, 15, 15, 15, 15, 15, 15, 15, 15, 15 };

            // Initialize default.
            for (var i = 0; i < 12; i++)
            {
                // Every slot is reset first, so channels that are neither Csss nor Env, and slots
                // past the last active one, end up disabled.
                zcPs.CsssEn[i].Set(false);
                controlPs.CsssCacheEn[i].Set(false);
                fbPs.EnableChannels[i].Set(false);
                controlPs.FbAdd[i].Set(15); // UCDR expects 15 for off.
                for (var j = 0; j < 8; j++)
                {
                    controlPs.CsssCoeff[i][j].Set(0);
                }
            }

            for (var i = 0; i < 12; i++)
            {
                // Csss flags and coefficients go to the packed slot counter, which is only
                // advanced further down, so they line up with the filter-bank data of the same
                // channel.
                if (cpMd.ChannelOperationMode[i] == CpChannelOperationMode.Csss)
                {
                    zcPs.CsssEn[counter].Set(true);
                    controlPs.CsssCacheEn[counter].Set(true);
                    for (var j = 0; j < 8; j++)
                    {
                        // PCM -> {0, 1, 2, ... 15}.
                        var cfc = new FloatComparer(
                            2.220446049250313e-16,
                            FloatComparer.ComparisonMethod.AbsoluteOrRelative,
                            double.Epsilon);
                        // Exact 1.0 and 0.0 map to codes 1 and 0. Any other value is scaled by 16
                        // and rounded: 0.5 gives 8, 0.06 rounds to 1 and is stored as 0, and 0.95
                        // rounds to 15 and is stored as 1.
                        if (cfc.Equal(cpMd.ChannelSpecificSamplingSequence[i][j], 1.0))
                        {
                            controlPs.CsssCoeff[counter][j].Set(1);
                        }
                        else if (cfc.Equal(cpMd.ChannelSpecificSamplingSequence[i][j], 0.0))
                        {
                            controlPs.CsssCoeff[counter][j].Set(0);
                        }
                        else
                        {
                            var tempValue = (uint)Math.Round(cpMd.ChannelSpecificSamplingSequence[i][j] * 16);
                            if (tempValue == 1)
                            {
                                tempValue = 0;
                            }
                            else if (tempValue >= 15)
                            {
                                tempValue = 1;
                            }
                            controlPs.CsssCoeff[counter][j].Set((int)tempValue);
                        }
                    }
                }

                // Csss channels also pass through here, so both modes get a slot; any other mode
                // leaves the input channel's FbAdd at 15.
                if (cpMd.ChannelOperationMode[i] == CpChannelOperationMode.Csss
                    || cpMd.ChannelOperationMode[i] == CpChannelOperationMode.Env)
                {
                    internals.FUp_Hz[counter] = fbMd.MaximumFrequency[i];
                    internals.FDown_Hz[counter] = fbMd.MinimumFrequency[i];
                    // Example: a band from 500 to 1500 Hz gives a center of 1000 Hz.
                    centerFrequencies[counter] = 0.5 * (internals.FUp_Hz[counter] + internals.FDown_Hz[counter]);
                    indexes[counter] = i;
                    fbPs.EnableChannels[counter].Set(true);
                    internals.DesiredEnvelopeRate_Hz[counter] = cpMd.DesiredEnvelopeRate[i];
                    // FbAdd is indexed by the input channel, not by the slot, and holds the slot
                    // number that channel was packed into.
                    controlPs.FbAdd[i].Set(counter);
                    counter++;
                }
            }

            // NR subband splitting. If NR is off, disable it.
            if (nrMd.OperationMode == NrOperationMode.On)
            {
                // Only the first six slots carry an NR subband flag, read from NrSubbandSplitting
                // at the slot index; a slot not enabled above keeps its previous value.
                for (var i = 0; i < 6; i++)
                {
                    if (fbPs.EnableChannels[i].Get())
                    {
                        internals.NrSfbEnabled[i] = cpMd.NrSubbandSplitting[i];
                    }
                }
            }
            else
            {
                for (var i = 0; i < 6; i++)
                {
                    internals.NrSfbEnabled[i] = 0;
                }
            }

            // Sort the outputs in such a way that the highest frequency is highest index.
            var counter2 = 0;
            // Each pass swaps the first out-of-order neighbour pair and starts over. counter2
            // counts the in-order pairs seen before that swap, so only a pass with no swap lets it
            // reach counter - 1 and end the loop. With zero or one active slot the loop does not
            // run.
            while (counter2 < counter - 1)
            {
                counter2 = 0;
                for (var i = 0; i < counter - 1; i++)
                {
                    if (centerFrequencies[i] > centerFrequencies[i + 1])
                    {
                        // Swap:
                        var temp = internals.FUp_Hz[i + 1];
                        internals.FUp_Hz[i + 1] = internals.FUp_Hz[i];
                        internals.FUp_Hz[i] = temp;

                        temp = internals.FDown_Hz[i + 1];
                        internals.FDown_Hz[i + 1] = internals.FDown_Hz[i];
                        internals.FDown_Hz[i] = temp;

                        var rateTemp = internals.DesiredEnvelopeRate_Hz[i + 1];
                        internals.DesiredEnvelopeRate_Hz[i + 1] = internals.DesiredEnvelopeRate_Hz[i];
                        internals.DesiredEnvelopeRate_Hz[i] = rateTemp;

                        var doubleTemp = centerFrequencies[i + 1];
                        centerFrequencies[i + 1] = centerFrequencies[i];
                        centerFrequencies[i] = doubleTemp;

                        // FbAdd is swapped at the two input channels held in indexes, so each
                        // input channel keeps pointing at the slot its data now occupies. Example:
                        // input 0 at 3000 Hz and input 1 at 500 Hz start with FbAdd 0 and 1 and
                        // end with 1 and 0.
                        var intTemp = controlPs.FbAdd[indexes[i + 1]].Get();
                        controlPs.FbAdd[indexes[i + 1]].Set(controlPs.FbAdd[indexes[i]].Get());
                        controlPs.FbAdd[indexes[i]].Set(intTemp);

                        intTemp = indexes[i + 1];
                        indexes[i + 1] = indexes[i];
                        indexes[i] = intTemp;

                        // Csss flags and coefficients move with the slot; EnableChannels needs no
                        // swap because every slot below counter is enabled.
                        var boolTemp = zcPs.CsssEn[i + 1].Get();
                        zcPs.CsssEn[i + 1].Set(zcPs.CsssEn[i].Get());
                        zcPs.CsssEn[i].Set(boolTemp);

                        boolTemp = controlPs.CsssCacheEn[i + 1].Get();
                        controlPs.CsssCacheEn[i + 1].Set(controlPs.CsssCacheEn[i].Get());
                        controlPs.CsssCacheEn[i].Set(boolTemp);

                        for (var j = 0; j < 8; j++)
                        {
                            intTemp = controlPs.CsssCoeff[i + 1][j].Get();
                            controlPs.CsssCoeff[i + 1][j].Set(controlPs.CsssCoeff[i][j].Get());
                            controlPs.CsssCoeff[i][j].Set(intTemp);
                        }

                        break;
                    }

                    counter2++;
                }
            }

            // Exponent of the delay curve; it is negative, so the delay falls as the center
            // frequency rises.
            var alpha = -1.05;

            for (var i = 0; i < counter; i++)
            {
                // OMM CI + OR CI : GS[ms] = k * (165.4+CI) ^ -alpha
                // According to Einsassungen UMDR. 51181-8339_UMDR_RevB_UnrestricedRevB.pdf p.41
                var temp = 165.4 + centerFrequencies[i];
                // Delay in ms is 4.78 * (165.4 + center)^-1.05 * 1000. Example: a 1000 Hz center
                // gives about 4.78 * 0.000603 * 1000 = 2.88 ms.
                internals.GroupShapingDelay_ms[i] = 4.78 * Math.Pow(temp, alpha) * 1000;
            }

            if (counter > 0)
            {
                // The highest-frequency slot gets at least 1.55 ms; the final loop below lifts
                // every lower slot to that value.
                internals.GroupShapingDelay_ms[counter - 1] = Math.Max(1.55, internals.GroupShapingDelay_ms[counter - 1]);
            }

            // With 8 to 12 active slots the upper slots get a fixed 1.55 ms, replacing the formula
            // even where it gave more. With transient reduction, NR flag 4 is cleared for 8 slots
            // only, and flag 5 for 8 to 11 slots.
            if (counter == 8 && trMd.OperationMode == TrOperationMode.TransientReduction)
            {
                internals.NrSfbEnabled[4] = 0;
            }

            if (counter == 8 || counter == 9)
            {
                // For 8 slots this covers slots 4 to 7, and for 9 slots, slots 5 to 8.
                for (var i = counter - 4; i < counter; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }

                if (trMd.OperationMode == TrOperationMode.TransientReduction)
                {
                    internals.NrSfbEnabled[5] = 0;
                }
            }

            if (counter == 10)
            {
                for (var i = 5; i < counter; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }

                if (trMd.OperationMode == TrOperationMode.TransientReduction)
                {
                    internals.NrSfbEnabled[5] = 0;
                }
            }

            if (counter == 11)
            {
                if (trMd.OperationMode == TrOperationMode.TransientReduction)
                {
                    internals.NrSfbEnabled[5] = 0;
                }

                for (var i = 5; i < counter; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }
            }

            if (counter == 12)
            {
                for (var i = 6; i < counter; i++)
                {
                    internals.GroupShapingDelay_ms[i] = 1.55;
                }
            }

            // Every slot is raised to at least the last slot's delay, which the steps above leave
            // at 1.55 ms or more. No lower slot ends up shorter than the highest one; with no
            // active slot the loop does not run.
            for (var i = counter - 1; i >= 0; i--)
            {
                internals.GroupShapingDelay_ms[i] = Math.Max(internals.GroupShapingDelay_ms[i], internals.GroupShapingDelay_ms[counter - 1]);
            }
        }
    }
}
