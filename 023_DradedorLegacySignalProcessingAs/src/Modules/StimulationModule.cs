/*
 * Turns stimulation and map-law metadata into register values on a control parameter set: soft
 * start, NofM input and mode codes, per-channel phase durations, channel distances, the 192-entry
 * sequence RAM and the EMS bits. Assemble first sets the implant type on the metadata from the
 * dataword protocol, because the frame conditions read it back later. It then sets the NofM codes,
 * builds the frame and sets EMS last. The frame step captures and validates the settings,
 * quantizes each channel's phase duration and groups channels as the sequence RAM groups ask. It
 * then checks timing, derives distances and writes the sequence RAM, each step reading lists the
 * previous one filled. Bad configurations raise exceptions, often after some registers were
 * already written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// This class assembles the stimulation related parameter sets:
    /// <list type="number">
    /// <item>NofM input selection and mode</item>
    /// <item>Phase durations, channel distances and sequence RAM of the stimulation frame</item>
    /// <item>EMS configuration</item>
    ///</list>
    /// </summary>
    internal class StimulationModule
    {
        /// <summary>
        /// Sizes every per-channel array and register loop here; channels are zero-based 0..11,
        /// while the metadata's sequence RAM groups list them one-based.
        /// </summary>
        private const int numberOfChannels = 12;
        /// <summary>
        /// Relative tolerance of one double epsilon, so Equal and NotEqual act almost like exact
        /// comparisons; the nested classes share it, and CheckTimingConstraints shadows it with a
        /// looser local one.
        /// </summary>
        private static readonly FloatComparer comparer = new FloatComparer(2.220446049250313E-16, FloatComparer.ComparisonMethod.Relative);

        /// <summary>
        /// Order matters: the implant type must be written before StimulationFrameObject.Assemble,
        /// whose StimulationFrameConditions copy stmMd.ImplantType and check it against the
        /// protocol.
        /// </summary>
        internal static void Assemble(
            StimulationMetadata stmMd,
            MaplawMetadata mapMd,
            ControlParameterSet controlPs,
            DatawordGeneratorParameterSet dwgenPs)
        {
            // Soft start is written before any validation, so it is already set even when a later
            // step throws.
            controlPs.Softstart.Set(stmMd.SoftStart);
            // Only three protocols get past this switch, each paired with an implant type that the
            // compatibility check in StimulationFrameConditions accepts: Dp40C with C40, Dp40Plus
            // with C40PLUS, Dp40PlusPlus with PULSAR.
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
                    // Dp40X and the Modified and Extended Dp40PlusPlus variants all end here, so
                    // the frame code never sees them through this entry point.
                    throw new NotSupportedException("Invalid dataword protocol for stimulation!");
            }

            // NofM codes do not depend on the frame, so they are written even if frame assembly
            // later fails.
            CalculateNofM(stmMd, controlPs);
                        
            // A fresh frame object per call, because it appends to its own lists and never clears
            // them.
            var stimulationFrameObject = new StimulationFrameObject();                       
            stimulationFrameObject.Assemble(stmMd, mapMd, controlPs, dwgenPs);

            // EMS is configured last, so if the frame assembly throws, the ACS registers keep
            // their previous values.
            ConfigureEms(stmMd, controlPs);
        }

        /// <summary>
        /// Maps the two NofM enums to the register codes SelIn (0..3) and PrefereLf (0 or 4).
        /// </summary>
        private static void CalculateNofM(
            StimulationMetadata stmMd, 
            ControlParameterSet controlPs)
        {
            // Ensures that the correct NofM will be created
            int selIn = 0;
            // Both codes start at 0, so an enum value not listed in a switch falls back to the
            // Envelope and Normal codes.
            int preferLFs = 0;

            // Input source codes: Envelope 0, NrGain 1, Maplaw 2, CurrentValue 3.
            switch (stmMd.NofMInput)
            {
                case StmNofMInput.Envelope:
                    {
                        selIn = 0;
                        break;
                    }
                case StmNofMInput.NrGain:
                    {
                        selIn = 1;
                        break;
                    }
                case StmNofMInput.Maplaw:
                    {
                        selIn = 2;
                        break;
                    }
                case StmNofMInput.CurrentValue:
                    {
                        selIn = 3;
                        break;
                    }
            }

            // Normal writes 0; PreferLfChs writes 4 to the PrefereLf register.
            switch (stmMd.NofMMode)
            {
                case StmNofMMode.Normal:
                    {
                        preferLFs = 0;
                        break;
                    }
                case StmNofMMode.PreferLfChs:
                    {
                        preferLFs = 4;
                        break;
                    }
            }

            controlPs.SelIn.Set(selIn);
            controlPs.PrefereLf.Set(preferLFs);
        }

        /// <summary>
        /// This function is used to set the ACS and MCS bits according
        /// to the Dp40+ EMS specification
        /// </summary>
        private static void ConfigureEms(
            StimulationMetadata stmMd,
            ControlParameterSet controlPs)
        {
            // AcsEn turns EMS on, AcsAlaw selects A-law compression and AcsDs is 0 for the 20 kHz
            // modes and 3 for the 5 kHz modes; an unlisted mode leaves these three registers
            // unchanged.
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
                    controlPs.AcsDs.Set(3);
                    break;
                case StmEmsMode.Normal_5kHz:
                    controlPs.AcsEn.Set(true);
                    controlPs.AcsAlaw.Set(false);
                    controlPs.AcsDs.Set(3);
                    break;
            }

            // The two electrode addresses are written in every mode, including Off.
            controlPs.AcsElAdd[0].Set(11);
            controlPs.AcsElAdd[1].Set(13);
        }


        /// <summary>
        /// Holds the state of one frame build: allGroups and desiredPulseDistances grow in step, so
        /// index i holds a group and its desired distance to the following group.
        /// CheckTimingConstraints then adds one effectiveGroupDistanceInBits entry per group in the
        /// same order, and the later steps index all three by the same i.
        /// </summary>
        private class StimulationFrameObject
        {
            private readonly List<StimulationGroupObject> allGroups = new List<StimulationGroupObject>();
            /// <summary>
            /// Desired time in microseconds from the start of group i to the start of group i+1,
            /// with the last group wrapping to the first.
            /// </summary>
            private readonly List<double> desiredPulseDistances = new List<double>();
            /// <summary>
            /// Distances in 600 kHz processor cycles, one per group, filled only by
            /// CheckTimingConstraints.
            /// </summary>
            private readonly List<uint> effectiveGroupDistanceInBits = new List<uint>();
            /// <summary>
            /// Sum of the metadata group times in microseconds; the frame rate check compares the
            /// rounded effective frame time against it.
            /// </summary>
            private double desiredFrameTime;
            /// <summary>
            /// Collects, per channel, the distances of every group the channel is in; only read
            /// when fixed frame timing is used.
            /// </summary>
            private readonly ChannelDistances innerChannelDistances = new ChannelDistances();

            /// <summary>
            /// Runs the whole frame pipeline: capture and validate settings, quantize channel phase
            /// durations, build groups from the sequence RAM groups, then timing check, distance
            /// registers and sequence RAM in that order.
            /// </summary>
            internal void Assemble(
                StimulationMetadata stmMd,
                MaplawMetadata mapMd,
                ControlParameterSet controlPs,
                DatawordGeneratorParameterSet dwgenPs)
            {
                // The conditions constructor validates the protocol, implant type and operation
                // mode and throws on any mismatch before any Duration register is touched.
                var frameConditions = new StimulationFrameConditions(stmMd, controlPs, dwgenPs);
                // The pulse conditions converts the static phase duration to cycles and rejects
                // static durations that the protocol does not allow.
                var pulseConditions = new StimulationPulseConditions(frameConditions);

                var ratesOfPulses = new double[numberOfChannels];
                for (uint channel = 0; channel < numberOfChannels; channel++)
                {
                    // Every Duration register is cleared first, so channels with no phase duration
                    // in the map end up at 0.
                    controlPs.Duration[(int)channel].Set(0);
                    ratesOfPulses[channel] = 0;
                    if (mapMd.PulsePhaseDuration[channel] > 0)
                    {
                        // Every channel which has a pulse width larger then zero is used
                        // If a channel has a static duration of zero is considered "switched off".
                        // Note: For Dp40C and multi-channel Sequential stimulation, phases outside the original minimum phase duration may be used
                        pulseConditions.AddChannel(mapMd.PulsePhaseDuration[channel], channel, out ratesOfPulses[channel]);
                        // The stored bit value depends on the protocol: cycles of 400 kHz for
                        // Dp40X/C, cycles of 600 kHz for Dp40Plus and Dp40PlusPlusExtended, and
                        // extension bits times 32 for Dp40PlusPlus.
                        controlPs.Duration[(int)channel].Set((int)pulseConditions.PhaseDuration_bit[channel]);
                    }
                }

                // Decide how many pulses are simultaneous within one sequence/group
                // Check minimum distance
                desiredFrameTime = 0;
                // SequenceRamGroups, SequenceRamGroupsCount and SequenceRamGroupsTime are parallel
                // arrays read at the same index; the loop length comes from SequenceRamGroups.
                for (uint index = 0; stmMd.SequenceRamGroups.Length > index; index++)
                {
                    uint numberOfPulsesPerDataword = stmMd.SequenceRamGroupsCount[index];
                    // A count of zero ends the list: this group and every later one are ignored,
                    // and their times are not added to the frame time.
                    if (numberOfPulsesPerDataword == 0) break;

                    var timeUntilNextPulse = stmMd.SequenceRamGroupsTime[index];
                    // The full group time is added in every mode, including the sequential split
                    // below, where the split times add back up to this same value.
                    desiredFrameTime += stmMd.SequenceRamGroupsTime[index];
                    var pulsesInThisGroup = new List<uint>();
                    for (uint j = 0; j < stmMd.SequenceRamGroups[index].Length; j++)
                    {
                        // Entries are one-based channel numbers and 0 marks an empty slot, e.g.
                        // entry 4 becomes channel 3; an entry above 12 gives a channel of 12 or
                        // more, which AddPulse rejects.
                        if (stmMd.SequenceRamGroups[index][j] >= 1) pulsesInThisGroup.Add(stmMd.SequenceRamGroups[index][j] - 1); //Note that Asp2 is zero-based
                    }
                    uint numberOfPulsesInThisGroup = (uint)pulsesInThisGroup.Count;

                    // In simultaneous implant mode a group always stays one group, and N is passed
                    // to SetN unchanged, which throws for protocols older than Dp40PlusPlus when N
                    // is above 1.
                    if (stmMd.ImplantOperationMode == StmImplantOperationMode.Simultaneous)
                    {
                        //All channels go to one group, even if more then one pulse per datword (N>1) is required
                        var group = new StimulationGroupObject(frameConditions, pulseConditions);
                        foreach (var j in pulsesInThisGroup)
                        {
                            group.AddPulse(j);
                        }

                        // SetN runs after all pulses were added, so the equal-phase check in
                        // AddPulse that depends on N > 1 is not active while this group is filled.
                        group.SetN(numberOfPulsesPerDataword);

                        allGroups.Add(group);
                        desiredPulseDistances.Add(timeUntilNextPulse);
                    }
                    else if (numberOfPulsesPerDataword == 1)
                    {
                        // We create a group with all simultaneous channels
                        // In this case the intented timeUntilNextPulse time is linked to the whole group.
                        var group = new StimulationGroupObject(frameConditions, pulseConditions);
                        foreach (var j in pulsesInThisGroup)
                        {
                            group.AddPulse(j);
                        }
                        group.SetN(numberOfPulsesPerDataword);

                        allGroups.Add(group);
                        desiredPulseDistances.Add(timeUntilNextPulse);
                    }
                    else
                    {
                        // this means multi pulse per dataword for each channel
                        if (numberOfPulsesInThisGroup != numberOfPulsesPerDataword)
                        {
                            // Sequential mode with N > 1 needs exactly N channels in the group,
                            // one for each data word the group is split into.
                            throw new InvalidOperationException("High Sequential mode with N!=M detected, this is currently not supported.");
                        }

                        // sequential means multiple DWs have to follow while they maintain the timing over the same time
                        // linked to them. This means each DW time is n times shorter
                        var dwTimeUntilNextPulse = timeUntilNextPulse / numberOfPulsesPerDataword;

                        foreach (var j in pulsesInThisGroup)
                        {
                            var group = new StimulationGroupObject(frameConditions, pulseConditions);
                            group.AddPulse(j);
                            group.SetN(1);

                            allGroups.Add(group);
                            desiredPulseDistances.Add(dwTimeUntilNextPulse);
                        }
                    }
                }

                // These three calls must stay in this order: the distances computed by the first
                // are read by the second, and the special distance addresses added by the second
                // are written by the third.
                CheckTimingConstraints(stmMd, frameConditions);
                GenerateGroupDistanceTiming(stmMd, frameConditions, controlPs);
                BuildSequenceRamVector(controlPs);
            }

            /// <summary>
            /// For each group i it derives three lower limits for the distance G_i to the next
            /// group (the last group wraps to the first): the next group's processing time, this
            /// group's transmission plus extension time, and this group's execution time adjusted
            /// by the difference in transmission times. It then stores either the desired distance,
            /// after checking it against all three, or the largest limit, as whole 600 kHz cycles.
            /// </summary>
            private void CheckTimingConstraints(StimulationMetadata stmMd, StimulationFrameConditions frameConditions)
            {
                var GGroup = new List<double>();
                var GExt = new List<double>();
                var GExec = new List<double>();

                var emsAdd = 0d;
                if (stmMd.EmsMode != StmEmsMode.Off)
                {
                    // EMS adds 12 processor cycles, 12 × 1.667 µs = 20 µs, to the processing and
                    // transmission limits.
                    emsAdd = 12 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                }

                var powerSaveAdd = 0d;
                if (frameConditions.IsPowerSaveActive)
                {
                    // Power save adds 4 cycles, about 6.67 µs, to the transmission limit only.
                    powerSaveAdd = 4 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                }

                for (int i = 0; i < allGroups.Count; i++)
                {
                    // The modulo makes the last group's successor the first group; with a single
                    // group, the group is its own successor.
                    GGroup.Add(allGroups[(i + 1) % allGroups.Count].GetGroupProcessingTime() + emsAdd);
                    GExt.Add(allGroups[i].GetPulseTransmissionTime() + allGroups[i].GetPulseTransmissionTimeExtension() + emsAdd + powerSaveAdd + frameConditions.T400_us);
                    // A group whose transmission time is longer than its successor's needs that
                    // difference on top of its own execution time.
                    GExec.Add(allGroups[i].GetPulseTransmissionTime() - allGroups[(i + 1) % allGroups.Count].GetPulseTransmissionTime() + allGroups[i].GetPulseExecutionTime());

                    if (stmMd.UseDesiredPulseDistance)
                    {
                        // G_i = desired distance
                        var mostSuitableDistance = desiredPulseDistances[i]
                            - allGroups[(i + 1) % allGroups.Count].GetPulseTransmissionTime()
                            + allGroups[i].GetPulseTransmissionTime();

                        // Looser relative tolerance of 1e-12, so a desired distance that misses a
                        // limit only by floating-point noise still passes.
                        var comparer = new FloatComparer(1E-12, FloatComparer.ComparisonMethod.Relative);
                        if (comparer.Less(mostSuitableDistance, GGroup[i]))
                        {
                            // Sanity-Check 1
                            throw new InvalidOperationException(
                                "The desired distance in group " + i + " does not meet the requirement cond1 (G_i >= P_i+1 + emsAdd + waitCycle). desired group distance = " + mostSuitableDistance + ", possible group distance = " + GGroup[i] + ".");
                        }
                        if (comparer.Less(mostSuitableDistance, GExt[i]))
                        {
                            // Sanity-Check 2
                            throw new InvalidOperationException(
                                           "The desired distance in group " + i + " does not meet the requirement cond2 (G_i >= T_i + T_ext_i + emsAdd).  desired group distance = " + mostSuitableDistance + ", possible group distance = " + GExt[i] + ".");
                        }
                        if (comparer.Less(mostSuitableDistance, GExec[i]))
                        {
                            // Sanity-Check 3
                            throw new InvalidOperationException(
                                       "The desired distance in group " + i + " does not meet the requirement cond3 (G_i >= T_i - T_i+1 + E_i).desired group distance G = " + mostSuitableDistance + ", possible group distance = " + GExec[i] + ".");
                        }

                        // Rounded to the nearest cycle with halves away from zero, e.g. 100 µs /
                        // 1.667 µs = 60 cycles.
                        effectiveGroupDistanceInBits.Add((uint)Math.Round(mostSuitableDistance / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        // Last() is the entry added in this same iteration, because each list
                        // grows by one per group.
                        var mostSuitableDistance = Math.Max(Math.Max(GGroup.Last(), GExt.Last()), GExec.Last());
                        effectiveGroupDistanceInBits.Add((uint)Math.Round(mostSuitableDistance / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                    }
                }

                // Check frame rate
                uint frameTimeInBits = 0;
                foreach (var i in effectiveGroupDistanceInBits) frameTimeInBits += i;
                // Around the ring the transmission-time shifts of the desired distances cancel
                // out, so with desired distances the effective frame time differs from the desired
                // one only by rounding to whole cycles.
                double effectiveFrameTime = frameTimeInBits * frameConditions.ClockCycleTimeProcessor600kHz_us;
                const double deviation = 3;
                // Example: desired 1000 µs and effective 1020 µs give 2 %, which passes the 3 %
                // limit; with no groups both times are 0 and the result is NaN, so no exception is
                // thrown here.
                double percentageDeviation = Math.Abs(effectiveFrameTime - desiredFrameTime) / desiredFrameTime * 100;
                // The frame rate is only enforced when desired distances are used; otherwise the
                // frame is as long as the timing limits make it.
                if (stmMd.UseDesiredPulseDistance && percentageDeviation > deviation)
                {
                    throw new InvalidOperationException(
                        "The frame rate deviates from the desired frame rate by more then " + deviation + "%." + "Frame rate = " + 1E6 / effectiveFrameTime + " [Hz], desired frame rate = " + 1E6 / desiredFrameTime + ".");
                }

            }

            /// <summary>
            /// Finds the smallest group distance and the largest group processing time in cycles,
            /// and with fixed frame timing writes the 16 Distance registers: 12 channel distances,
            /// three special distances and the maximum processing time. Without fixed frame timing
            /// no Distance register is written and no special distance address is added.
            /// </summary>
            private void GenerateGroupDistanceTiming(StimulationMetadata stmMd, StimulationFrameConditions frameConditions, ControlParameterSet controlPs)
            {
                // An empty group list reaches this point without error from the timing check, so
                // this is where a frame without groups is rejected.
                if (allGroups.Count == 0)
                {
                    throw new InvalidOperationException("There is no pulse group defined.");
                }

                // Determine global minimum distance all groups => determination of Channel-Distances(CH) and special Distance-Addresses
                uint distance_bit = 255;
                uint procTime_bit = 0;
                foreach (var t1 in allGroups)
                {
                    // IndexOf matches the group object itself, which is unique in the list, so it
                    // yields the same index as the loop position.
                    distance_bit = Math.Min(distance_bit, effectiveGroupDistanceInBits[allGroups.IndexOf(t1)]);
                    // Processing time in cycles, e.g. two pulses with no CIC and no virtual
                    // channels give 7 + 2 = 9 cycles.
                    procTime_bit = Math.Max(
                        procTime_bit,
                        (uint)Math.Round(
                            t1.GetGroupProcessingTime() / frameConditions.ClockCycleTimeProcessor600kHz_us,
                            MidpointRounding.AwayFromZero));
                }

                // Here are some assumptions for the following calculations
                //Assumptions
                // 1.) The new group starts directly after the special distance
                // 2.) Special distance values can be added together in the time domain (that means they are subsequent if they are not null)
                // 3.) It is possible to fill the "gap" at the begining of a group with CH11 (if all other CH has a greater distance)

                if (procTime_bit > distance_bit)
                {
                    // Both values are in 600 kHz cycles; the minimum distance must at least cover
                    // the longest processing time.
                    throw new InvalidOperationException("The global minimal distance (" + distance_bit + ") is smaller than the global maximal processing time (" + procTime_bit + ").");
                }

                // Cannot underflow because of the check above; distance_bit now holds the smallest
                // distance left after processing.
                distance_bit -= procTime_bit;

                var dist_CH = Enumerable.Repeat(0, numberOfChannels).ToArray();

                if (stmMd.UseFixedFrameTiming)
                {
                    // Step 1: Same distance for all pulses of the same group
                    // ******************************************************
                    for (var i = 0; i < allGroups.Count; i++)
                    {
                        foreach (var j in allGroups[i].Pulses)
                        {
                            // A channel that appears in several groups receives several distances,
                            // which ChannelDistances compares.
                            innerChannelDistances.SetDistance(j, effectiveGroupDistanceInBits[i]);
                        }
                    }

                    //Set MIN_DISTANCE_CHx and Exec-time
                    if (innerChannelDistances.AreAllChannelsUnique)
                    {
                        // So have all the channels a different distance of the next pulse. Therefor the CDs can be set directly
                        for (var channel = 0; channel < numberOfChannels; channel++)
                        {
                            // Channels in no group keep a minimum distance of 0 and end up with a
                            // Distance register of 0.
                            dist_CH[channel] = (int)innerChannelDistances.MinDistances[channel];
                        }
                    }
                    else
                    {
                        // It must be checked whether 'distance_bit'(which is the minimum distance) can be allocated to other channels
                        // than CH0 by using the CH column (special distance address) in the frame program.
                        // If this is not the case, distance_bit is transferred to any CH addresses in the end

                        // Step 1: Find global minimum distance of all groups
                        // **************************************************
                        // Global minimum of distance has been determined before => distance_bit

                        // Step 2: Calculate remainder for all groups. If remainder is bigger than the one of the global minimum
                        // of all groups, decrease both by 18 bits in every while-loop by using CH12, CH13 and CD12, CD13.
                        // **************************************************
                        var remainders = new List<uint>();
                        for (var i = 0; i < allGroups.Count; i++)
                        {
                            // Never negative: every group distance is at least the pre-subtraction
                            // minimum, and when the minimum was capped at 255 every distance is
                            // larger than 255.
                            remainders.Add(effectiveGroupDistanceInBits[i] - distance_bit); // Calculate remainders
                        }

                        for (var i = 0; i < allGroups.Count; i++)
                        {
                            // After both subtractions the remainder equals the group distance
                            // minus the minimum distance, e.g. distances 100 and 80 with
                            // processing time 9 give remainders 20 and 0.
                            remainders[i] -= procTime_bit;

                            // Greedy split of the remainder: as many of
                            // SpecialDistanceValuesInBits[2] as fit, then [1], then [0], each use
                            // adding one address, 14, 13 or 12 matching Distance[14], [13] and
                            // [12].
                            while (remainders[i] >= AsicConstants.Stimulation.SpecialDistanceValuesInBits[2])
                            {
                                remainders[i] -= AsicConstants.Stimulation.SpecialDistanceValuesInBits[2];
                                // The addresses go to the next group, so they are written at the
                                // start of that group's sequence RAM entries, ahead of its pulses.
                                allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(14); // Use special dist 2
                            }

                            while (remainders[i] >= AsicConstants.Stimulation.SpecialDistanceValuesInBits[1])
                            {
                                remainders[i] -= AsicConstants.Stimulation.SpecialDistanceValuesInBits[1];
                                allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(13);
                            }

                            while (remainders[i] >= AsicConstants.Stimulation.SpecialDistanceValuesInBits[0])
                            {
                                remainders[i] -= AsicConstants.Stimulation.SpecialDistanceValuesInBits[0];
                                allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(12);
                            }

                            //Fill up the frame with the remaining distances
                            allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(15);
                        }

                        // Step 3: Fill up global minimum of distance in channels. The last filled up channel decreases by one to avoid an elongation of the frame.
                        // **************************************************
                        for (var channel = 0; channel < numberOfChannels; channel++)
                        {
                            dist_CH[channel] = (int)distance_bit;
                        }
                    }

                    for (var channel = 0; channel < numberOfChannels; channel++)
                    {
                        // The register takes one less than the distance, clamped at 0, e.g. 71
                        // becomes 70 and an unused channel with 0 stays 0.
                        controlPs.Distance[channel].Set(Math.Max(dist_CH[channel] - 1, 0));
                    }

                    // Remaining distances
                    controlPs.Distance[12].Set((int)AsicConstants.Stimulation.SpecialDistanceValuesInBits[0]);
                    controlPs.Distance[13].Set((int)AsicConstants.Stimulation.SpecialDistanceValuesInBits[1]);
                    controlPs.Distance[14].Set((int)AsicConstants.Stimulation.SpecialDistanceValuesInBits[2]);

                    // Maximum Exec Time
                    controlPs.Distance[15].Set((int)procTime_bit);

                }
            }

            /// <summary>
            /// Concatenates the entries of every group, in group order, into 192 slots padded with
            /// zeros, then writes all 192 SequenceRam registers.
            /// </summary>
            private void BuildSequenceRamVector(ControlParameterSet controlPs)
            {
                var sequenceRamVector = Enumerable.Repeat<uint>(0, 192).ToList();
                // Reused buffer; BuildSequenceRamForThisGroup clears it before filling it for each
                // group.
                var currentGroup = new List<uint>();
                var currentIndex = 0;

                for (var i = 0; i < allGroups.Count; i++)
                {
                    // Only the last group gets the end-of-frame stop bit (value 8).
                    var isLastGroup = i == allGroups.Count - 1;
                    allGroups[i].BuildSequenceRamForThisGroup(isLastGroup, currentGroup);

                    foreach (var j in currentGroup)
                    {
                        // This throws before any SequenceRam register is written, so an oversized
                        // frame leaves the sequence RAM unchanged.
                        if (currentIndex >= 192)
                        {
                            throw new InvalidOperationException("The desired frame structure cannot be realized with 192 sequence ram elements.");
                        }

                        sequenceRamVector[currentIndex++] = j;
                    }
                }

                // Every slot is written, so entries past the frame's end are set to 0.
                for (var i = 0; i < 192; i++)
                {
                    controlPs.SequenceRam[i].Set((int)sequenceRamVector[i]);
                }

            }

            /// <summary>
            /// Per channel, remembers the smallest distance seen and whether a later distance
            /// differed from the current minimum. Example: distances 50 then 40 for one channel
            /// give a minimum of 40 and make AreAllChannelsUnique false.
            /// </summary>
            private class ChannelDistances
            {
                private readonly uint[] counters = Enumerable.Repeat<uint>(0, 12).ToArray();
                public readonly uint[] MinDistances = Enumerable.Repeat<uint>(0, 12).ToArray();
                private readonly bool[] differentDistanceValues = Enumerable.Repeat<bool>(false, 12).ToArray();

                /// <summary>
                /// Starts true and only ever turns false; an empty object counts as unique.
                /// </summary>
                public bool AreAllChannelsUnique { get; private set; } = true;

                public void SetDistance(uint channel, uint distanceInBits)
                {
                    // The first value is taken directly, because the arrays start at 0 and
                    // Math.Min would otherwise keep that 0.
                    if (counters[channel] == 0)
                    {
                        MinDistances[channel] = distanceInBits;
                    }
                    else
                    {
                        // The new value is compared with the current minimum, not with the first
                        // value, so 50, 40, 40 marks a difference only once.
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

        /// <summary>
        /// One data word group: its channels, the number of pulses per data word N, the special
        /// distance addresses that precede it in sequence RAM, and the largest phase duration and
        /// extension bits among its channels, which drive the timing functions.
        /// </summary>
        private class StimulationGroupObject
        {
            public readonly List<uint> Pulses = new List<uint>();
            private readonly StimulationFrameConditions frameConditions;
            private readonly StimulationPulseConditions pulseConditions;

            private readonly List<uint> specialDistAddresses = new List<uint>();
            private double maxPhaseDuration_us;
            private uint maxExtensionBits;

            /// <summary>
            /// Stays 1 until SetN is called, so the transmission and execution times use N = 1 by
            /// default.
            /// </summary>
            private uint numberOfParallelPulses = 1;

            public StimulationGroupObject(
                StimulationFrameConditions frameConditions,
                StimulationPulseConditions pulseConditions)
            {
                if (frameConditions == null) throw new ArgumentNullException(nameof(frameConditions));
                if (pulseConditions == null) throw new ArgumentNullException(nameof(pulseConditions));

                this.frameConditions = frameConditions;
                this.pulseConditions = pulseConditions;
            }

            public void AddPulse(uint channel)
            {
                // Zero-based channel numbers; the range also matches the 12-element arrays in the
                // pulse conditions.
                if (channel >= 12) throw new ArgumentOutOfRangeException(nameof(channel), @"Channels must range from 0 to 11.");

                // A channel counts as inactive when the map gave it no phase duration, i.e.
                // AddChannel was never called for it.
                if (!pulseConditions.IsElementActive(channel))
                {
                    throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because it is inactive.");
                }

                // The first pulse sets the maxima directly; later pulses raise them, even when the
                // checks below then reject the pulse and the exception aborts the whole assembly.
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

                foreach (var k in Pulses)
                {
                    if (k == channel)
                    {
                        throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because it was already added.");
                    }

                    // With fixed frame timing every channel in a group must have the same
                    // effective phase duration, compared with the epsilon comparer.
                    if (frameConditions.UseFixedFrameTiming)
                    {
                        if (comparer.NotEqual(pulseConditions.PhaseDuration_us[k], pulseConditions.PhaseDuration_us[channel]))
                        {
                            throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because the phase duration does not fit the other channels.");
                        }
                    }

                    // Only applies to pulses added after SetN set N above 1.
                    if (numberOfParallelPulses > 1)
                    {
                        if (comparer.NotEqual(pulseConditions.PhaseDuration_us[k], pulseConditions.PhaseDuration_us[channel]))
                        {
                            throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because the phase duration does not fit the other channels.");
                        }
                    }
                }
                Pulses.Add(channel);
            }

            public void AddSpecialDistAddress(uint specialDistAddress)
            {
                specialDistAddresses.Add(specialDistAddress);
            }

            /// <summary>
            /// N = 1 is accepted for every protocol; N from 2 to 12 only for the three Dp40PlusPlus
            /// variants; N above 12 throws before the protocol is checked.
            /// </summary>
            public void SetN(uint n)
            {
                if (n == 0)
                {
                    throw new ArgumentException(@"At least one pulse per data word is necessary.", nameof(n));
                }

                if (n == 1)
                {
                    numberOfParallelPulses = n;
                    return;
                }

                if (n > 12)
                {
                    throw new InvalidOperationException("More than 12 parallel/sequential pulses are not possible.");
                }

                // A protocol not listed here leaves numberOfParallelPulses unchanged without an
                // error.
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                    case StmDatawordProtocol.Dp40Plus:
                        throw new InvalidOperationException("Multiple pulses not possible with this data word.");
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        numberOfParallelPulses = n;
                        break;
                }
            }

            /// <summary>
            /// Processing time is 7 cycles plus one per pulse plus the CIC and virtual channel
            /// cycles, e.g. 2 pulses, CIC 0 and VcN 3 give 7 + 2 + 0 + 7 = 16 cycles, about 26.7
            /// µs.
            /// </summary>
            public double GetGroupProcessingTime()
            {
                return (7 + Pulses.Count + frameConditions.CicTime600kHz + frameConditions.VcTime600kHz) * frameConditions.ClockCycleTimeProcessor600kHz_us; //[µs]
            }

            /// <summary>
            /// Time to send the group's data word. Dp40X/C take 16 cycles at 400 kHz (40 µs),
            /// Dp40Plus 16 cycles at 600 kHz (about 26.7 µs). The Dp40PlusPlus family takes 11
            /// cycles per parallel pulse plus a fixed part that grows by 2 for non-biphasic pulses
            /// and by 2 for the Extended variant. Example: biphasic Dp40PlusPlus, N = 1 gives 21
            /// cycles = 35 µs. An unlisted protocol yields 0.
            /// </summary>
            public double GetPulseTransmissionTime()
            {
                double transTime = 0;
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                        transTime = 16 * frameConditions.ClockCycleTimeProcessor400kHz_us;
                        break;
                    case StmDatawordProtocol.Dp40Plus:
                        transTime = 16 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        if (frameConditions.PulseShape == StmPulseShape.Biphasic)
                        {
                            transTime = (10 + (11 * numberOfParallelPulses)) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        else
                        {
                            transTime = (12 + (11 * numberOfParallelPulses)) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        break;
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        if (frameConditions.PulseShape == StmPulseShape.Biphasic)
                        {
                            transTime = (12 + (11 * numberOfParallelPulses)) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        else
                        {
                            transTime = (14 + (11 * numberOfParallelPulses)) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        }
                        break;
                }
                return transTime;
            }

            /// <summary>
            /// Extra time after the transmission: one cycle plus the largest phase duration for the
            /// older protocols, one cycle per extension bit plus one for Dp40PlusPlus and Modified,
            /// and a single cycle for Extended.
            /// </summary>
            public double GetPulseTransmissionTimeExtension()
            {
                double transTimeExt = 0;

                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                        transTimeExt = 1 * frameConditions.ClockCycleTimeProcessor400kHz_us + maxPhaseDuration_us;
                        break;
                    case StmDatawordProtocol.Dp40Plus:
                        transTimeExt = 1 * frameConditions.ClockCycleTimeProcessor600kHz_us + maxPhaseDuration_us;
                        break;
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        transTimeExt = (maxExtensionBits + 1) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        transTimeExt = frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                }

                return transTimeExt;
            }

            /// <summary>
            /// Time the implant needs to deliver the group's pulses, in microseconds. The
            /// Dp40PlusPlus formulas count quarter cycles of the 600 kHz implant clock (1.667 / 4 ≈
            /// 0.4167 µs each). The result is scaled by the implant's correction factor, which is 1
            /// for C40 and C40PLUS.
            /// </summary>
            public double GetPulseExecutionTime()
            {
                // With ppx = 1 for biphasic and 0 otherwise, the term (2 - ppx) is 1 quarter cycle
                // for biphasic and 2 for other shapes.
                var ppx = frameConditions.PulseShape == StmPulseShape.Biphasic ? 1D : 0D;
                double execTime;

                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                        // Both phases at the group's longest phase duration, e.g. 100 µs per phase
                        // gives 200 µs.
                        execTime = maxPhaseDuration_us * 2;
                        break;
                    case StmDatawordProtocol.Dp40Plus:
                        execTime = maxPhaseDuration_us * 2;
                        break;
                    case StmDatawordProtocol.Dp40PlusPlus:
                        // Twice the phase length in quarter cycles, using the same formula as
                        // CheckForDp40PlusPlus but with the group's largest extension bits; e.g.
                        // biphasic, 0 extension bits, static duration 10 gives 2 × (40 + 1) = 82.
                        double elementsInBits = 2 * ((2 - ppx) * Math.Floor((4 + maxExtensionBits) * pulseConditions.StaticPhaseDuration1_bit / (2 - ppx)) + (2 - ppx));

                        if (frameConditions.ImplantOperationMode == StmImplantOperationMode.Simultaneous)
                        {
                            // Example: 82 elements, no inter-phase gap, simultaneous: (82 + 7) ×
                            // 0.4167 ≈ 37.1 µs before the correction factor.
                            execTime = (elementsInBits + (2 - ppx) * frameConditions.IpgN + 6 + 1) * (frameConditions.ClockCycleTimeImplant600kHz_us / 4);
                        }
                        else
                        {
                            // Floor(1/N) is 1 only for N = 1, so one pulse adds 6 quarter cycles
                            // and each of several pulses adds 5; the whole term is repeated N
                            // times.
                            execTime = numberOfParallelPulses *
                                       (elementsInBits + (2 - ppx) * frameConditions.IpgN + 5 + Math.Floor((double)1 / numberOfParallelPulses)) *
                                       (frameConditions.ClockCycleTimeImplant600kHz_us / 4);
                        }
                        break;
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        // Unlike Dp40PlusPlus, the inter-phase gap is already part of this element
                        // count.
                        double elementsInBits1 = 2 * (4 * pulseConditions.StaticPhaseDuration1_bit + 2 - ppx) + (2 - ppx) * frameConditions.IpgN;
                        if (frameConditions.ImplantOperationMode == StmImplantOperationMode.Simultaneous)
                        {
                            execTime = (elementsInBits1 + 6 + 1) * (frameConditions.ClockCycleTimeImplant600kHz_us / 4);
                        }
                        else
                        {
                            execTime = numberOfParallelPulses *
                                       (elementsInBits1 + 5 + Math.Floor((double)1 / numberOfParallelPulses)) *
                                       (frameConditions.ClockCycleTimeImplant600kHz_us / 4);
                        }
                        break;
                    default:
                        // Fallback of 1000 µs for protocols without a formula.
                        execTime = 1000;
                        break;
                }

                // The correction factor is 0 for an unknown implant type, but the conditions
                // constructor has already thrown for those.
                return execTime * frameConditions.ClockCycleCorrectionFactor; //[µs]
            }

            /// <summary>
            /// Fills the buffer with this group's entries in order: special distance addresses,
            /// pulse count minus one, N minus one, the channel numbers, then the stop-signal entry,
            /// which also carries a parity bit. Every entry stays below 16.
            /// </summary>
            public void BuildSequenceRamForThisGroup(bool isLastGroup, List<uint> sequenceRamForThisGroup)
            {
                uint i;
                sequenceRamForThisGroup.Clear();

                // Special dist
                for (i = 0; i < specialDistAddresses.Count; i++)
                {
                    sequenceRamForThisGroup.Add(specialDistAddresses[(int)i]);
                }

                // Register v11
                sequenceRamForThisGroup.Add((uint)(Pulses.Count - 1));

                // Register v12
                sequenceRamForThisGroup.Add(numberOfParallelPulses - 1);

                // Register v15
                sequenceRamForThisGroup.AddRange(Pulses);

                // collect all stop signals governed by this pulse group
                var groupStopSignals =
                    ((frameConditions.SignumFirstPhase == StmSignumFirstPhase.Cathodic) ? 1 * 4 : 0) +
                    ((frameConditions.PulseShape == StmPulseShape.Biphasic) ? 1 * 2 : 0) +
                    (isLastGroup ? 1 * 8 : 0);
                sequenceRamForThisGroup.Add((uint)groupStopSignals);

                // parity
                var parity = true;
                // i now equals the number of special distance addresses, so parity covers only the
                // entries from the pulse count onward.
                for (var j = i; j < sequenceRamForThisGroup.Count; j++)
                {
                    var numberOfActiveBits = 0;
                    var element = sequenceRamForThisGroup[(int)j];
                    // Counts the set bits in the low four bits of the entry; channel numbers,
                    // counts and stop values all fit in four bits.
                    for (var k = 0; k < 4; ++k)
                    {
                        numberOfActiveBits += (1 & (int)(element >> k));
                    }
                    if (numberOfActiveBits % 2 == 1)
                        parity = !parity;
                }
                // Sets bit 0 so the set bits over the covered entries add up to an odd number.
                // Example: one pulse on channel 0, N = 1, cathodic biphasic last group gives 0, 0,
                // 0, 14 with three set bits, so 14 stays unchanged.
                sequenceRamForThisGroup[sequenceRamForThisGroup.Count - 1] += (uint)(parity ? 1 : 0);
            }
        }

        /// <summary>
        /// Snapshot of the stimulation settings and derived clock constants that all timing
        /// formulas read. The constructor sets every field before calling CheckConditions, which
        /// rejects unsupported protocol, operation mode and implant type combinations.
        /// </summary>
        private class StimulationFrameConditions
        {
            public readonly StmDatawordProtocol DatawordProtocol;
            public readonly StmEmsMode EmsMode;

            public readonly StmImplantOperationMode ImplantOperationMode;
            public readonly StmImplantType ImplantType;
            public readonly double IpgN;
            public readonly StmInterPhaseGap IpgMode;
            public readonly bool IsPowerSaveActive;
            public readonly StmPulseShape PulseShape;
            public readonly StmSignumFirstPhase SignumFirstPhase;
            public readonly double StaticPhaseDuration1_us;
            public readonly double StaticPhaseDuration2_us;
            public readonly uint CicTime600kHz;
            public readonly uint VcTime600kHz;

            public readonly double ClockCycleTimeProcessor600kHz_us;
            public readonly double ClockCycleTimeProcessor400kHz_us;

            public readonly double ClockCycleTimeImplant600kHz_us;
            public readonly double ClockCycleCorrectionFactor;

            public readonly double T400_us;

            public readonly bool UseFixedFrameTiming;
            public readonly bool UseDesiredPulseDistance;

            public StimulationFrameConditions(
                StimulationMetadata stmMd,
                ControlParameterSet controlPs,
                DatawordGeneratorParameterSet dwgenPs)
            {
                DatawordProtocol = stmMd.DatawordProtocol;
                ImplantType = stmMd.ImplantType;
                PulseShape = stmMd.PulseShape;
                SignumFirstPhase = stmMd.PulsePolarity;
                IpgMode = stmMd.InterPhaseGap;
                ImplantOperationMode = stmMd.ImplantOperationMode;
                EmsMode = stmMd.EmsMode;
                CicTime600kHz = (uint)controlPs.CicTime.Get();
                // Virtual channel time is VcN + 4 cycles when VcN is positive, e.g. VcN 3 gives 7;
                // otherwise 0.
                VcTime600kHz = controlPs.VcN.Get() > 0 ? (uint)(controlPs.VcN.Get() + 4) : 0;
                // Power save counts as active only for PowerSaveMode values above 4.
                IsPowerSaveActive = dwgenPs.PowerSaveMode.Get() > 4;

                StaticPhaseDuration1_us = stmMd.StaticDuration;
                StaticPhaseDuration2_us = 0;
                UseFixedFrameTiming = stmMd.UseFixedFrameTiming;
                UseDesiredPulseDistance = stmMd.UseDesiredPulseDistance;

                // Inter-phase gap counts used by the execution time formulas; Ipg0 and any
                // unlisted gap give 0.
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

                switch (stmMd.ImplantType)
                {
                    //these are the processor clock cycles
                    case StmImplantType.C40:
                    case StmImplantType.C40PLUS:
                        // 1e6 / 600000 ≈ 1.667 µs per cycle and 1e6 / 400000 = 2.5 µs per cycle.
                        ClockCycleTimeProcessor600kHz_us = 1000000 / 600000D;
                        ClockCycleTimeProcessor400kHz_us = 1000000 / 400000F;
                        ClockCycleTimeImplant600kHz_us = 1000000 / 600000D;
                        ClockCycleCorrectionFactor = 1;
                        break;
                    case StmImplantType.SYNCHRONY:
                    case StmImplantType.SONATA:
                    case StmImplantType.CONCERTO:
                    case StmImplantType.PULSAR:
                    case StmImplantType.FUTURE:
                        ClockCycleTimeProcessor600kHz_us = 1000000 / 600000D;
                        ClockCycleTimeProcessor400kHz_us = 1000000 / 400000F;
                        ClockCycleTimeImplant600kHz_us = 1000000 / 600000D;
                        // Newer implant types use the same clocks as C40 but scale the execution
                        // time by this factor in GetPulseExecutionTime.
                        ClockCycleCorrectionFactor = 1.0433673469387754;
                        break;
                    default:
                        // Zeros for an unknown implant type are never used, because
                        // CheckConditions throws for such a type before the constructor returns.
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
                        // Dp40X and Dp40C add two 600 kHz cycles, about 3.33 µs, to the
                        // transmission limit in CheckTimingConstraints.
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
            /// First checks that the protocol allows the chosen pulse shape, polarity, operation
            /// mode, gap, EMS, CIC and virtual channels. It then checks that the protocol fits the
            /// implant type; every failure throws.
            /// </summary>
            private void CheckConditions()
            {
                // Required assumptions concerning the input configuration
                switch (DatawordProtocol)
                {
                    default:
                        throw new ArgumentException(@"Invalid dataword entry.", nameof(DatawordProtocol));
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                    case StmDatawordProtocol.Dp40Plus:
                        {
                            // The older protocols only allow cathodic-first biphasic simultaneous
                            // stimulation without gap, EMS, CIC or virtual channels.
                            if (PulseShape != StmPulseShape.Biphasic) throw new InvalidOperationException("Pulse shape can only be biphasic for Dp40X/C/+.");
                            if (SignumFirstPhase != StmSignumFirstPhase.Cathodic) throw new InvalidOperationException("The first phase must be cathodic for Dp40X/C/+.");
                            if (ImplantOperationMode != StmImplantOperationMode.Simultaneous) throw new InvalidOperationException("Invalid implant operation mode for Dp40X/C/+.");
                            if (IpgMode != StmInterPhaseGap.Ipg0) throw new InvalidOperationException("Invalid inter-phase gap for Dp40X/C/+.");
                            if (EmsMode != StmEmsMode.Off) throw new InvalidOperationException("EMS not possible with for Dp40X/C/+.");
                            if (CicTime600kHz != 0) throw new InvalidOperationException("CIC not possible with for Dp40X/C/+.");
                            if (VcTime600kHz != 0) throw new InvalidOperationException("Virtual Channels not possible with for Dp40X/C/+.");
                        }
                        break;
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        {
                            // EMS is allowed only with Dp40PlusPlusExtended among the Dp40PlusPlus
                            // family.
                            if (EmsMode != StmEmsMode.Off) throw new InvalidOperationException("EMS not possible with for Dp40++/Modified.");
                            CheckCicVcImplantMode();
                        }
                        break;
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        {
                            CheckCicVcImplantMode();
                        }
                        break;
                }

                // This part of the code intends to prevent a reverse-compatibility, that means it makes sure 
                // that the selected ImplantType and the selected DatawordProtocol are compatible
                bool showMessage = false;
                switch (ImplantType)
                {
                    case StmImplantType.C40:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus ||
                            DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified ||
                            DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended ||
                            DatawordProtocol == StmDatawordProtocol.Dp40Plus) showMessage = true;
                        break;
                    case StmImplantType.C40PLUS:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus ||
                            DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified ||
                            DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended) showMessage = true;
                        break;
                    case StmImplantType.SYNCHRONY:
                    case StmImplantType.SONATA:
                    case StmImplantType.CONCERTO:
                    case StmImplantType.PULSAR:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40C ||
                            DatawordProtocol == StmDatawordProtocol.Dp40X ||
                            DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended ||
                            DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified) showMessage = true;
                        break;
                    case StmImplantType.FUTURE:
                        if (DatawordProtocol == StmDatawordProtocol.Dp40C ||
                            DatawordProtocol == StmDatawordProtocol.Dp40X) showMessage = true;
                        break;
                    default:                       
                        throw new InvalidOperationException("Invalid ImplantType.");
                }

                if (showMessage)
                {
                    throw new InvalidOperationException("ImplantType and DatawordProtocol do not fit.");
                }
            }

            /// <summary>
            /// Simultaneous mode forbids CIC and virtual channels together; sequential mode forbids
            /// either one; other modes are not checked.
            /// </summary>
            private void CheckCicVcImplantMode()
            {
                switch (ImplantOperationMode)
                {
                    case StmImplantOperationMode.Simultaneous:
                        if (CicTime600kHz > 0 && VcTime600kHz != 0) throw new InvalidOperationException("Combination of CIC and Virtual Channels is not possible with ASP2.");
                        break;
                    case StmImplantOperationMode.Sequential:
                        if (CicTime600kHz != 0) throw new InvalidOperationException("CIC with sequential implant stimulation is not possible.");
                        if (VcTime600kHz != 0) throw new InvalidOperationException("Virtual Channels with sequential implant stimulation is not possible.");
                        break;
                }
            }
        }

        /// <summary>
        /// Per-channel effective phase durations, quantized to what each protocol can express, plus
        /// the static phase durations in 600 kHz cycles. An entry of -1 in PhaseDuration_us marks a
        /// channel that is not set, which IsElementActive and AddPulse rely on.
        /// </summary>
        private class StimulationPulseConditions
        {
            public readonly double[] PhaseDuration_us;
            public readonly uint[] PhaseDuration_bit;
            public readonly uint[] ExtensionBits_bit; // Used for faster processing of the pulse train
            public readonly double StaticPhaseDuration1_bit;
            public readonly double StaticPhaseDuration2_bit;

            private readonly StimulationFrameConditions frameConditions;

            public StimulationPulseConditions(StimulationFrameConditions frameConditions_)
            {
                frameConditions = frameConditions_;
                var staticPhaseDuration1 = frameConditions.StaticPhaseDuration1_us;
                var staticPhaseDuration2 = frameConditions.StaticPhaseDuration2_us;
                // E.g. a static duration of 20 µs becomes 20 / 1.667 = 12 cycles.
                StaticPhaseDuration1_bit = Math.Round(staticPhaseDuration1 / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);
                StaticPhaseDuration2_bit = Math.Round(staticPhaseDuration2 / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);

                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                    case StmDatawordProtocol.Dp40Plus:
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        // These protocols reject any positive static duration; Dp40PlusPlus needs
                        // a nonzero phase 1, and Modified needs both phases nonzero.
                        if (staticPhaseDuration1 > 0 || staticPhaseDuration2 > 0) throw new InvalidOperationException("The static phase durations for phase 1 and phase 2 must be zero for Dp40{X|C|P|PPE}.");
                        break;
                    case StmDatawordProtocol.Dp40PlusPlus:
                        if (comparer.Equal(staticPhaseDuration1, 0)) throw new InvalidOperationException("The static phase durations for phase 1 must not be zero for Dp40++.");
                        if (staticPhaseDuration2 > 0) throw new InvalidOperationException("The static phase durations for phase 2 must be zero for Dp40++.");
                        break;
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        if (comparer.Equal(staticPhaseDuration1, 0) || comparer.Equal(staticPhaseDuration2, 0))
                            throw new InvalidOperationException("The static phase durations for phase 1 and phase 2 must not be zero for Dp40++Modified.");
                        break;
                }

                PhaseDuration_us = Enumerable.Repeat(-1D, numberOfChannels).ToArray(); // A value of -1 indicated an empty entry.
                PhaseDuration_bit = Enumerable.Repeat<uint>(0, numberOfChannels).ToArray();
                ExtensionBits_bit = Enumerable.Repeat<uint>(0, numberOfChannels).ToArray();
            }

            /// <summary>
            /// Each channel can be set only once; the protocol-specific method rounds the desired
            /// duration, checks its range and stores both the microsecond and bit values.
            /// </summary>
            public void AddChannel(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                if (comparer.Equal(PhaseDuration_us[channel], -1))
                {
                    switch (frameConditions.DatawordProtocol)
                    {
                        case StmDatawordProtocol.Dp40X:
                        case StmDatawordProtocol.Dp40C:
                            // In Dp40:(X/C) pulses should use cathodic/anodic first except when a stimulating field exists, which - if possible - should be stimulated anodic first
                            // In Dp40:Plus pulses should use cathodic first except when a stimulating field exists, which - if possible - should be stimulated anodic first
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
                // A channel is active once AddChannel replaced its -1 entry.
                return (comparer.NotEqual(PhaseDuration_us[channel], -1));
            }

            private void CheckForDp40XAndC(
                double desiredPhaseDuration_us,
                uint channel,
                out double effectivePhaseDuration_us)
            {
                // Multiplying by 2/3 turns 600 kHz cycles into 400 kHz cycles, i.e. desired / 2.5
                // µs; e.g. 41 µs gives 16.4, rounded to 16.
                var desiredPhaseDuration_quantized = desiredPhaseDuration_us / frameConditions.ClockCycleTimeImplant600kHz_us * 0.6666666666666667;
                var effectivePhaseDuration_bit = Math.Round(desiredPhaseDuration_quantized, MidpointRounding.AwayFromZero);
                // Multiplying by about 1.5 converts back, so 16 cycles give 40 µs; the accepted
                // range of 16 to 255 cycles spans 40 to 637.5 µs.
                effectivePhaseDuration_us = effectivePhaseDuration_bit * frameConditions.ClockCycleTimeImplant600kHz_us * 1.4999999999999998;

                if (effectivePhaseDuration_bit < 16)
                    throw new InvalidOperationException("PulsePhaseDuration: " + "Values below 40us are not possible in Dp40X/C.");
                if (effectivePhaseDuration_bit > 255)
                    throw new InvalidOperationException("PulsePhaseDuration: " + "Values above 637us are not possible in Dp40X/C.");

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)effectivePhaseDuration_bit;
            }

            private void CheckForDp40Plus(
                double desiredPhaseDuration_us,
                uint channel,
                out double effectivePhaseDuration_us)
            {
                double effectivePhaseDuration_bit;

                if (frameConditions.ImplantType == StmImplantType.C40 ||
                    frameConditions.ImplantType == StmImplantType.C40PLUS)
                {
                    //For legacy implants the AM-Bit is off (last bit after phase duration words)
                    //--> the effective sequencer time is lower by exactly one cycle
                    effectivePhaseDuration_bit = Math.Round(desiredPhaseDuration_us / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);
                    effectivePhaseDuration_us = effectivePhaseDuration_bit * frameConditions.ClockCycleTimeImplant600kHz_us;
                }
                else
                {
                    //For modern implants the AM-Bit is on (last bit after phase duration words)
                    //--> the total sequencer time is higher by exactly one cycle  
                    effectivePhaseDuration_bit = Math.Round((desiredPhaseDuration_us + 2.5) / // One cycle (1/600kHz) is 1.67 us in duration. The last 0.5 is important because the elements cannot be divided by a half.
                                                            frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);

                    // E.g. 48 µs: (48 + 2.5) / 1.667 = 30.3, rounded to 30 cycles, giving (30 -
                    // 1.5) × 1.667 = 47.5 µs.
                    effectivePhaseDuration_us = (effectivePhaseDuration_bit - 1.5) * frameConditions.ClockCycleTimeImplant600kHz_us;
                }

                // The range check is on the cycle count, including the offsets added above for
                // modern implants.
                if (effectivePhaseDuration_bit < 16)
                    throw new InvalidOperationException("PulsePhaseDuration: " + "Values below 26.67us(C40+) / 24.17us(C40++) not possible in Dp40+.");
                if (effectivePhaseDuration_bit > 255)
                    throw new InvalidOperationException("PulsePhaseDuration: " + "Values above 425us not possible in Dp40+.");

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)effectivePhaseDuration_bit;
            }

            private void CheckForDp40PlusPlus(
                double desiredPhaseDuration_us,
                uint channel,
                out double effectivePhaseDuration_us)
            {
                var ppx = frameConditions.PulseShape == StmPulseShape.Biphasic ? 1D : 0D;
                // 2.4 is the number of quarter cycles per µs (1 / 0.4167). Example: biphasic,
                // static duration 10, desired 25 µs: (60 - 1) / 10 - 4 = 1.9, rounded to 2
                // extension bits.
                var extensionBits = (uint)Math.Round(
                    (desiredPhaseDuration_us * 2.4 - (2 - ppx)) / StaticPhaseDuration1_bit - 4,
                    MidpointRounding.AwayFromZero);

                if (StaticPhaseDuration1_bit > 127 && extensionBits != 0)
                {
                    throw new InvalidOperationException("Extension bits cannot be used with a static phase duration greater than 127.");
                }
                if (StaticPhaseDuration1_bit > 255)
                {
                    throw new InvalidOperationException("The static phase duration cannot be greater than 255.");
                }
                // Each extension bit needs at least one static cycle for biphasic pulses and two
                // for other shapes.
                if (frameConditions.PulseShape == StmPulseShape.Biphasic)
                {
                    if (extensionBits == 1 && StaticPhaseDuration1_bit < 1)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 1 in order to use one extension bit.");
                    }
                    if (extensionBits == 2 && StaticPhaseDuration1_bit < 2)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 2 in order to use two extension bits.");
                    }
                    if (extensionBits == 3 && StaticPhaseDuration1_bit < 3)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 3 in order to use three extension bits.");
                    }
                    if (extensionBits == 4 && StaticPhaseDuration1_bit < 4)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 4 in order to use four extension bits.");
                    }
                }
                else
                {
                    if (extensionBits == 1 && StaticPhaseDuration1_bit < 2)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 2 in order to use one extension bit.");
                    }
                    if (extensionBits == 2 && StaticPhaseDuration1_bit < 4)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 4 in order to use two extension bits.");
                    }
                    if (extensionBits == 3 && StaticPhaseDuration1_bit < 6)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 6 in order to use three extension bits.");
                    }
                    if (extensionBits == 4 && StaticPhaseDuration1_bit < 8)
                    {
                        throw new InvalidOperationException("The static phase duration must be at least 8 in order to use four extension bits.");
                    }
                }

                // The quarter-cycle count is floored to a multiple of (2 - ppx), then converted
                // back to µs; continuing the example, (60 + 1) / 2.4 ≈ 25.4 µs.
                effectivePhaseDuration_us = (((2 - ppx) * Math.Floor((4 + extensionBits) * StaticPhaseDuration1_bit / (2 - ppx)) + (2 - ppx)) / 2.4);

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                // The register value carries the extension bits shifted up by five bits, e.g. 2
                // bits give 64.
                PhaseDuration_bit[channel] = extensionBits * 32;
                ExtensionBits_bit[channel] = extensionBits;
            }

            private void CheckForDp40PlusPlusExtended(
                double desiredPhaseDuration_us,
                uint channel,
                out double effectivePhaseDuration_us)
            {
                double effectivePhaseDuration_bit;

                // The subtracted 0.4167 µs equals one quarter of an implant cycle, so the rounding
                // works on whole 600 kHz cycles.
                effectivePhaseDuration_bit = (desiredPhaseDuration_us - 0.4166666666666667) / frameConditions.ClockCycleTimeImplant600kHz_us;
                var xProcClockCycle = Math.Round(effectivePhaseDuration_bit, MidpointRounding.AwayFromZero);

                // E.g. 50 µs: (50 - 0.4167) / 1.667 = 29.75, rounded to 30 cycles, giving 30.25 ×
                // 1.667 ≈ 50.4 µs.
                effectivePhaseDuration_us = (xProcClockCycle + 0.25) * frameConditions.ClockCycleTimeImplant600kHz_us;

                if (xProcClockCycle < 1) throw new InvalidOperationException("PulsePhaseDuration: " + "Values below 2.1us or above 212,1us not possible in Dp40++E.");

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)xProcClockCycle;
            }
        }
        
    }
}
