/*
 * Turns stimulation metadata and per-channel phase durations from the map into control-register
 * values: the duration of each channel, distance slots, 192 sequence RAM words, N-of-M selection
 * and EMS flags. The static Assemble at the bottom picks the implant type from the protocol and
 * sets N-of-M. It then builds one StimulationFrameObject, and only after that does it set EMS.
 * StimulationFrameConditions takes the frame-wide settings and clock periods once and checks them.
 * StimulationPulseConditions, built from it, quantizes per-channel durations.
 * StimulationGroupObject reads both to get its timing. Inside the frame object, durations must
 * exist before groups, group distances before distance registers, and groups before the sequence
 * RAM.
 */
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;
using Dradedor.Core.Utility.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    /// <summary>
    /// Only the static Assemble can be reached from outside; all results are written through the
    /// ControlParameterSet passed in, and the nested classes keep no state between calls.
    /// </summary>
    internal class StimulationModule
    {
        #region --- StimulationFrameObject nested class ---
        /// <summary>
        /// Holds the groups of one frame while it is assembled. Its lists are filled but never
        /// cleared, so each instance serves a single Assemble call, and the static entry point
        /// creates a new one every time.
        /// </summary>
        private class StimulationFrameObject
        {
            /// <summary>
            /// Groups in sequence RAM order. Index i matches desiredPulseDistances[i] and
            /// effectiveGroupDistanceInBits[i]. The successor of a group is taken as (i + 1) %
            /// Count, so the last group's successor wraps to the first.
            /// </summary>
            private readonly List<StimulationGroupObject> allGroups = new List<StimulationGroupObject>();
            /// <summary>
            /// Desired time in microseconds after each group, copied unchanged from
            /// SequenceRamGroupsTime.
            /// </summary>
            private readonly List<double> desiredPulseDistances = new List<double>();
            /// <summary>
            /// Filled by CheckTimingConstraints with one rounded distance per group, counted in 600
            /// kHz processor cycles, and read afterwards by GenerateGroupDistanceTiming.
            /// </summary>
            private readonly List<uint> effectiveGroupDistanceInBits = new List<uint>();
            private readonly ChannelDistances innerChannelDistances = new ChannelDistances();
            /// <summary>
            /// Sum of all group times in microseconds, kept as the reference for the 3 % frame-rate
            /// deviation check.
            /// </summary>
            private double desiredFrameTime;

            /// <summary>
            /// Quantizes channel durations, turns the sequence RAM groups into group objects, then
            /// runs the timing check, the distance register setup and the sequence RAM build in
            /// that order. Each later step reads lists that the earlier one filled.
            /// </summary>
            internal void Assemble(StimulationMetadata stmMd, MaplawMetadata mapMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dwgenPs)
            {
                // Building the frame conditions checks protocol, pulse shape, operation mode and
                // implant type first, so an invalid combination throws before any duration
                // register is touched here.
                StimulationFrameConditions frameConditions = new StimulationFrameConditions(stmMd, controlPs, dwgenPs);
                // Every channel starts undefined at -1, so only channels registered in the loop
                // below count as active for AddPulse.
                StimulationPulseConditions pulseConditions = new StimulationPulseConditions(frameConditions);

                // Receives the quantized duration that AddChannel returns through its out
                // parameter; channels that are skipped keep 0.
                double[] effectivePhaseDurationsByMap = new double[numberOfChannels];
                for (uint channel = 0; channel < numberOfChannels; channel++)
                {
                    // set duration to zero before use
                    controlPs.Duration[(int)channel].Set(0);
                    // Zeroing first makes sure that a channel whose map duration is not positive
                    // leaves this method with a duration register of 0.
                    effectivePhaseDurationsByMap[channel] = 0;

                    // Only a positive map duration activates a channel. A channel left inactive
                    // makes AddPulse throw if a sequence group names it.
                    if (mapMd.PulsePhaseDuration[channel] > 0)
                    {
                        // AddChannel rounds to the protocol's step, throws when the result is
                        // outside the protocol's range, and throws when the channel was already
                        // defined.
                        pulseConditions.AddChannel(mapMd.PulsePhaseDuration[channel], channel, out effectivePhaseDurationsByMap[channel]);
                        // For Dp40++ the stored bit value is k * 32, not a count of duration
                        // cycles, so this register holds a different kind of value depending on
                        // the protocol.
                        controlPs.Duration[(int)channel].Set((int)pulseConditions.PhaseDuration_bit[channel]);
                    }
                }

                desiredFrameTime = 0;
                // Walks the groups in order until the first one whose count is zero.
                for (uint group = 0; group < stmMd.SequenceRamGroups.Length; group++)
                {
                    uint numberOfParallelOrSequentialPulses = stmMd.SequenceRamGroupsCount[group];
                    // A count of zero ends the frame, and any later groups are ignored even if
                    // they hold entries.
                    if (numberOfParallelOrSequentialPulses == 0)
                    {
                        break;
                    }

                    // The same group time is kept per group for the distance check and is also
                    // summed into the frame time.
                    double groupDistance = stmMd.SequenceRamGroupsTime[group];
                    desiredFrameTime += stmMd.SequenceRamGroupsTime[group];

                    List<uint> pulsesInGroup = new List<uint>();
                    // Sequence entries are 1-based channel numbers and 0 marks an empty slot. For
                    // example, entries {3, 0, 5} become channels 2 and 4. An entry above 12 yields
                    // a channel of 12 or more, and AddPulse rejects it.
                    for (uint pulse = 0; pulse < stmMd.SequenceRamGroups[group].Length; pulse++)
                    {
                        if (stmMd.SequenceRamGroups[group][pulse] >= 1)
                        {
                            pulsesInGroup.Add(stmMd.SequenceRamGroups[group][pulse] - 1);
                        }
                    }
                    uint numberOfPulsesInGroup = (uint)pulsesInGroup.Count;

                    // In simultaneous mode the group count is taken directly as N. SetN throws for
                    // 0, for more than 12, and for N above 1 with Dp40X/C/+.
                    if (stmMd.ImplantOperationMode == StmImplantOperationMode.Simultaneous)
                    {
                        StimulationGroupObject actGroup = new StimulationGroupObject(frameConditions, pulseConditions);
                        foreach (uint channel in pulsesInGroup)
                        {
                            actGroup.AddPulse(channel);
                        }

                        // SetN runs after all AddPulse calls, so during those calls
                        // numberOfParallelPulses still has its default of 1.
                        actGroup.SetN(numberOfParallelOrSequentialPulses);
                        allGroups.Add(actGroup);
                        desiredPulseDistances.Add(groupDistance);
                        continue;
                    }

                    // Sequential mode, N must be either 1 OR M
                    if (numberOfParallelOrSequentialPulses == 1)
                    {
                        // the t_ext i of the actual group depends on the phase duration of its pulses, so we need to create a new group
                        StimulationGroupObject actGroup = new StimulationGroupObject(frameConditions, pulseConditions);
                        foreach (uint channel in pulsesInGroup)
                        {
                            actGroup.AddPulse(channel);
                        }
                        actGroup.SetN(numberOfParallelOrSequentialPulses);
                        allGroups.Add(actGroup);
                        desiredPulseDistances.Add(groupDistance);
                        continue;
                    }

                    // only high sequential is supported
                    if (numberOfPulsesInGroup != numberOfParallelOrSequentialPulses)
                    {
                        // Example: a group that lists three channels but has a count of 2 lands
                        // here and stops assembly with an exception.
                        throw new InvalidOperationException("High Sequential mode with N!=M detected, this is currently not supported.");
                    }
                    else
                    {
                        StimulationGroupObject actGroup = new StimulationGroupObject(frameConditions, pulseConditions);
                        foreach (uint channel in pulsesInGroup)
                        {
                            actGroup.AddPulse(channel);
                        }
                        // Here the pulse count equals the requested count, so either value gives
                        // the same N.
                        actGroup.SetN(numberOfPulsesInGroup);
                        allGroups.Add(actGroup);
                        desiredPulseDistances.Add(groupDistance);
                    }
                }

                // Must come first, because it fills effectiveGroupDistanceInBits, which the next
                // two steps read.
                CheckTimingConstraints(stmMd, frameConditions);
                GenerateGroupDistanceTiming(stmMd, frameConditions, controlPs);
                BuildSequenceRamVector(controlPs);
            }

            /// <summary>
            /// For each group it builds three lower bounds in microseconds on the distance to the
            /// next group. With UseDesiredPulseDistance the desired distance must meet all three;
            /// otherwise the largest bound is used. The result is rounded to 600 kHz cycles, and
            /// the summed frame is then checked against the desired frame time.
            /// </summary>
            private void CheckTimingConstraints(StimulationMetadata stmMd, StimulationFrameConditions frameConditions)
            {
                List<double> cond1 = new List<double>();
                List<double> cond2 = new List<double>();
                List<double> cond3 = new List<double>();
                double t_wait_us = 0;
                if (stmMd.EmsMode != StmEmsMode.Off)
                {
                    // With EMS active the wait is 12 cycles of about 1.667 µs each, which is about
                    // 20 µs, added to the first two bounds.
                    t_wait_us = 12 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                }
                double t_cah_us = 0;
                if (frameConditions.IsPowerSaveActive)
                {
                    // Power save counts as active when the power-save register is above 4; it adds
                    // 4 cycles, about 6.67 µs, to bound two only.
                    t_cah_us = 4 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                }

                for (int group = 0; group < allGroups.Count; group++)
                {
                    // Bound one: the next group, with wrap-around, must have time to be processed
                    // before its distance runs out.
                    cond1.Add(allGroups[(group + 1) % allGroups.Count].GetGroupProcessingTime() + t_wait_us);
                    // Bound two: this group's transmission plus extension, plus the waits. T400_us
                    // adds about 3.33 µs only for Dp40X/C.
                    cond2.Add(allGroups[group].GetPulseTransmissionTime() + allGroups[group].GetPulseTransmissionTimeExtension() + t_wait_us + t_cah_us +
                              frameConditions.T400_us);
                    // Bound three: this group's execution time, corrected by the difference
                    // between this group's transmission time and the next group's.
                    cond3.Add(allGroups[group].GetPulseTransmissionTime() - allGroups[(group + 1) % allGroups.Count].GetPulseTransmissionTime() +
                              allGroups[group].GetPulseExecutionTime());

                    if (stmMd.UseDesiredPulseDistance)
                    {
                        // The desired distance is shifted by the difference in transmission times.
                        // Example: desired 100 µs, next group T = 20 µs, this group T = 25 µs
                        // gives 105 µs.
                        double desiredGroupDist = desiredPulseDistances[group]
                                                  - allGroups[(group + 1) % allGroups.Count].GetPulseTransmissionTime()
                                                  + allGroups[group].GetPulseTransmissionTime();
                        // A tolerance of 1e-12 lets a distance that equals a bound up to
                        // floating-point noise pass.
                        FloatComparer cmp = new FloatComparer(1e-12);
                        // The bounds are tested in order, so only the first one violated is
                        // reported.
                        if (cmp.Less(desiredGroupDist, cond1[group]))
                        {
                            throw new InvalidOperationException("The desired distance in group " + group + " does not meet the requirement cond1 (G_i >= P_i+1 + emsAdd + waitCycle). "
                                + "desired group distance = " + desiredGroupDist + ", possible group distance = " + cond1[group] + ".");
                        }
                        else if (cmp.Less(desiredGroupDist, cond2[group]))
                        {
                            throw new InvalidOperationException("The desired distance in group " + group + " does not meet the requirement cond2 (G_i >= T_i + T_ext_i + emsAdd). "
                                + " desired group distance = " + desiredGroupDist + ", possible group distance = " + cond2[group] + ".");
                        }
                        else if (cmp.Less(desiredGroupDist, cond3[group]))
                        {
                            throw new InvalidOperationException("The desired distance in group " + group + " does not meet the requirement cond3 (G_i >= T_i - T_i+1 + E_i)."
                                + "desired group distance G = " + desiredGroupDist + ", possible group distance = " + cond3[group] + ".");
                        }

                        // Example: 105 µs / 1.6667 µs = 63 cycles. Halves round away from zero.
                        effectiveGroupDistanceInBits.Add((uint)Math.Round(desiredGroupDist / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        // Example: bounds of 30, 40 and 35 µs give 40 µs, which is 24 cycles.
                        double desiredGroupDist = Math.Max(Math.Max(cond1.Last(), cond2.Last()), cond3.Last());
                        effectiveGroupDistanceInBits.Add((uint)Math.Round(desiredGroupDist / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                    }
                }

                // The frame length is rebuilt from the rounded cycles, so the deviation below
                // measures the rounding error plus any raising to the bounds.
                uint actualFrameTimeBits = 0;
                foreach (uint group in effectiveGroupDistanceInBits)
                {
                    actualFrameTimeBits += group;
                }
                double actualFrameTime = actualFrameTimeBits * frameConditions.ClockCycleTimeProcessor600kHz_us;

                // Example: desired 1000 µs and actual 1020 µs give 2 %, which passes; an actual
                // 1040 µs gives 4 % and throws. The check applies only with
                // UseDesiredPulseDistance.
                double deviation_rel = Math.Abs(actualFrameTime - desiredFrameTime) / desiredFrameTime * 100;
                double maxDeviation_rel = 3;

                // check whether the actual frame rate is within the allowed tolerance specified by maxDeviation_rel
                if (stmMd.UseDesiredPulseDistance && (deviation_rel > maxDeviation_rel))
                {
                    throw new InvalidOperationException("The frame rate deviates from the desired frame rate by more then "
                                                       + maxDeviation_rel + "%."
                                                       + "Frame rate = " + (1e6 / actualFrameTime) + " [Hz], desired frame rate = " + (1e6 / desiredFrameTime) + ".");
                }
            }

            /// <summary>
            /// Writes the distance registers, and only when UseFixedFrameTiming is set. Every
            /// channel of a group gets that group's distance minus one cycle. Slots 12 to 15 get
            /// the special distances and the largest processing time in cycles.
            /// </summary>
            private void GenerateGroupDistanceTiming(StimulationMetadata stmMd, StimulationFrameConditions frameConditions, ControlParameterSet controlPs)
            {
                if (allGroups.Count == 0)
                {
                    throw new InvalidOperationException("There is no pulse group defined.");
                }

                // Starting at 255 caps the minimum at 255 even when every group distance is
                // larger.
                uint globalMinDistBits = 255;
                uint globalMaxProcBits = 0;
                for (int group = 0; group < allGroups.Count; group++)
                {
                    globalMinDistBits = Math.Min(globalMinDistBits, effectiveGroupDistanceInBits[group]);
                    // The processing time is a whole number of cycles times the period, so this
                    // division recovers 7 + pulses + CIC + VC cycles.
                    globalMaxProcBits = Math.Max(globalMaxProcBits, (uint)Math.Round(allGroups[group].GetGroupProcessingTime()
                                               / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                }

                // This throw is also what keeps the subtraction below from wrapping the unsigned
                // value.
                if (globalMaxProcBits > globalMinDistBits)
                {
                    throw new InvalidOperationException("The global minimal distance (" + globalMinDistBits + ") is smaller than the global maximal processing time (" + globalMaxProcBits + ").");
                }
                globalMinDistBits -= globalMaxProcBits;

                // Channels that belong to no group keep 0 here, and 0 is written to their
                // register.
                int[] actualCh2DistVec = Enumerable.Repeat(0, numberOfChannels).ToArray();

                // Without fixed frame timing this method writes no Distance register at all.
                if (stmMd.UseFixedFrameTiming)
                {
                    for (int group = 0; group < allGroups.Count; group++)
                    {
                        // A channel that appears in several groups is reported once per group,
                        // which lets ChannelDistances notice differing values.
                        foreach (uint pulseChannel in allGroups[group].Pulses)
                        {
                            innerChannelDistances.SetDistance(pulseChannel, effectiveGroupDistanceInBits[group]);
                        }
                    }

                    // When every channel has a single distance value, its register gets that value
                    // directly.
                    if (innerChannelDistances.AreAllChannelsUnique)
                    {
                        for (int channel = 0; channel < numberOfChannels; channel++)
                        {
                            actualCh2DistVec[channel] = (int)innerChannelDistances.MinDistances[channel];
                        }
                    }
                    else // typically this else-path cannot be realized with 192 sequence rams
                    {
                        // subtract globalMinDistBits from all effectiveGridDist values
                        List<uint> effReducedGroupDistInBits = new List<uint>();
                        // This branch always ends in the NotSupportedException below, so a frame
                        // in which one channel would need two different distances is rejected and
                        // no register is written.
                        for (int group = 0; group < allGroups.Count; group++)
                        {
                            effReducedGroupDistInBits.Add(effectiveGroupDistanceInBits[group] - globalMinDistBits);
                        }

                        // take into account potential Special Distances (DO NOT yet USE)
                        for (int group = 0; group < allGroups.Count; group++)
                        {
                            effReducedGroupDistInBits[group] -= globalMaxProcBits;
                            // Greedy split: the largest special distance is subtracted as often as
                            // it fits, then the next two, and each subtraction adds a matching
                            // address to the successor group's list.
                            while (effReducedGroupDistInBits[group] >= AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[2])
                            {
                                effReducedGroupDistInBits[group] -= AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[2];
                                allGroups[(group + 1) % allGroups.Count].AddSpecialDistAddress(14); // adds '1110' = binary representation of ('D' = DIST_1025)
                            }
                            while (effReducedGroupDistInBits[group] >= AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[1])
                            {
                                effReducedGroupDistInBits[group] -= AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[1];
                                allGroups[(group + 1) % allGroups.Count].AddSpecialDistAddress(13); // adds '1101' = binary representation of ('C' = DIST_1024)
                            }
                            while (effReducedGroupDistInBits[group] >= AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[0])
                            {
                                effReducedGroupDistInBits[group] -= AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[0];
                                allGroups[(group + 1) % allGroups.Count].AddSpecialDistAddress(12); // adds '1100' = binary representation of ('B' = DIST_1023)
                            }
                            allGroups[(group + 1) % allGroups.Count].AddSpecialDistAddress(15); // adds '1111' = binary representation of ('F' = DIST_OFF)
                        }

                        for (int channel = 0; channel < numberOfChannels; channel++)
                        {
                            actualCh2DistVec[channel] = (int)globalMinDistBits;
                        }

                        throw new NotSupportedException("Special DISTs are currently not desired!");
                    }

                    for (int channel = 0; channel < numberOfChannels; channel++)
                    {
                        // Example: 63 cycles becomes 62; a channel with 0 stays 0 instead of going
                        // negative.
                        controlPs.Distance[channel].Set(Math.Max(actualCh2DistVec[channel] - 1, 0)); // CCI-238: processing always takes one bit cycle longer, so that last pulse is scheduled one bit earlier
                    }

                    // Index 12 is the first slot after the channel registers. Slots 12, 13 and 14
                    // get special values [0], [1] and [2], the same pairing used by addresses 12,
                    // 13 and 14 in the branch above.
                    controlPs.Distance[numberOfChannels].Set((int)AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[0]);
                    controlPs.Distance[13].Set((int)AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[1]);
                    controlPs.Distance[14].Set((int)AsicConstantsOpus4.Stimulation.SpecialDistanceValuesInBits[2]);

                    //CCI-242 adding globalMaxProcessingCycles+1 instead of globalMaxProcessingCycles will produce no operational error even when CCI-238 is implemented!
                    controlPs.Distance[15].Set((int)globalMaxProcBits);
                }
            }

            /// <summary>
            /// Joins the words of each group into one vector of 192 entries, pads the unused tail
            /// with 0, and throws as soon as a word would go past entry 191. All 192 registers are
            /// then written.
            /// </summary>
            private void BuildSequenceRamVector(ControlParameterSet controlPs)
            {
                List<uint> sequenceRamVector = Enumerable.ToList(Enumerable.Repeat((uint)0, 192));
                // Reused for every group; BuildSequenceRamForThisGroup clears it before it adds
                // words.
                List<uint> sequenceRamMem = new List<uint>();
                int iSrm = 0;
                for (int actGroup = 0; actGroup < allGroups.Count; actGroup++)
                {
                    // Only the last group gets flag 8 in its final word.
                    bool isLastGroup = actGroup == allGroups.Count - 1;
                    allGroups[actGroup].BuildSequenceRamForThisGroup(isLastGroup, sequenceRamMem);
                    foreach (uint data in sequenceRamMem)
                    {
                        // Checked before each write, so a frame that does not fit throws before
                        // any SequenceRam register is set.
                        if (iSrm >= 192)
                        {
                            throw new InvalidOperationException("The desired frame structure cannot be realized with " + sequenceRamVector.Count + " sequence ram elements.");
                        }
                        sequenceRamVector[iSrm++] = data;
                    }
                }

                // Writing all 192 entries overwrites words left over from a longer earlier frame
                // with 0.
                for (int i = 0; i < 192; i++)
                {
                    controlPs.SequenceRam[i].Set((int)sequenceRamVector[i]);
                }
            }

            /// <summary>
            /// Records, per channel, the smallest distance it was given. It also notes whether any
            /// channel was given two different values, which switches to the branch that is
            /// rejected.
            /// </summary>
            private sealed class ChannelDistances
            {
                /// <summary>
                /// Fixed at 12 entries, so the channel must be below 12, which AddPulse enforces
                /// before a channel reaches any group.
                /// </summary>
                private readonly uint[] counters = Enumerable.ToArray(Enumerable.Repeat((uint)0, 12));
                public readonly uint[] MinDistances = Enumerable.ToArray(Enumerable.Repeat((uint)0, 12));
                private readonly bool[] differentDistanceValues = Enumerable.ToArray(Enumerable.Repeat(false, 12));
                public bool AreAllChannelsUnique { get; private set; } = true;

                public void SetDistance(uint channel, uint distanceInBits)
                {
                    // The first value is stored directly; applying Min against the initial 0 would
                    // keep 0.
                    if (counters[channel] == 0)
                    {
                        MinDistances[channel] = distanceInBits;
                    }
                    else
                    {
                        // New values are compared against the current minimum. Example: 40 then 30
                        // sets the flag and keeps 30; a third value of 30 adds nothing new.
                        if (distanceInBits != MinDistances[channel])
                        {
                            differentDistanceValues[channel] = true;
                            AreAllChannelsUnique = false;
                        }
                        MinDistances[channel] = Math.Min(MinDistances[channel], distanceInBits);
                    }

                    counters[channel]++;
                }
            }
        }
        #endregion --- StimulationFrameObject nested class ---

        #region --- StimulationGroupObject nested class ---
        /// <summary>
        /// A set of channels sent in one sequence RAM group. Its maximum phase duration and
        /// extension bits drive its timing formulas, N sets how many pulses share a data word, and
        /// it produces the group's sequence RAM words.
        /// </summary>
        private class StimulationGroupObject
        {
            private readonly StimulationFrameConditions frameConditions;
            private readonly StimulationPulseConditions pulseConditions;
            /// <summary>
            /// Largest phase duration among the group's pulses; it stays 0 until the first
            /// AddPulse.
            /// </summary>
            private double maxPhaseDuration_us;
            /// <summary>
            /// Largest number of Dp40++ extension bits among the pulses, used for the Dp40++
            /// extension and execution times.
            /// </summary>
            private uint maxExtensionBits;

            /// <summary>
            /// Channels in insertion order; they are written to sequence RAM in this same order.
            /// </summary>
            public readonly List<uint> Pulses = new List<uint>();

            /// <summary>
            /// Filled only by the special-distance branch; these words are placed before the
            /// group's own words and are left out of the parity.
            /// </summary>
            private readonly List<uint> specialDistAddresses = new List<uint>();
            /// <summary>
            /// Starts at 1, so without a successful SetN the group counts as one pulse per data
            /// word.
            /// </summary>
            private uint numberOfParallelPulses = 1;

            public StimulationGroupObject(StimulationFrameConditions frameConditions, StimulationPulseConditions pulseConditions)
            {
                if (frameConditions == null)
                {
                    throw new ArgumentNullException(nameof(frameConditions));
                }

                if (pulseConditions == null)
                {
                    throw new ArgumentNullException(nameof(pulseConditions));
                }

                this.frameConditions = frameConditions;
                this.pulseConditions = pulseConditions;
            }

            public void AddPulse(uint channel)
            {
                // Channels are 0-based; the 1-based RAM entries have already been shifted down by
                // one.
                if (channel >= 12)
                {
                    throw new ArgumentOutOfRangeException(nameof(channel), "Channels must range from 0 to 11.");
                }

                // Active means AddChannel was called for the channel because its map duration was
                // positive.
                if (!pulseConditions.IsElementActive(channel))
                {
                    throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because it is inactive.");
                }

                // The first pulse sets both maxima; later pulses can only raise them.
                if (Pulses.Count == 0)
                {
                    maxPhaseDuration_us = pulseConditions.PhaseDuration_us[channel];
                    maxExtensionBits = pulseConditions.ExtensionBits_bit[channel];
                }
                else
                {
                    maxPhaseDuration_us = Math.Max(maxPhaseDuration_us, pulseConditions.PhaseDuration_us[channel]);
                    maxExtensionBits = Math.Max(maxExtensionBits, pulseConditions.ExtensionBits_bit[channel]);
                }

                // Each new channel is compared with every channel already present: duplicates
                // throw, and differing durations throw under fixed frame timing or when N is above
                // 1.
                foreach (uint activeChannel in Pulses)
                {
                    // channel validation
                    if (activeChannel == channel)
                    {
                        throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because it was already added.");
                    }
                    // Uses the shared comparer of the module, so durations that differ only by
                    // floating-point noise count as equal.
                    if (frameConditions.UseFixedFrameTiming && comparer.NotEqual(pulseConditions.PhaseDuration_us[activeChannel], pulseConditions.PhaseDuration_us[channel]))
                    {
                        throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because the phase duration does not fit the other channels.");
                    }
                    if (numberOfParallelPulses > 1 && comparer.NotEqual(pulseConditions.PhaseDuration_us[activeChannel], pulseConditions.PhaseDuration_us[channel]))
                    {
                        throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because the phase duration does not fit the other channels.");
                    }
                }
                Pulses.Add(channel);
            }

            public void AddSpecialDistAddress(uint specialDistAddress)
            {
                specialDistAddresses.Add(specialDistAddress);
            }

            /// <summary>
            /// 0 throws, 1 is always taken, 2 to 12 depend on the protocol, and more than 12
            /// throws. A protocol not listed leaves N unchanged.
            /// </summary>
            public void SetN(uint n)
            {
                if (n == 0)
                {
                    throw new ArgumentException("At least one pulse per data word is necessary.", nameof(n));
                }
                if (n == 1)
                {
                    numberOfParallelPulses = n;
                    return;
                }

                if (n <= 12)
                {
                    switch (frameConditions.DatawordProtocol)
                    {
                        case StmDatawordProtocol.Dp40X:
                        case StmDatawordProtocol.Dp40C:
                        case StmDatawordProtocol.Dp40Plus:
                            throw new InvalidOperationException("Multiple pulses not possible with this data word.");

                        case StmDatawordProtocol.Dp40PlusPlus:
                        case StmDatawordProtocol.Dp40PlusPlusModified:
                        case StmDatawordProtocol.Dp40PlusPlusExtended:
                            // is supported
                            numberOfParallelPulses = n;
                            return;

                        default:
                            return;
                    }
                }
                else
                {
                    throw new InvalidOperationException("More than 12 parallel/sequential pulses are not possible.");
                }
            }

            /// <summary>
            /// Example: 3 pulses with CIC and VC at 0 give 10 cycles, which is about 16.67 µs.
            /// VcTime is VcN + 4 whenever VcN is positive.
            /// </summary>
            public double GetGroupProcessingTime()
            {
                // [us] worse case only greedy since processing is usually done before previous group is transmitted (t_wait and t_cah would be neglected)
                return (7.0 + Pulses.Count + frameConditions.CicTime600kHz + frameConditions.VcTime600kHz) * frameConditions.ClockCycleTimeProcessor600kHz_us;
            }

            /// <summary>
            /// Dp40X/C take 16 cycles at 400 kHz, 40 µs; Dp40+ takes 16 at 600 kHz, about 26.67 µs.
            /// Dp40++ grows by 11 cycles per parallel pulse: biphasic with N = 2 gives 34 cycles,
            /// about 56.67 µs. A protocol not listed gives 0.
            /// </summary>
            public double GetPulseTransmissionTime()
            {
                double t_i = 0;
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                        t_i = 16 * frameConditions.ClockCycleTimeProcessor400kHz_us;
                        break;
                    case StmDatawordProtocol.Dp40Plus:
                        t_i = 16 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        if (frameConditions.PulseShape == StmPulseShape.Monophasic)
                        {
                            t_i = (10 + 11 * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        else
                        {
                            t_i = (12 + 11 * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        break;
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        if (frameConditions.PulseShape == StmPulseShape.Monophasic)
                        {
                            // CCI-172
                            t_i = (12 + 11 * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        else
                        {
                            t_i = (14 + 11 * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        break;
                }
                return t_i;
            }

            /// <summary>
            /// Dp40X/C/+ take one cycle plus the longest phase, Dp40++ takes one cycle more than
            /// its extension bits, and Dp40++E takes one cycle. Example: 2 extension bits give 3
            /// cycles, which is 5 µs.
            /// </summary>
            public double GetPulseTransmissionTimeExtension()
            {
                double t_ext_i = 0;
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                        t_ext_i = frameConditions.ClockCycleTimeProcessor400kHz_us + maxPhaseDuration_us;
                        break;
                    case StmDatawordProtocol.Dp40Plus:
                        t_ext_i = frameConditions.ClockCycleTimeProcessor600kHz_us + maxPhaseDuration_us;
                        break;
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        t_ext_i = (maxExtensionBits + 1) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        t_ext_i = frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                }
                return t_ext_i;
            }

            /// <summary>
            /// Time the implant spends running the group's pulses. For Dp40++ it is built from
            /// quarter implant cycles and then scaled by the implant's correction factor.
            /// </summary>
            public double GetPulseExecutionTime()
            {
                // E_mono_max
                double mono = frameConditions.PulseShape == StmPulseShape.Monophasic ? 1 : 0;
                double pulseExecutionTime_us;

                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                        // Both phases last the group's longest phase duration.
                        pulseExecutionTime_us = maxPhaseDuration_us * 2;
                        break;

                    case StmDatawordProtocol.Dp40Plus:
                        pulseExecutionTime_us = maxPhaseDuration_us * 2;
                        break;

                    case StmDatawordProtocol.Dp40PlusPlus:
                        // Example: biphasic, 0 extension bits, static phase 10 bits: floor(4 * 10
                        // / 2) = 20, and 2 * (2 * 20 + 2) = 84 quarter cycles.
                        double pulseDuration_bit = 2 * ((2 - mono) * Math.Floor((4 + maxExtensionBits) * pulseConditions.StaticPhaseDuration1_bit / (2 - mono))
                                                 + 2 - mono);
                        if (frameConditions.ImplantOperationMode == StmImplantOperationMode.Simultaneous) // CCI-233
                        {
                            // Example: 84 + 0 IPG + 7 = 91 quarter cycles, times 1.6667 / 4 µs, is
                            // about 37.9 µs.
                            pulseExecutionTime_us = (pulseDuration_bit + (2 - mono) * frameConditions.IpgN + 6 + 1)
                                * (frameConditions.ClockCycleTimeImplant600kHz_us / 4); // assuming sequence
                        }
                        else // CCI-236
                        {
                            // floor(1 / N) is 1 for N = 1 and 0 above, so a single pulse adds 6
                            // quarter cycles and several pulses add 5 each. Example: N = 2 with 84
                            // bits gives 2 * 89 = 178 quarter cycles, about 74.2 µs.
                            pulseExecutionTime_us = numberOfParallelPulses * (pulseDuration_bit
                                                                              + (2 - mono) * frameConditions.IpgN + 5
                                                                              + Math.Floor(1.0 / numberOfParallelPulses)) * (frameConditions.ClockCycleTimeImplant600kHz_us / 4);
                        }
                        break;

                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        // Dp40++E uses only the static phase duration and ignores extension bits.
                        double pulseDurationSum_bit = 2 * (4 * pulseConditions.StaticPhaseDuration1_bit + 2 - mono)
                                                    + (2 - mono) * frameConditions.IpgN;
                        if (frameConditions.ImplantOperationMode == StmImplantOperationMode.Simultaneous) // CCI-233
                        {
                            pulseExecutionTime_us = (pulseDurationSum_bit + 6 + 1)
                                * (frameConditions.ClockCycleTimeImplant600kHz_us / 4); // assuming sequence
                        }
                        else // CCI-236
                        {
                            pulseExecutionTime_us = numberOfParallelPulses * (pulseDurationSum_bit + 5
                                                                            + Math.Floor((double)1 / numberOfParallelPulses)) * (frameConditions.ClockCycleTimeImplant600kHz_us / 4);
                        }
                        break;

                    default:
                        pulseExecutionTime_us = 1000;
                        break;
                }
                // The factor is 1.0 for C40 and C40PLUS and a different value for the later
                // implant types, so the same pulse takes longer on those.
                return pulseExecutionTime_us * frameConditions.ClockCycleCorrectionFactor;
            }

            /// <summary>
            /// Word layout of the group: any special-distance addresses, the pulse count minus 1, N
            /// minus 1, one word per channel, and a flags word whose bit 0 carries the parity.
            /// </summary>
            public void BuildSequenceRamForThisGroup(bool isLastGroup, List<uint> sequenceRamForThisGroup)
            {
                uint numberOfSpecialDistAddresses = 0;
                sequenceRamForThisGroup.Clear();

                foreach (uint specialDistAddress in specialDistAddresses)
                {
                    sequenceRamForThisGroup.Add(specialDistAddress);
                    numberOfSpecialDistAddresses++;
                }

                // Example: 3 pulses are stored as 2, so a single pulse is stored as 0.
                sequenceRamForThisGroup.Add((uint)(Pulses.Count - 1));
                sequenceRamForThisGroup.Add(numberOfParallelPulses - 1);
                sequenceRamForThisGroup.AddRange(Pulses);

                // Flag values: 4 for anodic first phase, 2 for monophasic, 8 for the last group.
                // Bit 0 stays clear for the parity added below.
                int bit5246 = (frameConditions.SignumFirstPhase == StmSignumFirstPhase.Anodic ? 4 : 0)
                        + (frameConditions.PulseShape == StmPulseShape.Monophasic ? 2 : 0)
                        + (isLastGroup ? 8 : 0);

                sequenceRamForThisGroup.Add((uint)bit5246);

                // calculate the parity bits
                bool parity = true;
                // Starts after the special addresses, so those words never affect parity.
                for (int i = (int)numberOfSpecialDistAddresses; i < sequenceRamForThisGroup.Count; i++)
                {
                    int xor = 0;
                    uint words = sequenceRamForThisGroup[i];
                    // Only the low 4 bits of each word are counted; channel numbers up to 11 fit
                    // in them.
                    for (int j = 0; j < 4; j++)
                    {
                        xor += 1 & (int)(words >> j);
                    }
                    if (xor % 2 == 1) // is odd
                    {
                        parity = !parity; // parity = NOT(parity)
                    }
                }
                // Parity starts true and flips for each word with an odd bit count, so the set
                // bits end up odd in total. Example: words 0, 0, 5, 8: only 8 is odd, parity
                // becomes false, nothing is added, and the total is 3.
                sequenceRamForThisGroup[sequenceRamForThisGroup.Count - 1] += parity ? (uint)1 : 0;
            }
        }
        #endregion --- StimulationGroupObject nested class ---

        #region --- StimulationFrameConditions nested class ---
        /// <summary>
        /// Takes a copy of the frame-wide settings from the metadata and registers, works out the
        /// clock periods, IPG count and T400, and then validates all of them. Because validation
        /// runs in the constructor, no other class ever sees an unchecked instance.
        /// </summary>
        private class StimulationFrameConditions
        {
            public readonly StmDatawordProtocol DatawordProtocol;
            public readonly StmImplantType ImplantType;
            public readonly StmPulseShape PulseShape;
            public readonly StmSignumFirstPhase SignumFirstPhase;
            public readonly StmInterPhaseGap IpgMode;
            public readonly StmImplantOperationMode ImplantOperationMode;
            public readonly StmEmsMode EmsMode;
            public readonly double StaticPhaseDuration1_us;
            public readonly double StaticPhaseDuration2_us;
            public readonly uint CicTime600kHz;
            public readonly uint VcTime600kHz;
            public readonly double IpgN;
            public readonly bool IsPowerSaveActive;
            public readonly double ClockCycleTimeProcessor600kHz_us;
            public readonly double ClockCycleTimeProcessor400kHz_us;
            public readonly double ClockCycleTimeImplant600kHz_us;
            public readonly double ClockCycleCorrectionFactor;
            public readonly double T400_us;
            public readonly bool UseFixedFrameTiming;
            public readonly bool UseDesiredPulseDistance;

            public StimulationFrameConditions(StimulationMetadata stmMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dwgenPs)
            {
                DatawordProtocol = stmMd.DatawordProtocol;
                ImplantType = stmMd.ImplantType;
                PulseShape = stmMd.PulseShape;
                SignumFirstPhase = stmMd.PulsePolarity;
                IpgMode = stmMd.InterPhaseGap;
                ImplantOperationMode = stmMd.ImplantOperationMode;
                EmsMode = stmMd.EmsMode;
                CicTime600kHz = (uint)controlPs.CicTime.Get();
                // Example: VcN = 3 gives 7 cycles; VcN = 0 keeps VC out of the processing time.
                VcTime600kHz = (uint)(controlPs.VcN.Get() > 0 ? controlPs.VcN.Get() + 4 : 0);
                // Power save counts as active only for register values above 4.
                IsPowerSaveActive = dwgenPs.PowerSaveMode.Get() > 4;
                StaticPhaseDuration1_us = stmMd.StaticDuration;
                // Always zero here, so only the phase-1 static duration ever enters the pulse
                // formulas.
                StaticPhaseDuration2_us = 0;
                UseFixedFrameTiming = stmMd.UseFixedFrameTiming;
                UseDesiredPulseDistance = stmMd.UseDesiredPulseDistance;
                // IpgN is multiplied by a quarter implant cycle in the execution time: 5 gives
                // about 2.08 µs, 24 gives 10 µs, 48 gives 20 µs, 72 gives 30 µs. Any other mode
                // gives 0.
                switch (stmMd.InterPhaseGap)
                {
                    case StmInterPhaseGap.Ipg2_1:
                        IpgN = 5;
                        break;
                    case StmInterPhaseGap.Ipg10:
                        IpgN = 24;
                        break;
                    case StmInterPhaseGap.Ipg20:
                        IpgN = 48;
                        break;
                    case StmInterPhaseGap.Ipg30:
                        IpgN = 72;
                        break;
                    default:
                        IpgN = 0;
                        break;
                }

                // 600 kHz gives 1.6667 µs and 400 kHz gives 2.5 µs. The zero periods of the
                // default case never take effect, because CheckConditions throws for any implant
                // type not listed.
                switch (stmMd.ImplantType)
                {
                    case StmImplantType.C40:
                    case StmImplantType.C40PLUS:
                        ClockCycleTimeProcessor600kHz_us = 1e6 / 600000;
                        ClockCycleTimeProcessor400kHz_us = 1e6 / 400000;
                        ClockCycleTimeImplant600kHz_us = 1e6 / 600000;
                        ClockCycleCorrectionFactor = 1.0;
                        break;
                    case StmImplantType.CONCERTO:
                    case StmImplantType.PULSAR:
                    case StmImplantType.SONATA:
                    case StmImplantType.SYNCHRONY:
                    case StmImplantType.FUTURE:
                        ClockCycleTimeProcessor600kHz_us = 1e6 / 600000;
                        ClockCycleTimeProcessor400kHz_us = 1e6 / 400000;
                        ClockCycleTimeImplant600kHz_us = 1e6 / 600000;
                        ClockCycleCorrectionFactor = 1.0433673469387754;
                        break;
                    default:
                        ClockCycleTimeProcessor600kHz_us = 0;
                        ClockCycleTimeProcessor400kHz_us = 0;
                        ClockCycleTimeImplant600kHz_us = 0;
                        ClockCycleCorrectionFactor = 0;
                        break;
                }

                switch (stmMd.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                        // Two 600 kHz cycles, about 3.33 µs, are added to bound two of the timing
                        // check only for Dp40X/C.
                        T400_us = 2 * ClockCycleTimeProcessor600kHz_us;
                        break;
                    default:
                        T400_us = 0;
                        break;
                }

                // Runs last because it reads the fields assigned above.
                CheckConditions();
            }

            /// <summary>
            /// First applies the limits of each protocol on shape, polarity, mode, IPG, EMS, CIC
            /// and VC. Then it checks the implant type against the protocol; an unknown protocol or
            /// implant type throws.
            /// </summary>
            private void CheckConditions()
            {
                switch (DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                    case StmDatawordProtocol.Dp40Plus:
                        if (PulseShape != StmPulseShape.Biphasic)
                        {
                            // These protocols require a biphasic pulse shape.
                            throw new InvalidOperationException("Pulse shape can only be biphasic for Dp40X/C/+.");
                        }
                        if (SignumFirstPhase != StmSignumFirstPhase.Cathodic)
                        {
                            throw new InvalidOperationException("The first phase must be cathodic for Dp40X/C/+.");
                        }
                        if (ImplantOperationMode != StmImplantOperationMode.Sequential)
                        {
                            throw new InvalidOperationException("Invalid implant operation mode for Dp40X/C/+.");
                        }
                        if (IpgMode != StmInterPhaseGap.Ipg0)
                        {
                            throw new InvalidOperationException("Invalid inter-phase gap for Dp40X/C/+.");
                        }
                        if (EmsMode != StmEmsMode.Off)
                        {
                            throw new InvalidOperationException("EMS not possible with for Dp40X/C/+.");
                        }
                        if (CicTime600kHz > 0)
                        {
                            throw new InvalidOperationException("CIC not possible with for Dp40X/C/+.");
                        }
                        if (VcTime600kHz > 0)
                        {
                            throw new InvalidOperationException("Virtual Channels not possible with for Dp40X/C/+.");
                        }
                        break;

                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        if (EmsMode != StmEmsMode.Off)
                        {
                            throw new InvalidOperationException("EMS not possible with for Dp40++/Modified.");
                        }
                        CheckCicVcImplantMode();
                        break;

                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        CheckCicVcImplantMode();
                        break;

                    default:
                        throw new ArgumentException("Invalid dataword entry.", nameof(DatawordProtocol));
                }

                // Accepted pairs: C40 with Dp40X/C; C40PLUS with Dp40X/C/+; CONCERTO, PULSAR,
                // SONATA and SYNCHRONY with Dp40+ and Dp40++; FUTURE with Dp40+, ++, ++M and ++E.
                bool invalidImplantTypeAndDatawordCombination = false;
                switch (ImplantType)
                {
                    case StmImplantType.C40:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus || DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified
                            || DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended || DatawordProtocol == StmDatawordProtocol.Dp40Plus)
                        {
                            invalidImplantTypeAndDatawordCombination = true;
                        }
                        break;

                    case StmImplantType.C40PLUS:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus || DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified
                            || DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended)
                        {
                            invalidImplantTypeAndDatawordCombination = true;
                        }
                        break;

                    case StmImplantType.CONCERTO:
                    case StmImplantType.PULSAR:
                    case StmImplantType.SONATA:
                    case StmImplantType.SYNCHRONY:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40C || DatawordProtocol == StmDatawordProtocol.Dp40X || DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended || DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified)
                        {
                            invalidImplantTypeAndDatawordCombination = true;
                        }
                        break;

                    case StmImplantType.FUTURE:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40C || DatawordProtocol == StmDatawordProtocol.Dp40X)
                        {
                            invalidImplantTypeAndDatawordCombination = true;
                        }
                        break;

                    default:
                        throw new InvalidOperationException("Invalid ImplantType.");
                }
                if (invalidImplantTypeAndDatawordCombination)
                {
                    throw new InvalidOperationException("ImplantType and DatawordProtocol do not fit.");
                }
            }

            /// <summary>
            /// Simultaneous mode allows CIC or VC but not both; sequential mode allows neither.
            /// Other modes pass unchecked.
            /// </summary>
            private void CheckCicVcImplantMode()
            {
                switch (ImplantOperationMode)
                {
                    case StmImplantOperationMode.Simultaneous:
                        if (CicTime600kHz > 0 && VcTime600kHz > 0)
                        {
                            throw new InvalidOperationException("Combination of CIC and Virtual Channels is not possible with ASP2.");
                        }
                        break;
                    case StmImplantOperationMode.Sequential:
                        if (CicTime600kHz > 0)
                        {
                            throw new InvalidOperationException("CIC with sequential implant stimulation is not possible.");
                        }
                        if (VcTime600kHz > 0)
                        {
                            throw new InvalidOperationException("Virtual Channels with sequential implant stimulation is not possible.");
                        }
                        break;
                }
            }
        }
        #endregion --- StimulationFrameConditions nested class ---

        #region --- StimulationPulseConditions nested class ---
        /// <summary>
        /// Quantized phase duration of each channel in microseconds and in register bits, plus
        /// Dp40++ extension bits. A value of -1 in PhaseDuration_us marks a channel that has not
        /// been defined.
        /// </summary>
        private class StimulationPulseConditions
        {
            public readonly double[] PhaseDuration_us;
            public readonly uint[] PhaseDuration_bit;
            public readonly uint[] ExtensionBits_bit;
            public readonly double StaticPhaseDuration1_bit;
            public readonly double StaticPhaseDuration2_bit;

            private readonly StimulationFrameConditions frameConditions;

            public StimulationPulseConditions(StimulationFrameConditions frameConditions_)
            {
                frameConditions = frameConditions_;

                double staticPhaseDuration1_us = frameConditions.StaticPhaseDuration1_us;
                double staticPhaseDuration2_us = frameConditions.StaticPhaseDuration2_us;
                // Example: a static duration of 16.67 µs gives 10 implant cycles.
                StaticPhaseDuration1_bit = Math.Round(staticPhaseDuration1_us / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);
                StaticPhaseDuration2_bit = Math.Round(staticPhaseDuration2_us / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);

                // Dp40X/C/+/++E need both static durations at zero, Dp40++ needs phase 1 non-zero
                // and phase 2 zero, and Dp40++M needs both non-zero.
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                    case StmDatawordProtocol.Dp40Plus:
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        if (staticPhaseDuration1_us > 0 || staticPhaseDuration2_us > 0)
                        {
                            throw new InvalidOperationException("The static phase durations for phase 1 and phase 2 must be zero for Dp40{X|C|P|PPE}.");
                        }
                        break;

                    case StmDatawordProtocol.Dp40PlusPlus:
                        if (comparer.Equal(staticPhaseDuration1_us, 0))
                        {
                            throw new InvalidOperationException("The static phase durations for phase 1 must not be zero for Dp40++.");
                        }
                        if (staticPhaseDuration2_us > 0)
                        {
                            throw new InvalidOperationException("The static phase durations for phase 2 must be zero for Dp40++.");
                        }
                        break;

                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        if (comparer.Equal(staticPhaseDuration1_us, 0) || comparer.Equal(staticPhaseDuration2_us, 0))
                        {
                            throw new InvalidOperationException("The static phase durations for phase 1 and phase 2 must not be zero for Dp40++Modified.");
                        }
                        break;
                }            
                
                // -1 marks every channel as undefined until AddChannel replaces it.
                PhaseDuration_us = Enumerable.ToArray(Enumerable.Repeat(-1d, numberOfChannels));
                PhaseDuration_bit = Enumerable.ToArray(Enumerable.Repeat((uint)0, numberOfChannels));
                ExtensionBits_bit = Enumerable.ToArray(Enumerable.Repeat((uint)0, numberOfChannels));
            }

            /// <summary>
            /// Allowed once per channel; a second call throws. Dispatches to the quantizer of the
            /// protocol, which stores the result and returns the effective duration.
            /// </summary>
            public void AddChannel(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                // check whether or not channel is already defined
                if (comparer.Equal(PhaseDuration_us[channel], -1))
                {
                    switch (frameConditions.DatawordProtocol)
                    {
                        case StmDatawordProtocol.Dp40X:
                        case StmDatawordProtocol.Dp40C:
                            CheckForDp40XAndC(desiredPhaseDuration_us, channel, out effectivePhaseDuration_us);
                            break;

                        case StmDatawordProtocol.Dp40Plus:
                            CheckForDp40Plus(desiredPhaseDuration_us, channel, out effectivePhaseDuration_us);
                            break;

                        case StmDatawordProtocol.Dp40PlusPlusExtended:
                            CheckForDp40PlusPlusExtended(desiredPhaseDuration_us, channel, out effectivePhaseDuration_us);
                            break;

                        case StmDatawordProtocol.Dp40PlusPlus:
                            CheckForDp40PlusPlus(desiredPhaseDuration_us, channel, out effectivePhaseDuration_us);
                            break;

                        case StmDatawordProtocol.Dp40PlusPlusModified:
                            // Dp40++ Modified throws here, so any active channel under that
                            // protocol stops assembly.
                            throw new NotImplementedException("Dp40PlusPM Pulse timings are not yet implemented. Details of Dp40++M are not known");

                        default:
                            throw new InvalidOperationException("Invalid data word.");
                    }
                }
                else
                {
                    throw new InvalidOperationException("The phase duration for this channel is already defined.");
                }
            }

            public bool IsElementActive(uint channel)
            {
                return comparer.NotEqual(PhaseDuration_us[channel], -1);
            }

            // Function to check phase duration conditions
            // 1) phase duration = multiple of 15/9 us  since 0.6MHz*2/3
            // 2) conversion to microsec
            // 3) fit to bit time width, resp. PW must be larger than 40us
            private void CheckForDp40XAndC(double desiredPhaseDuration_us,
                uint channel, out double effectivePhaseDuration_us)
            {
                // Example: 100 µs / 1.6667 = 60, times 0.6667 gives 40 bits; the effective
                // duration is 40 * 1.6667 * 1.5, about 100 µs. Bits must be within 16 to 255.
                double durationInBitsFraction = (desiredPhaseDuration_us / frameConditions.ClockCycleTimeImplant600kHz_us) * 0.6666666666666667;
                double effectiveDurationInBits = Math.Round(durationInBitsFraction, MidpointRounding.AwayFromZero);
                effectivePhaseDuration_us = effectiveDurationInBits * frameConditions.ClockCycleTimeImplant600kHz_us * 1.4999999999999998;

                if (effectiveDurationInBits < 16)
                {
                    throw new InvalidOperationException("PulsePhaseDuration: Values below 40us are not possible in Dp40X/C.");
                }
                if (effectiveDurationInBits > 255)
                {
                    throw new InvalidOperationException("PulsePhaseDuration: Values above 637us are not possible in Dp40X/C.");
                }
                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)effectiveDurationInBits;
            }

            private void CheckForDp40Plus(double desiredPhaseDuration_us,
                uint channel, out double effectivePhaseDuration_us)
            {
                double effectiveDurationInBits;
                switch (frameConditions.ImplantType)
                {
                    case StmImplantType.C40:
                    case StmImplantType.C40PLUS:
                        // Example: 50 µs is 30 cycles, and the effective duration is 50 µs.
                        effectiveDurationInBits = Math.Round(desiredPhaseDuration_us / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);
                        effectivePhaseDuration_us = effectiveDurationInBits * frameConditions.ClockCycleTimeImplant600kHz_us;
                        break;

                    default:
                        //bug in  dataword generator 12.563 english manual page 39
                        effectiveDurationInBits = Math.Round((desiredPhaseDuration_us + 2.5) / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);
                        effectivePhaseDuration_us = (effectiveDurationInBits - 1.5) * frameConditions.ClockCycleTimeImplant600kHz_us;
                        break;
                }

                // The same range of 16 to 255 bits applies to both implant branches.
                if (effectiveDurationInBits < 16)
                {
                    throw new InvalidOperationException("PulsePhaseDuration: Values below 26.67us(C40+) / 24.17us(C40++) not possible in Dp40+.");
                }
                if (effectiveDurationInBits > 255)
                {
                    throw new InvalidOperationException("PulsePhaseDuration: Values above 425us not possible in Dp40+.");
                }
                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)effectiveDurationInBits;
            }

            private void CheckForDp40PlusPlus(double desiredPhaseDuration_us, uint channel,out double effectivePhaseDuration_us)
            {
                // 1 for monophasic and 0 for biphasic, so that (2 - mono) counts the phases.
                double mono = frameConditions.PulseShape == StmPulseShape.Monophasic ? 1 : 0;

                // k counts extension bits. Example: biphasic, static 10 bits, 25 µs: 25 * 2.4 =
                // 60, minus 2 = 58, divided by 10 = 5.8, minus 4 = 1.8, which rounds to 2.
                uint k = (uint)Math.Round((desiredPhaseDuration_us * 2.4 - (2 - mono))
                    / StaticPhaseDuration1_bit - 4, MidpointRounding.AwayFromZero);

                // A static duration above 127 bits is allowed only with no extension bits.
                if (StaticPhaseDuration1_bit > 127 && k > 0)
                {
                    throw new InvalidOperationException("Extension bits cannot be used with a static phase duration greater than 127.");

                }

                if (StaticPhaseDuration1_bit > 255)
                {
                    throw new InvalidOperationException("The static phase duration cannot be greater than "
                        + (byte.MaxValue) + ".");
                }

                // check whether or not the extension bits can be used with the botton phase duration
                if (frameConditions.PulseShape == StmPulseShape.Monophasic)
                {
                    if (k == 1 && StaticPhaseDuration1_bit < 1)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 1 in order to use one extension bit.");
                    }
                    else if (k == 2 && StaticPhaseDuration1_bit < 2)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 2 in order to use two extension bits.");
                    }
                    else if (k == 3 && StaticPhaseDuration1_bit < 3)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 3 in order to use three extension bits.");
                    }
                    else if (k == 4 && StaticPhaseDuration1_bit < 4)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 4 in order to use four extension bits.");
                    }
                }
                else
                {
                    if (k == 1 && StaticPhaseDuration1_bit < 2)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 2 in order to use one extension bit.");
                    }
                    else if (k == 2 && StaticPhaseDuration1_bit < 4)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 4 in order to use two extension bits.");
                    }
                    else if (k == 3 && StaticPhaseDuration1_bit < 6)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 6 in order to use three extension bits.");
                    }
                    else if (k == 4 && StaticPhaseDuration1_bit < 8)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 8 in order to use four extension bits.");
                    }
                }
                // Example, continued: 2 * floor(6 * 10 / 2) + 2 = 62, and 62 / 2.4 is about 25.83
                // µs.
                effectivePhaseDuration_us = ((2 - mono)
                    * Math.Floor((4 + k) * StaticPhaseDuration1_bit
                        / (2 - mono))
                        + (2 - mono))
                        / 2.4;
                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                // The duration register receives k * 32, so k = 2 writes 64.
                PhaseDuration_bit[channel] = k * 32;
                ExtensionBits_bit[channel] = k;
            }

            private void CheckForDp40PlusPlusExtended(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                // Example: (20 - 0.4167) / 1.6667 = 11.75, which rounds to 12 bits; the effective
                // duration is 12.25 * 1.6667, about 20.42 µs.
                double durationInBitsFraction = (desiredPhaseDuration_us - 0.4166666666666667)
                                              / frameConditions.ClockCycleTimeImplant600kHz_us;
                double effectiveDurationInBits = Math.Round(durationInBitsFraction, MidpointRounding.AwayFromZero);
                effectivePhaseDuration_us = (effectiveDurationInBits + 0.25) * frameConditions.ClockCycleTimeImplant600kHz_us;     // CCI-216

                // Only the lower limit of 1 bit is checked here.
                if (effectiveDurationInBits < 1)
                {
                    throw new InvalidOperationException("PulsePhaseDuration: Values below 2.1us or above 212,1us not possible in Dp40++E.");
                }
                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)effectiveDurationInBits;
            }
        }
        #endregion --- StimulationPulseConditions nested class ---

        /// <summary>
        /// One comparer with default tolerance, shared by all nested classes for duration equality
        /// and for the -1 sentinel tests.
        /// </summary>
        private static readonly FloatComparer comparer = new FloatComparer();
        /// <summary>
        /// Sizes every per-channel array; as an index, 12 is also the first distance slot after the
        /// channel slots.
        /// </summary>
        private const int numberOfChannels = 12;

        /// <summary>
        /// Sets soft start, overwrites the implant type in the metadata passed in, writes N-of-M,
        /// builds the frame, then sets EMS. If frame assembly throws, the registers already written
        /// stay changed and EMS is left as it was.
        /// </summary>
        internal static void Assemble(StimulationMetadata stmMd, MaplawMetadata mapMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dwgenPs)
        {
            controlPs.Softstart.Set(stmMd.SoftStart);

            // The implant type in the metadata is replaced based on the protocol, and the caller
            // sees the change. Only Dp40C, Dp40Plus and Dp40PlusPlus get past this point.
            switch (stmMd.DatawordProtocol)
            {
                case StmDatawordProtocol.Dp40C:
                    stmMd.ImplantType = StmImplantType.C40;
                    break;
                case StmDatawordProtocol.Dp40Plus:
                    stmMd.ImplantType = StmImplantType.C40PLUS;
                    break;
                case StmDatawordProtocol.Dp40PlusPlus:
                    stmMd.ImplantType = StmImplantType.PULSAR;
                    break;
                default:
                    throw new NotSupportedException("Invalid dataword protocol for stimulation!");
            }

            // Independent of the frame, so it is written even when frame assembly throws
            // afterwards.
            CalculateNofM(stmMd, controlPs);

            StimulationFrameObject stmObject = new StimulationFrameObject();
            stmObject.Assemble(stmMd, mapMd, controlPs, dwgenPs);

            ConfigureEms(stmMd, controlPs);
        }

        /// <summary>
        /// Input source codes are 0 to 3 and the LF preference is 0 or 4. An enum value not listed
        /// writes 0.
        /// </summary>
        private static void CalculateNofM(StimulationMetadata stmMd, ControlParameterSet controlPs)
        {
            int selIn = 0;
            switch (stmMd.NofMInput)
            {
                case StmNofMInput.Envelope:
                    selIn = 0;
                    break;

                case StmNofMInput.NrGain:
                    selIn = 1;
                    break;

                case StmNofMInput.Maplaw:
                    selIn = 2;
                    break;

                case StmNofMInput.CurrentValue:
                    selIn = 3;
                    break;
            }

            int preferLf = 0;
            switch (stmMd.NofMMode)
            {
                case StmNofMMode.Normal:
                    preferLf = 0;
                    break;

                case StmNofMMode.PreferLfChs:
                    preferLf = 4;
                    break;
            }

            controlPs.SelIn.Set(selIn);
            controlPs.PrefereLf.Set(preferLf);
        }

        /// <summary>
        /// Sets enable and A-law flags per EMS mode. The 5 kHz modes set 0b011 in AcsDs and the
        /// others set 0. A mode not listed leaves these three registers untouched, while both
        /// AcsElAdd entries are always written.
        /// </summary>
        private static void ConfigureEms(StimulationMetadata stmMd, ControlParameterSet controlPs)
        {
            switch (stmMd.EmsMode)
            {
                case StmEmsMode.Off:
                    controlPs.AcsEn.Set(false);
                    controlPs.AcsAlaw.Set(false);
                    controlPs.AcsDs.Set(0);
                    break;

                case StmEmsMode.ALawCompressed_20kHz:
                    controlPs.AcsEn.Set(true);
                    controlPs.AcsAlaw.Set(true);
                    controlPs.AcsDs.Set(0);
                    break;

                case StmEmsMode.Normal_20kHz:
                    controlPs.AcsEn.Set(true);
                    controlPs.AcsAlaw.Set(false);
                    controlPs.AcsDs.Set(0);
                    break;

                case StmEmsMode.ALawCompressed_5kHz:
                    controlPs.AcsEn.Set(true);
                    controlPs.AcsAlaw.Set(true);
                    controlPs.AcsDs.Set(0b011);
                    break;

                case StmEmsMode.Normal_5kHz:
                    controlPs.AcsEn.Set(true);
                    controlPs.AcsAlaw.Set(false);
                    controlPs.AcsDs.Set(0b011);
                    break;
            }

            controlPs.AcsElAdd[0].Set(11);
            controlPs.AcsElAdd[1].Set(13);
        }
    }
}
