/*
 * Turns stimulation and mapping-law metadata into register values of the control parameter set:
 * soft start, N-of-M input selection, per-channel phase durations, group distances, the 192-entry
 * sequence RAM and the EMS settings. Assemble fixes the implant type from the dataword protocol,
 * then hands off to a fresh frame object. That object builds frame conditions (clock periods and
 * checks on protocol and mode combinations) and pulse conditions (quantized phase durations per
 * channel), then forms groups from the channels listed in the sequence RAM groups. It checks each
 * group's distance against three timing bounds and writes the distances and the sequence RAM.
 * Phase durations must be registered for a channel before a group can take it, and the timing
 * check must run before distance generation because it fills the per-group distances in clock
 * cycles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Stimulation module.
    /// </summary>
    internal class StimulationModule
    {
        /// <summary>
        /// Count of stimulation channels. It sizes every per-channel array here and bounds channel
        /// indices to 0 to 11. The control Distance array is also indexed past it, for the special
        /// distance slots 12 to 15.
        /// </summary>
        private const int numberOfChannels = 12;

        /// <summary>
        /// Shared relative-tolerance comparer. The group and pulse condition classes use it to test
        /// phase-duration equality and to detect the -1 marker that flags an unused channel.
        /// </summary>
        private static readonly FloatComparer comparer = new FloatComparer(2.220446049250313e-16, FloatComparer.ComparisonMethod.Relative, double.Epsilon);

        /// <summary>
        /// Configures the stimulation part of the control parameter set.
        /// </summary>
        /// <param name="stmMd">Stimulation metadata.</param>
        /// <param name="mapMd">Mapping law metadata.</param>
        /// <param name="controlPs">Control parameter set.</param>
        /// <param name="dwgenPs">Dataword generator parameter set.</param>
        internal static void Assemble(StimulationMetadata stmMd, MaplawMetadata mapMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dwgenPs)
        {
            // Soft start is copied from metadata before any validation, so it is written even if a
            // later step throws.
            controlPs.Softstart.Set(stmMd.SoftStart);

            // The implant type is derived from the protocol and written back into the metadata
            // before the frame conditions copy it. Moving this after the frame object would
            // validate a stale implant type. Only Dp40C, Dp40Plus and Dp40PlusPlus pass; any other
            // protocol throws here.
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

            // N-of-M selection does not depend on the frame, so it is written before frame
            // assembly.
            CalculateNofM(stmMd, controlPs);

            // A new frame object is created on each call because it accumulates groups and
            // distances in its lists.
            new StimulationFrameObject().Assemble(stmMd, mapMd, controlPs, dwgenPs);

            // EMS registers are reached only if frame assembly did not throw.
            ConfigureEms(stmMd, controlPs);
        }

        /// <summary>
        /// Maps the N-of-M input and mode enums onto the SelIn and PrefereLf register codes.
        /// </summary>
        private static void CalculateNofM(StimulationMetadata stmMd, ControlParameterSet controlPs)
        {
            int selectedInput = 0;
            int preferLowFrequency = 0;

            // Input codes run 0 to 3 in the order Envelope, NrGain, Maplaw, CurrentValue. A value
            // not listed leaves the code at 0, the same as Envelope.
            switch (stmMd.NofMInput)
            {
                case StmNofMInput.Envelope:
                    selectedInput = 0;
                    break;

                case StmNofMInput.NrGain:
                    selectedInput = 1;
                    break;

                case StmNofMInput.Maplaw:
                    selectedInput = 2;
                    break;

                case StmNofMInput.CurrentValue:
                    selectedInput = 3;
                    break;
            }

            // PreferLfChs gives code 4 and Normal gives 0; any other mode also leaves 0.
            switch (stmMd.NofMMode)
            {
                case StmNofMMode.Normal:
                    preferLowFrequency = 0;
                    break;

                case StmNofMMode.PreferLfChs:
                    preferLowFrequency = 4;
                    break;
            }

            controlPs.SelIn.Set(selectedInput);
            controlPs.PrefereLf.Set(preferLowFrequency);
        }

        /// <summary>
        /// Sets the enable flag, the A-law flag and AcsDs from the EMS mode, then writes the two
        /// element addresses.
        /// </summary>
        private static void ConfigureEms(StimulationMetadata stmMd, ControlParameterSet controlPs)
        {
            // Off clears all three. Every other listed mode enables, sets the A-law flag for the
            // compressed variants, and sets AcsDs to 3 for the 5 kHz variants versus 0 for 20 kHz.
            // A mode not listed leaves the three registers untouched.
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

            // Both element addresses are written whatever the EMS mode, including Off.
            controlPs.AcsElAdd[0].Set(11);
            controlPs.AcsElAdd[1].Set(13);
        }

        /// <summary>
        /// Per-call frame builder. It owns the group list and the per-group desired and effective
        /// distances, which stay index-aligned. Entry i describes the gap after group i before
        /// group i+1, with the last group wrapping to the first.
        /// </summary>
        private class StimulationFrameObject
        {
            /// <summary>
            /// Member object for collecting individual channel distances.
            /// </summary>
            class ChannelDistances
            {

                /// <summary>
                /// This method sets the channel distance.
                /// </summary>
                /// <param name="channel">Desired channel.</param>
                /// <param name="distanceInBits">The minimum distance that should be set.</param>
                public void SetDistance(uint channel, uint distanceInBits)
                {
                    // The first time a channel is seen, its distance is simply recorded; counters
                    // tracks how many groups have contained the channel.
                    if (counters[channel] == 0)
                    {
                        MinDistances[channel] = distanceInBits;
                    }
                    else
                    {
                        // A channel seen again with a different distance marks the whole set as
                        // non-unique, while equal repeats keep it unique. Example: a channel in
                        // two groups with 30 and 30 cycles stays unique; with 30 and 40 it does
                        // not, and MinDistances keeps 30.
                        if (distanceInBits != MinDistances[channel])
                        {
                            differentDistanceValues[channel] = true;
                            AreAllChannelsUnique = false;
                        }

                        MinDistances[channel] = Math.Min(MinDistances[channel], distanceInBits);
                    }

                    counters[channel]++;
                }

                /// <summary>
                /// Per-channel occurrence counts. A channel never passed keeps a count of 0 and a
                /// MinDistances value of 0. Indices must be below numberOfChannels or the array
                /// access throws.
                /// </summary>
                readonly uint[] counters = Enumerable.Repeat<uint>(0, numberOfChannels).ToArray();
                public readonly uint[] MinDistances = Enumerable.Repeat<uint>(0, numberOfChannels).ToArray();
                /// <summary>
                /// Per-channel mismatch record; only AreAllChannelsUnique is read outside this
                /// class.
                /// </summary>
                readonly bool[] differentDistanceValues = Enumerable.Repeat<bool>(false, numberOfChannels).ToArray();
                public bool AreAllChannelsUnique { get; private set; } = true;
            }

            /// <summary>
            /// Groups in frame order. Each index also selects the matching entries in the two lists
            /// below.
            /// </summary>
            readonly List<StimulationGroupObject> allGroups = new List<StimulationGroupObject>();
            /// <summary>
            /// Desired group times in microseconds from metadata, one per group.
            /// </summary>
            readonly List<double> desiredPulseDistances = new List<double>();
            /// <summary>
            /// Group distances in 600 kHz processor cycles. CheckTimingConstraints fills them and
            /// GenerateGroupDistanceTiming reads them by index.
            /// </summary>
            readonly List<uint> effectiveGroupDistanceInBits = new List<uint>();
            /// <summary>
            /// Filled only when fixed frame timing is used.
            /// </summary>
            readonly ChannelDistances innerChannelDistances = new ChannelDistances();
            /// <summary>
            /// Sum of the desired group times in microseconds; the reference for the 3 % frame-rate
            /// check.
            /// </summary>
            double desiredFrameTime;

            /// <summary>
            /// Method to assemble the frame.
            /// </summary>
            /// <param name="stmMd"> Stimulation metadata.</param>
            /// <param name="mapMd">Mapping law metadata.</param>
            /// <param name="controlPs">Control parameter set. </param>
            /// <param name="dwgenPs">Dataword generator parameter set. </param>
            internal void Assemble(StimulationMetadata stmMd, MaplawMetadata mapMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dwgenPs)
            {
                // Building the frame conditions validates protocol, implant type and modes, and
                // throws on a bad combination. The pulse conditions then check the static phase
                // durations against the protocol.
                StimulationFrameConditions frameConditions = new StimulationFrameConditions(stmMd, controlPs, dwgenPs);
                StimulationPulseConditions pulseConditions = new StimulationPulseConditions(frameConditions);
                double[] effectivePhaseDuration = new double[numberOfChannels];

                // Every channel's Duration register is cleared first. Channels without a positive
                // phase duration therefore end at 0 and stay inactive for AddPulse.
                for (uint i = 0; i < numberOfChannels; i++)
                {
                    controlPs.Duration[i].Set(0);
                    effectivePhaseDuration[i] = 0;

                    if (mapMd.PulsePhaseDuration_us[i] > 0)
                    {
                        // AddChannel quantizes the phase duration to the protocol's clock grid and
                        // stores it. This must run before grouping, since AddPulse rejects
                        // channels without a stored duration.
                        pulseConditions.AddChannel(mapMd.PulsePhaseDuration_us[i], i, out effectivePhaseDuration[i]);

                        // For Dp40++ PhaseDuration_bit holds the extension count times 32 rather
                        // than a cycle count.
                        controlPs.Duration[i].Set((int)pulseConditions.PhaseDuration_bit[i]);
                    }
                }

                // Reset so the sum covers only this call.
                desiredFrameTime = 0;

                // Groups are read in order, and reading stops at the first group whose count is 0.
                // Groups after that are ignored even if they are filled.
                for (uint i = 0; i < stmMd.SequenceRamGroups.Length; i++)
                {
                    uint ni = stmMd.SequenceRamGroupsCount[i];

                    if (ni == 0)
                        break;

                    // The desired time of group i is both added to the frame total and stored as
                    // this group's desired distance.
                    double group_distance = stmMd.SequenceRamGroupsTime_us[i];
                    desiredFrameTime += stmMd.SequenceRamGroupsTime_us[i];

                    List<uint> unprocessedChannels = new List<uint>();

                    // Entries below 1 act as empty slots and are skipped.
                    for (uint j = 0; j < stmMd.SequenceRamGroups[i].Length; j++)
                    {
                        //convert from the numbers the user specifies (1...numberOfChannels) to the internal, expected numbers (0...numberOfChannels-1) of the stim module.
                        if (stmMd.SequenceRamGroups[i][j] >= 1)
                        {
                            unprocessedChannels.Add(stmMd.SequenceRamGroups[i][j] - 1);
                        }
                    }

                    // M is the number of channels actually listed; N is the count from metadata.
                    uint mi = (uint)unprocessedChannels.Count;

                    // In simultaneous mode N is taken from metadata as is. SetN then rejects 0,
                    // values above 12, and N above 1 for Dp40X, Dp40C and Dp40Plus.
                    if (stmMd.ImplantOperationMode == StmImplantOperationMode.Simultaneous)
                    {
                        StimulationGroupObject grp = new StimulationGroupObject(frameConditions, pulseConditions);
                        foreach (uint channel in unprocessedChannels)
                        {
                            grp.AddPulse(channel);
                        }

                        grp.SetN(ni);

                        allGroups.Add(grp);

                        desiredPulseDistances.Add(group_distance);
                    }
                    else
                    {
                        // Sequential mode with N of 1 means one pulse per data word.
                        if (ni == 1)
                        {
                            StimulationGroupObject grp = new StimulationGroupObject(frameConditions, pulseConditions);
                            foreach (uint channel in unprocessedChannels)
                            {
                                grp.AddPulse(channel);
                            }

                            grp.SetN(ni);

                            allGroups.Add(grp);

                            desiredPulseDistances.Add(group_distance);
                        }
                        else
                        {
                            // Sequential mode with several pulses per word needs the listed
                            // channel count to equal N. For example, N of 4 with channels 1, 2 and
                            // 3 throws.
                            if (mi != ni)
                                throw new InvalidOperationException("High Sequential mode with N!=M detected, this is currently not supported.");

                            StimulationGroupObject grp = new StimulationGroupObject(frameConditions, pulseConditions);
                            foreach (uint channel in unprocessedChannels)
                            {
                                grp.AddPulse(channel);
                            }

                            grp.SetN(mi);

                            allGroups.Add(grp);

                            desiredPulseDistances.Add(group_distance);
                        }
                    }
                }

                // Order matters: the timing check fills effectiveGroupDistanceInBits, which the
                // distance generation reads by index.
                CheckTimingConstraints(stmMd, frameConditions);

                GenerateGroupDistanceTiming(stmMd, frameConditions, controlPs);

                // The sequence RAM is built last because the distance step may attach special
                // distance addresses to groups.
                BuildSequenceRamVector(controlPs);
            }

            /// <summary>
            /// For each group, computes three lower bounds on its gap to the next group. It then
            /// either checks the desired gap against them or takes their maximum, and rounds the
            /// result to 600 kHz processor cycles. Finally it compares the summed frame time with
            /// the desired frame time.
            /// </summary>
            void CheckTimingConstraints(StimulationMetadata stmMd, StimulationFrameConditions frameConditions)
            {
                List<double> groupDistance_cond1 = new List<double>();
                List<double> groupDistance_cond2 = new List<double>();
                List<double> groupDistance_cond3 = new List<double>();

                // EMS adds 12 processor cycles to conditions 1 and 2; for example, 12 × 1/0.6 µs =
                // 20 µs.
                double tAddEms = 0;
                if (stmMd.EmsMode != StmEmsMode.Off)
                    tAddEms = 12 * frameConditions.ClockCycleTimeProcessor600kHz_us;

                // Power save adds 4 cycles (about 6.67 µs) to condition 2 only.
                double tAddPowerSave = 0;
                if (frameConditions.IsPowerSaveActive)
                    tAddPowerSave = 4 * frameConditions.ClockCycleTimeProcessor600kHz_us;

                // Indices wrap with modulo, so the last group is checked against the first,
                // treating the frame as a cycle. With a single group, the next group is the group
                // itself.
                for (int i = 0; i < allGroups.Count; i++)
                {
                    // Condition 1: the gap must cover the processing time of the following group
                    // plus the EMS extra.
                    groupDistance_cond1.Add(allGroups[(i + 1) % allGroups.Count].GetGroupProcessingTime() + tAddEms);
                    // Condition 2: the gap must cover this group's transmission time, its
                    // extension time, and the EMS, power-save and T400 extras.
                    groupDistance_cond2.Add(allGroups[i].GetPulseTransmissionTime() + allGroups[i].GetPulseTransmissionTimeExtension() + tAddEms + tAddPowerSave + frameConditions.T400_us);
                    // Condition 3: the gap must cover this group's pulse execution time, adjusted
                    // by the difference between this group's and the next group's transmission
                    // times.
                    groupDistance_cond3.Add(allGroups[i].GetPulseTransmissionTime() - allGroups[(i + 1) % allGroups.Count].GetPulseTransmissionTime() + allGroups[i].GetPulseExecutionTime());

                    if (stmMd.UseDesiredPulseDistance)
                    {
                        // The metadata time becomes a gap by adding this group's transmission time
                        // and subtracting the next group's. Example: desired 100 µs, T_i 35 µs and
                        // T_i+1 53.33 µs give 81.67 µs.
                        double desiredGroupDistance = desiredPulseDistances[i] - allGroups[(i + 1) % allGroups.Count].GetPulseTransmissionTime() + allGroups[i].GetPulseTransmissionTime();

                        const double factor = 1e-12;
                        // A local comparer with a tolerance of 1e-12 shadows the shared one for
                        // these checks, so values equal within rounding are accepted.
                        FloatComparer comparer = new FloatComparer(factor, FloatComparer.ComparisonMethod.Relative, double.Epsilon);

                        // Each condition is checked separately. The first one not met throws,
                        // naming the group index and the two values.
                        if (comparer.Less(desiredGroupDistance, groupDistance_cond1[i]))
                            throw new InvalidOperationException("The desired distance in group " + i + " does not meet the requirement cond1 (G_i >= P_i+1 + emsAdd + waitCycle). desired group distance = " + desiredGroupDistance + ", possible group distance = " + groupDistance_cond1[i] + ".");

                        if (comparer.Less(desiredGroupDistance, groupDistance_cond2[i]))
                            throw new InvalidOperationException("The desired distance in group " + i + " does not meet the requirement cond2 (G_i >= T_i + T_ext_i + emsAdd).  desired group distance = " + desiredGroupDistance + ", possible group distance = " + groupDistance_cond2[i] + ".");

                        if (comparer.Less(desiredGroupDistance, groupDistance_cond3[i]))
                            throw new InvalidOperationException("The desired distance in group " + i + " does not meet the requirement cond3 (G_i >= T_i - T_i+1 + E_i).desired group distance G = " + desiredGroupDistance + ", possible group distance = " + groupDistance_cond3[i] + ".");

                        // The desired gap, not the bound, is rounded to cycles. Example: 81.67 µs
                        // × 0.6 = 49.0, giving 49 cycles.
                        effectiveGroupDistanceInBits.Add((uint)Math.Round(desiredGroupDistance / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        // Without desired distances, the gap is the largest of the three bounds.
                        // Last returns entry i, since each list grew by one in this iteration.
                        // Example: bounds of 20, 60 and 45 µs give 60 µs, which is 36 cycles.
                        double groupDistance = Math.Max(Math.Max(groupDistance_cond1.Last<double>(), groupDistance_cond2.Last<double>()), groupDistance_cond3.Last<double>());
                        effectiveGroupDistanceInBits.Add((uint)Math.Round(groupDistance / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                    }
                }

                // The frame time in cycles is the sum of the rounded group gaps, so per-group
                // rounding adds up.
                uint effectiveFrameTimeInBits = 0;
                foreach (uint effectiveGroupDistance_bits in effectiveGroupDistanceInBits)
                    effectiveFrameTimeInBits += effectiveGroupDistance_bits;

                double effectiveFrameTime = effectiveFrameTimeInBits * frameConditions.ClockCycleTimeProcessor600kHz_us;
                // Relative deviation in percent. Example: desired 1000 µs and effective 1020 µs
                // give 2 %, which passes.
                double deltaToDesired_percent = Math.Abs(effectiveFrameTime - desiredFrameTime) / desiredFrameTime * 100;

                // Checked only when desired distances are used; otherwise the computed frame may
                // be longer than the metadata times.
                if (stmMd.UseDesiredPulseDistance && deltaToDesired_percent > 3d)
                {
                    throw new InvalidOperationException("The frame rate deviates from the desired frame rate by more then " + 3d + "%." +
                        "Frame rate = " + (1e6 / effectiveFrameTime) + " [Hz], desired frame rate = " + (1e6 / desiredFrameTime) + ".");
                }
            }

            /// <summary>
            /// Finds the smallest group gap and the largest group processing time, both in cycles.
            /// With fixed frame timing it writes the per-channel Distance registers plus the four
            /// special slots 12 to 15. Without fixed frame timing, no Distance register is written.
            /// </summary>
            void GenerateGroupDistanceTiming(StimulationMetadata stmMd, StimulationFrameConditions frameConditions, ControlParameterSet controlPs)
            {
                // This is also reached when the metadata group list was empty or started with a
                // zero count; the preceding timing check does not reject that case.
                if (allGroups.Count == 0)
                {
                    throw new InvalidOperationException("There is no pulse group defined.");
                }

                // Starts at 255, so the smallest gap found is capped at 255 cycles.
                uint minDistant_bit = 255;
                // Despite its name, this ends up holding the largest rounded group processing time
                // over all groups.
                uint minGroupProcTime_bit = 0;

                for (int i = 0; i < allGroups.Count; i++)
                {
                    minDistant_bit = Math.Min(minDistant_bit, effectiveGroupDistanceInBits[i]);
                    minGroupProcTime_bit = Math.Max(minGroupProcTime_bit, (uint)Math.Round(allGroups[i].GetGroupProcessingTime() / frameConditions.ClockCycleTimeProcessor600kHz_us, MidpointRounding.AwayFromZero));
                }

                // The smallest gap must hold the largest processing time. Example: a gap of 30 and
                // a processing time of 17 pass, leaving 13.
                if (minGroupProcTime_bit > minDistant_bit)
                {
                    throw new InvalidOperationException("The global minimal distance (" + minDistant_bit + ") is smaller than the global maximal processing time (" + minGroupProcTime_bit + ").");
                }

                // From here on, minDistant_bit is the slack beyond the processing time.
                minDistant_bit -= minGroupProcTime_bit;

                // Per-channel distance in cycles; channels in no group keep 0.
                int[] effectiveDesired_DIST = Enumerable.Repeat<int>(0, numberOfChannels).ToArray(); ;

                if (stmMd.UseFixedFrameTiming == true)
                {
                    // Each channel gets the gap of every group it appears in. A channel in several
                    // groups with different gaps makes the set non-unique.
                    for (int i = 0; i < allGroups.Count; i++)
                    {
                        foreach (uint ch in allGroups[i].Pulses)
                        {
                            innerChannelDistances.SetDistance(ch, effectiveGroupDistanceInBits[i]);
                        }
                    }

                    if (innerChannelDistances.AreAllChannelsUnique == true)
                    {
                        // Unique case: each channel's distance is the gap after its group.
                        // Example: a channel only in a group with gap 30 gets 30.
                        for (int i = 0; i < numberOfChannels; i++)
                        {
                            effectiveDesired_DIST[i] = (int)innerChannelDistances.MinDistances[i];
                        }
                    }
                    else
                    {
                        // In the non-unique case, each group's excess gap is split into the
                        // special distance values from index 2 down to 0. The matching slot
                        // addresses 14, 13 and 12 are attached to the next group, and the list
                        // ends with 15.
                        List<uint> specialDistDiffs = new List<uint>();
                        for (int i = 0; i < allGroups.Count; i++)
                        {
                            // Gap minus slack. After the processing time is also subtracted below,
                            // the remainder equals the gap minus the smallest gap, which cannot go
                            // negative.
                            specialDistDiffs.Add(effectiveGroupDistanceInBits[i] - minDistant_bit);
                        }

                        for (int i = 0; i < allGroups.Count; i++)
                        {
                            specialDistDiffs[i] = specialDistDiffs[i] - minGroupProcTime_bit; //reduced by the processing time, the minimal per group distance

                            const uint specialDistSearchIndex = 2;

                            // Each loop subtracts its special value as often as it fits and adds
                            // its slot address once per subtraction.
                            while (specialDistDiffs[i] >= AsicConstants.Stimulation.SpecialDistanceValuesInBits[specialDistSearchIndex])
                            {
                                specialDistDiffs[i] -= AsicConstants.Stimulation.SpecialDistanceValuesInBits[specialDistSearchIndex];
                                allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(14);
                            }

                            while (specialDistDiffs[i] >= AsicConstants.Stimulation.SpecialDistanceValuesInBits[specialDistSearchIndex - 1])
                            {
                                specialDistDiffs[i] -= AsicConstants.Stimulation.SpecialDistanceValuesInBits[specialDistSearchIndex - 1];
                                allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(13);
                            }

                            while (specialDistDiffs[i] >= AsicConstants.Stimulation.SpecialDistanceValuesInBits[specialDistSearchIndex - 2])
                            {
                                specialDistDiffs[i] -= AsicConstants.Stimulation.SpecialDistanceValuesInBits[specialDistSearchIndex - 2];
                                allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(12);
                            }

                            // Slot 15 closes the next group's address list; its Distance register
                            // holds the processing time.
                            allGroups[(i + 1) % allGroups.Count].AddSpecialDistAddress(15);
                        }

                        for (int i = 0; i < numberOfChannels; i++)
                        {
                            effectiveDesired_DIST[i] = (int)minDistant_bit;
                        }

                        throw new NotSupportedException("Special DISTs are currently not desired!");
                    }

                    for (int i = 0; i < numberOfChannels; i++)
                    {
                        // Registers hold the distance minus one, floored at 0. Example: 30 cycles
                        // writes 29, and an unused channel with 0 writes 0.
                        controlPs.Distance[i].Set(Math.Max(effectiveDesired_DIST[i] - 1, 0));
                    }

                    // Slots 12 to 14 receive the special distance constants in index order,
                    // matching addresses 12, 13 and 14 above; slot 15 receives the processing
                    // time.
                    controlPs.Distance[numberOfChannels].Set((int)AsicConstants.Stimulation.SpecialDistanceValuesInBits[0]);
                    controlPs.Distance[13].Set((int)AsicConstants.Stimulation.SpecialDistanceValuesInBits[1]);
                    controlPs.Distance[14].Set((int)AsicConstants.Stimulation.SpecialDistanceValuesInBits[2]);
                    controlPs.Distance[15].Set((int)minGroupProcTime_bit);

                }
            }

            /// <summary>
            /// Concatenates the per-group entries into a fixed 192-entry sequence RAM and writes
            /// all of it; unused entries stay 0.
            /// </summary>
            void BuildSequenceRamVector(ControlParameterSet controlPs)
            {
                List<uint> seqRam = Enumerable.Repeat<uint>(0, 192).ToList();

                // One buffer is reused for every group; BuildSequenceRamForThisGroup clears it
                // first.
                List<uint> sequenceRamForThisGroup = new List<uint>();
                int ctr = 0;
                for (int i = 0; i < allGroups.Count; i++)
                {
                    // Only the final group gets the last-group flag in its flag word.
                    bool isLastGroup = i == (allGroups.Count - 1) ? true : false;
                    allGroups[i].BuildSequenceRamForThisGroup(isLastGroup, sequenceRamForThisGroup);

                    foreach (uint value in sequenceRamForThisGroup)
                    {
                        // Checked before each write, so a frame that exactly fills 192 entries
                        // passes and one more entry throws.
                        if (ctr >= 192)
                            throw new InvalidOperationException("The desired frame structure cannot be realized with 192 sequence ram elements.");

                        seqRam[ctr++] = value;
                    }
                }

                for (int i = 0; i < 192; i++)
                {
                    controlPs.SequenceRam[i].Set((int)seqRam[i]);
                }
            }
        }

        /// <summary>
        /// Object representing characteristics of a single stimulation group within a frame.
        /// </summary>
        private class StimulationGroupObject
        {
            /// <summary>
            /// Reference to the instance of the conditions which should be fulfilled for a stimulation frame.
            /// </summary>
            readonly StimulationModule.StimulationFrameConditions frameConditions;
            /// <summary>
            /// Supplies the per-channel phase durations and extension bits, so channels must be
            /// registered there before being added.
            /// </summary>
            readonly StimulationModule.StimulationPulseConditions pulseConditions;


            /// <summary>
            /// Largest phase duration among the group's pulses; used for the extension and
            /// execution times of the older protocols.
            /// </summary>
            double maxPhaseDuration_us;
            /// <summary>
            /// Largest Dp40++ extension count among the group's pulses.
            /// </summary>
            uint maxExtensionBits;

            /// <summary>
            /// Gets the pulses that are in this group.
            /// </summary>
            public readonly List<uint> Pulses = new List<uint>();

            /// <summary>
            /// Slot addresses 12 to 15, placed at the head of this group's sequence RAM entries.
            /// </summary>
            readonly List<uint> specialDistAddresses = new List<uint>();
            /// <summary>
            /// Pulses per data word (N); 1 until SetN changes it.
            /// </summary>
            uint numberOfParallelPulses = 1;

            public StimulationGroupObject(StimulationFrameConditions frameConditions, StimulationPulseConditions pulseConditions)
            {
                if (frameConditions == null) throw new ArgumentNullException(nameof(frameConditions));
                if (pulseConditions == null) throw new ArgumentNullException(nameof(pulseConditions));

                this.frameConditions = frameConditions;
                this.pulseConditions = pulseConditions;
            }

            /// <summary>
            /// Adds a channel after checking its range, that it has a phase duration, and that it
            /// is not already in the group. With fixed frame timing or N above 1, its phase
            /// duration must also match the others. The running maxima are updated before the
            /// duplicate and match checks.
            /// </summary>
            public void AddPulse(uint channel)
            {
                if (channel >= numberOfChannels) throw new ArgumentOutOfRangeException(nameof(channel), "Channels must range from 0 to " + (numberOfChannels - 1) + ".");
                if (!pulseConditions.IsElementActive(channel)) throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because it is inactive.");

                // The first pulse seeds the maxima, and later ones keep the larger value. Example:
                // durations of 50 and 70 µs give 70.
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

                foreach (uint activatedChannel in Pulses)
                {
                    if (activatedChannel == channel) throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because it was already added.");
                    else
                    {
                        // Fixed frame timing requires a single phase duration per group, compared
                        // within the shared comparer's tolerance.
                        if (frameConditions.UseFixedFrameTiming == true)
                        {
                            if (comparer.NotEqual(pulseConditions.PhaseDuration_us[activatedChannel], pulseConditions.PhaseDuration_us[channel]))
                            {
                                throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because the phase duration does not fit the other channels.");
                            }
                        }

                        if (numberOfParallelPulses > 1)
                        {
                            if (comparer.NotEqual(pulseConditions.PhaseDuration_us[activatedChannel], pulseConditions.PhaseDuration_us[channel]))
                            {
                                throw new InvalidOperationException("The channel '" + channel + "' cannot be added to the group because the phase duration does not fit the other channels.");
                            }
                        }
                    }
                }

                Pulses.Add(channel);
            }

            /// <summary>
            /// Addresses are kept in call order and appear in that order in the sequence RAM.
            /// </summary>
            public void AddSpecialDistAddress(uint specialDistAddress)
            {
                specialDistAddresses.Add(specialDistAddress);
            }

            /// <summary>
            /// Validates and stores N, the number of pulses per data word.
            /// </summary>
            public void SetN(uint n)
            {
                if (n == 0)
                {
                    throw new ArgumentException("At least one pulse per data word is necessary.", nameof(n));
                }
                else if (n == 1)
                {
                    numberOfParallelPulses = n;
                }
                else if (n <= 12)
                {
                    // Values 2 to 12 are accepted only for the Dp40++ family. The older protocols
                    // throw, and a protocol not listed leaves N unchanged.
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
                else
                {
                    throw new InvalidOperationException("More than 12 parallel/sequential pulses are not possible.");
                }
            }

            /// <summary>
            /// Gets the total processing time of the stimulation group.
            /// </summary>
            /// <returns>Group processing time.</returns>
            public double GetGroupProcessingTime()
            {
                // Processing time is 7 cycles, plus one per pulse, plus the CIC and
                // virtual-channel times. Example: 3 pulses with no CIC or VC give 10 cycles, about
                // 16.67 µs.
                return (7d + Pulses.Count + frameConditions.CicTime600kHz + frameConditions.VcTime600kHz) * frameConditions.ClockCycleTimeProcessor600kHz_us;
            }

            /// <summary>
            /// Gets the data word length (without EMS specific additions, if activated).
            /// </summary>
            /// <returns>Time [us] to transfer all pulses of this stimulation group.</returns>
            public double GetPulseTransmissionTime()
            {
                double pulseTransmissionTime_us = 0;

                // Dp40X and Dp40C send 16 cycles at 400 kHz (40 µs); Dp40Plus sends 16 cycles at
                // 600 kHz (about 26.67 µs). An unlisted protocol gives 0.
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                        pulseTransmissionTime_us = 16 * frameConditions.ClockCycleTimeProcessor400kHz_us;
                        break;

                    case StmDatawordProtocol.Dp40C:
                        pulseTransmissionTime_us = 16 * frameConditions.ClockCycleTimeProcessor400kHz_us;
                        break;

                    case StmDatawordProtocol.Dp40Plus:
                        pulseTransmissionTime_us = 16 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;

                    // Dp40++ words grow by 11 cycles per parallel pulse on a base of 10 cycles
                    // (biphasic) or 12. Example: biphasic with N of 1 gives 21 cycles, 35 µs. The
                    // extended protocol adds 2 more base cycles.
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        if (frameConditions.PulseShape == StmPulseShape.Biphasic)
                            pulseTransmissionTime_us = (10d + 11d * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        else
                            pulseTransmissionTime_us = (12d + 11d * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;

                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        if (frameConditions.PulseShape == StmPulseShape.Biphasic)
                            pulseTransmissionTime_us = (12d + 11d * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        else
                            pulseTransmissionTime_us = (14d + 11d * numberOfParallelPulses) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                }

                return pulseTransmissionTime_us;
            }

            /// <summary>
            /// Gets the time added by the extensions, if EMS is active.
            /// </summary>
            /// <returns>Time [us] added to the transmission time.</returns>
            public double GetPulseTransmissionTimeExtension()
            {
                double pulseTransmissionTimeExtension_us = 0;

                // Older protocols add one cycle plus the largest phase duration. Dp40++ and its
                // modified form add one cycle per extension bit plus one, and the extended
                // protocol adds a single cycle. An unlisted protocol gives 0.
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                        pulseTransmissionTimeExtension_us = 1 * frameConditions.ClockCycleTimeProcessor400kHz_us + maxPhaseDuration_us;
                        break;

                    case StmDatawordProtocol.Dp40C:
                        pulseTransmissionTimeExtension_us = 1 * frameConditions.ClockCycleTimeProcessor400kHz_us + maxPhaseDuration_us;
                        break;

                    case StmDatawordProtocol.Dp40Plus:
                        pulseTransmissionTimeExtension_us = 1 * frameConditions.ClockCycleTimeProcessor600kHz_us + maxPhaseDuration_us;
                        break;

                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        pulseTransmissionTimeExtension_us = (maxExtensionBits + 1) * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;

                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        pulseTransmissionTimeExtension_us = 1 * frameConditions.ClockCycleTimeProcessor600kHz_us;
                        break;
                }

                return pulseTransmissionTimeExtension_us;
            }

            /// <summary>
            /// Gets the time used to execute the stimulation pulses.
            /// </summary>
            /// <returns>Time [us] to execute the stimulation pulses.</returns>
            public double GetPulseExecutionTime()
            {
                // Dp40++ times are counted in quarter implant cycles, hence the division of the
                // implant cycle by this value.
                const uint numberOfPulsesMultiplier = 4;

                // t_id is 1 for biphasic pulses and 0 otherwise, so 2 - t_id is 1 or 2 and acts as
                // the step size in the formulas below.
                double t_id = (frameConditions.PulseShape == StmPulseShape.Biphasic) ? 1 : 0;

                double pulseExecutionTime_us;

                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                        // Older protocols: two phases, each as long as the longest phase duration.
                        pulseExecutionTime_us = maxPhaseDuration_us * 2;
                        break;

                    case StmDatawordProtocol.Dp40C:
                        pulseExecutionTime_us = maxPhaseDuration_us * 2;
                        break;

                    case StmDatawordProtocol.Dp40Plus:
                        pulseExecutionTime_us = maxPhaseDuration_us * 2;
                        break;

                    case StmDatawordProtocol.Dp40PlusPlus:
                        {
                            // tPhys is 4 plus the extension bits, times the static phase duration,
                            // floored to a multiple of 2 - t_id, plus 2 - t_id, and doubled for
                            // both phases. Example: biphasic, static 10, no extension gives 2 ×
                            // (40 + 1) = 82.
                            double tPhys = 2 * ((2D - t_id) * Math.Floor((4 + maxExtensionBits) * pulseConditions.StaticPhaseDuration1_bit / (2 - t_id)) + (2 - t_id));

                            if (frameConditions.ImplantOperationMode == StmImplantOperationMode.Simultaneous)
                            {
                                // Simultaneous: one pulse time plus the inter-phase gap and 7
                                // units. Continuing the example with IpgN 0 gives 89 × (1/0.6)/4 ≈
                                // 37.08 µs before correction.
                                pulseExecutionTime_us = (tPhys + (2 - t_id) * frameConditions.IpgN + 6 + 1) * (frameConditions.ClockCycleTimeImplant600kHz_us / numberOfPulsesMultiplier);
                            }
                            else
                            {
                                // Sequential: N pulses back to back, where Math.Floor(1/N) adds
                                // one unit only when N is 1. The same example gives 82 + 5 + 1 =
                                // 88 units for N of 1; for N of 2, each pulse has 87 units, 174 in
                                // total.
                                pulseExecutionTime_us = numberOfParallelPulses * (tPhys + (2 - t_id) * frameConditions.IpgN + 5 + Math.Floor((double)1 / numberOfParallelPulses)) * (frameConditions.ClockCycleTimeImplant600kHz_us / numberOfPulsesMultiplier);
                            }
                        }
                        break;

                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        {
                            // Extended: uses the static phase duration without extension, with the
                            // inter-phase gap already included in tPhys.
                            double tPhys = 2 * (4 * pulseConditions.StaticPhaseDuration1_bit + 2 - t_id) + (2 - t_id) * frameConditions.IpgN;

                            if (frameConditions.ImplantOperationMode == StmImplantOperationMode.Simultaneous)
                            {
                                pulseExecutionTime_us = (tPhys + 6 + 1) * (frameConditions.ClockCycleTimeImplant600kHz_us / numberOfPulsesMultiplier);
                            }
                            else
                            {
                                pulseExecutionTime_us = numberOfParallelPulses * (tPhys + 5 + Math.Floor((double)1 / numberOfParallelPulses)) * (frameConditions.ClockCycleTimeImplant600kHz_us / numberOfPulsesMultiplier);
                            }
                        }
                        break;

                    default:
                        // An unknown protocol falls back to a fixed 1000 µs.
                        pulseExecutionTime_us = 1000;
                        break;
                }

                // All cases are scaled by the implant-type correction factor, which is 1 for C40
                // and C40PLUS.
                return pulseExecutionTime_us * frameConditions.ClockCycleCorrectionFactor;
            }

            /// <summary>
            /// Constructs the sequence ram for each group.
            /// </summary>
            /// <param name="isLastGroup">Indicates if this is the last group.</param>
            /// <param name="sequenceRamForThisGroup">Output - sequence ram for this group.</param>
            public void BuildSequenceRamForThisGroup(bool isLastGroup, List<uint> sequenceRamForThisGroup)
            {
                // Counts the special addresses at the front so the parity loop can skip them.
                uint insertedDISTs = 0;
                sequenceRamForThisGroup.Clear();

                foreach (uint specialDistAddress in specialDistAddresses)
                {
                    sequenceRamForThisGroup.Add(specialDistAddress);
                    insertedDISTs++;
                }

                // After the special addresses come the pulse count minus 1, N minus 1, the 0-based
                // channel numbers, and then the flag word.
                sequenceRamForThisGroup.Add((uint)(Pulses.Count - 1));
                sequenceRamForThisGroup.Add(numberOfParallelPulses - 1);

                sequenceRamForThisGroup.AddRange(Pulses);

                // Flag word bits: 0x08 marks the last group, 0x04 an anodic first phase and 0x02
                // biphasic pulses. Bit 0 is left free for the parity bit added below.
                int signFlagValue = (((frameConditions.SignumFirstPhase == StmSignumFirstPhase.Anodic) ? 0x04 : 0x00) +
                                    ((frameConditions.PulseShape == StmPulseShape.Biphasic) ? 0x02 : 0x00) +
                                    ((isLastGroup == true) ? 0x08 : 0x00));

                sequenceRamForThisGroup.Add((uint)signFlagValue);

                // Parity runs over every entry from the pulse count through the flag word. nr_odd
                // starts true and flips for each entry with an odd number of set bits.
                bool nr_odd = true;

                for (int i = (int)insertedDISTs; i < sequenceRamForThisGroup.Count; i++)
                {
                    int ctr = 0;
                    uint datapoint = sequenceRamForThisGroup[i];
                    // Only bits 0 to 3 are counted, so each entry is treated as a 4-bit value.
                    for (int j = 0; j < 4; j++)
                    {
                        ctr += (1 & (int)(datapoint >> j));
                    }

                    if (ctr % 2 == 1)
                        nr_odd = !nr_odd;
                }

                // Bit 0 of the flag word is set while nr_odd is still true, which makes the total
                // count of set bits odd. Example: one pulse on channel 2, N of 1, cathodic
                // biphasic, last group. The entries 0, 0, 2 and 0x0A carry 0 + 0 + 1 + 2 = 3 bits,
                // so nr_odd ends false and nothing is added.
                sequenceRamForThisGroup[sequenceRamForThisGroup.Count - 1] += (uint)(nr_odd == true ? 1 : 0);
            }
        }

        /// <summary>
        /// Object representing the conditions which should be fulfilled for a stimulation frame.
        /// </summary>
        private class StimulationFrameConditions
        {
            /// <summary>
            /// Metadata fields are copied once in the constructor, so later metadata changes do not
            /// reach this object.
            /// </summary>
            public readonly StmDatawordProtocol DatawordProtocol;
            public readonly StmImplantType ImplantType;
            public readonly StmPulseShape PulseShape;
            public readonly StmSignumFirstPhase SignumFirstPhase;
            public readonly StmInterPhaseGap IpgMode;
            public readonly StmImplantOperationMode ImplantOperationMode;
            public readonly StmEmsMode EmsMode;

            public readonly double StaticPhaseDuration1_us;
            public readonly double StaticPhaseDuration2_us;
            /// <summary>
            /// CIC time in 600 kHz cycles, read from the control parameter set.
            /// </summary>
            public readonly uint CicTime600kHz;
            /// <summary>
            /// Virtual-channel time in cycles: VcN plus 4 when VcN is positive, otherwise 0.
            /// </summary>
            public readonly uint VcTime600kHz;
            /// <summary>
            /// Inter-phase gap count used by GetPulseExecutionTime; 0 for modes not listed,
            /// including Ipg0.
            /// </summary>
            public readonly double IpgN;

            /// <summary>
            /// True when the dataword generator's power-save mode value exceeds 4; it adds 4 cycles
            /// to timing condition 2.
            /// </summary>
            public readonly bool IsPowerSaveActive;

            /// <summary>
            /// Clock periods in microseconds: 1/0.6 and 1/0.4 for every known implant type.
            /// </summary>
            public readonly double ClockCycleTimeProcessor600kHz_us;
            public readonly double ClockCycleTimeProcessor400kHz_us;
            public readonly double ClockCycleTimeImplant600kHz_us;
            /// <summary>
            /// Multiplier on the pulse execution time: 1 for C40 and C40PLUS, and one shared
            /// non-unit value for the other known types.
            /// </summary>
            public readonly double ClockCycleCorrectionFactor;
            /// <summary>
            /// Extra time in condition 2: two 600 kHz cycles for Dp40X and Dp40C, otherwise 0.
            /// </summary>
            public readonly double T400_us;
            /// <summary>
            /// Read by AddPulse to require equal phase durations within a group.
            /// </summary>
            public readonly bool UseFixedFrameTiming;
            public readonly bool UseDesiredPulseDistance;

            /// <summary>
            /// Initializes a new instance of the <see cref="StimulationFrameConditions"/> class.
            /// </summary>
            /// <param name="stmMd">Stimulation metadata.</param>
            /// <param name="controlPs">Control parameters.</param>
            /// <param name="dwgenPs">Parameters set for Dataword generator.</param>
            public StimulationFrameConditions(StimulationMetadata stmMd, ControlParameterSet controlPs, DatawordGeneratorParameterSet dwgenPs)
            {
                DatawordProtocol = stmMd.DatawordProtocol;
                ImplantType = stmMd.ImplantType;
                PulseShape = stmMd.PulseShape;
                SignumFirstPhase = stmMd.PulsePolarity;
                IpgMode = stmMd.InterPhaseGap;
                ImplantOperationMode = stmMd.ImplantOperationMode;
                EmsMode = stmMd.EmsMode;

                // CIC and VC are read from the control parameter set at construction, so those
                // values must be in place before Assemble runs.
                CicTime600kHz = (uint)controlPs.CicTime.Get();
                VcTime600kHz = ((controlPs.VcN.Get() > 0) ? ((uint)controlPs.VcN.Get() + 4) : 0);
                IsPowerSaveActive = (dwgenPs.PowerSaveMode.Get() > 4);
                StaticPhaseDuration1_us = stmMd.StaticDuration_us;
                // The phase 2 static duration is fixed at 0 here.
                StaticPhaseDuration2_us = 0;
                UseFixedFrameTiming = stmMd.UseFixedFrameTiming;
                UseDesiredPulseDistance = stmMd.UseDesiredPulseDistance;

                // Inter-phase gap modes map to IpgN values 5, 24, 48 and 72; any other mode gives
                // 0.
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

                // All known implant types use the same clock periods and differ only in the
                // correction factor. An unknown type gets zeros, and CheckConditions then rejects
                // it.
                switch (stmMd.ImplantType)
                {
                    case StmImplantType.C40:
                    case StmImplantType.C40PLUS:
                        ClockCycleTimeProcessor600kHz_us = 1 / 0.6;
                        ClockCycleTimeProcessor400kHz_us = 1 / 0.4;
                        ClockCycleTimeImplant600kHz_us = 1 / 0.6;
                        ClockCycleCorrectionFactor = 1;
                        break;

                    case StmImplantType.CONCERTO:
                    case StmImplantType.PULSAR:
                    case StmImplantType.SONATA:
                    case StmImplantType.SYNCHRONY:
                        ClockCycleTimeProcessor600kHz_us = 1 / 0.6;
                        ClockCycleTimeProcessor400kHz_us = 1 / 0.4;
                        ClockCycleTimeImplant600kHz_us = 1 / 0.6;
                        ClockCycleCorrectionFactor = 1.0433673469387754;
                        break;

                    case StmImplantType.FUTURE:
                        ClockCycleTimeProcessor600kHz_us = 1 / 0.6;
                        ClockCycleTimeProcessor400kHz_us = 1 / 0.4;
                        ClockCycleTimeImplant600kHz_us = 1 / 0.6;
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
                        T400_us = 2 * ClockCycleTimeProcessor600kHz_us;
                        break;
                    default:
                        T400_us = 0;
                        break;
                }

                // Validation runs last so it sees every derived field; a failing check throws from
                // the constructor.
                CheckConditions();
            }

            /// <summary>
            /// Checks the protocol-specific limits first, then whether the implant type and
            /// protocol go together.
            /// </summary>
            private void CheckConditions()
            {
                // Although it is listed first, the default label only catches protocols not named
                // below.
                switch (DatawordProtocol)
                {
                    default:
                        throw new ArgumentException("Invalid dataword entry.", nameof(DatawordProtocol));
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                    case StmDatawordProtocol.Dp40Plus:
                        {
                            // The older protocols allow only cathodic-first biphasic pulses,
                            // simultaneous mode and Ipg0, with no EMS, no CIC and no virtual
                            // channels.
                            if (PulseShape != StmPulseShape.Biphasic) throw new InvalidOperationException("Pulse shape can only be biphasic for Dp40X/C/+.");
                            if (SignumFirstPhase != StmSignumFirstPhase.Cathodic) throw new InvalidOperationException("The first phase must be cathodic for Dp40X/C/+.");
                            if (ImplantOperationMode != StmImplantOperationMode.Simultaneous) throw new InvalidOperationException("Invalid implant operation mode for Dp40X/C/+.");
                            if (IpgMode != StmInterPhaseGap.Ipg0) throw new InvalidOperationException("Invalid inter-phase gap for Dp40X/C/+.");
                            if (EmsMode != StmEmsMode.Off) throw new InvalidOperationException("EMS not possible with for Dp40X/C/+.");
                            if (CicTime600kHz != 0) throw new InvalidOperationException("CIC not possible with for Dp40X/C/+.");
                            if (VcTime600kHz != 0) throw new InvalidOperationException("Virtual Channels not possible with for Dp40X/C/+.");
                        }
                        break;

                    // Dp40++ and its modified form forbid EMS, while the extended protocol allows
                    // it. All three share the CIC and virtual-channel check.
                    case StmDatawordProtocol.Dp40PlusPlus:
                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        {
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

                bool somethingIsOff = false;

                // Compatibility table: C40 works only with Dp40X or Dp40C, and C40PLUS with
                // anything outside the Dp40++ family. The four newer types work only with Dp40Plus
                // or Dp40PlusPlus, and FUTURE with anything except Dp40X and Dp40C. Any other type
                // throws.
                switch (ImplantType)
                {
                    case StmImplantType.C40:
                        if ((DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus) || (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified) || (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended) || (DatawordProtocol == StmDatawordProtocol.Dp40Plus))
                            somethingIsOff = true;
                        break;

                    case StmImplantType.C40PLUS:
                        if ((DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus) || (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified) || (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended))
                            somethingIsOff = true;
                        break;

                    case StmImplantType.CONCERTO:
                    case StmImplantType.PULSAR:
                    case StmImplantType.SONATA:
                    case StmImplantType.SYNCHRONY:
                        if ((DatawordProtocol == StmDatawordProtocol.Dp40C) || (DatawordProtocol == StmDatawordProtocol.Dp40X) || (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusExtended) || (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlusModified))
                            somethingIsOff = true;
                        break;

                    case StmImplantType.FUTURE:
                        if ((DatawordProtocol == StmDatawordProtocol.Dp40C) || (DatawordProtocol == StmDatawordProtocol.Dp40X))
                            somethingIsOff = true;
                        break;

                    default:
                        throw new InvalidOperationException("Invalid ImplantType.");
                }

                if (somethingIsOff == true)
                    throw new InvalidOperationException("ImplantType and DatawordProtocol do not fit.");

            }

            /// <summary>
            /// In simultaneous mode, CIC and virtual channels together are rejected; sequential
            /// mode allows neither. Other operation modes pass unchecked.
            /// </summary>
            private void CheckCicVcImplantMode()
            {
                switch (ImplantOperationMode)
                {
                    case StmImplantOperationMode.Simultaneous:
                        if ((CicTime600kHz > 0) && (VcTime600kHz != 0)) throw new InvalidOperationException("Combination of CIC and Virtual Channels is not possible with ASP2.");
                        break;

                    case StmImplantOperationMode.Sequential:
                        if (CicTime600kHz != 0) throw new InvalidOperationException("CIC with sequential implant stimulation is not possible.");
                        if (VcTime600kHz != 0) throw new InvalidOperationException("Virtual Channels with sequential implant stimulation is not possible.");
                        break;
                }
            }
        }

        /// <summary>
        /// Object representing the conditions which should be fullfilled for stimulation pulses inside a frame.
        /// </summary>
        private class StimulationPulseConditions
        {
            /// <summary>
            /// Effective phase duration per channel in microseconds. A value of -1 marks a channel
            /// with no duration, which IsElementActive reads as inactive.
            /// </summary>
            public readonly double[] PhaseDuration_us;
            /// <summary>
            /// Value written to the Duration register: a clock count for most protocols, or the
            /// extension count times 32 for Dp40++.
            /// </summary>
            public readonly uint[] PhaseDuration_bit;
            /// <summary>
            /// Extension count per channel; set only by the Dp40++ path.
            /// </summary>
            public readonly uint[] ExtensionBits_bit;

            /// <summary>
            /// Static phase durations rounded to implant cycles. Example: 16.67 µs × 0.6 gives 10.
            /// </summary>
            public readonly double StaticPhaseDuration1_bit;
            public readonly double StaticPhaseDuration2_bit;

            readonly StimulationModule.StimulationFrameConditions frameConditions;

            /// <summary>
            /// Initializes a new instance of the <see cref="StimulationPulseConditions"/> class.
            /// </summary>
            /// <param name="frameConditions_">Conditions of a stimulation frame.</param>
            public StimulationPulseConditions(StimulationModule.StimulationFrameConditions frameConditions_)
            {
                frameConditions = frameConditions_;

                double staticPhase1 = frameConditions.StaticPhaseDuration1_us;
                double staticPhase2 = frameConditions.StaticPhaseDuration2_us;

                StaticPhaseDuration1_bit = Math.Round(staticPhase1 / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);
                StaticPhaseDuration2_bit = Math.Round(staticPhase2 / frameConditions.ClockCycleTimeImplant600kHz_us, MidpointRounding.AwayFromZero);

                // Only Dp40++ and its modified form use static phase durations; the other
                // protocols require both to be zero.
                switch (frameConditions.DatawordProtocol)
                {
                    case StmDatawordProtocol.Dp40X:
                    case StmDatawordProtocol.Dp40C:
                    case StmDatawordProtocol.Dp40Plus:
                    case StmDatawordProtocol.Dp40PlusPlusExtended:
                        if ((staticPhase1 > 0) || (staticPhase2 > 0)) throw new InvalidOperationException("The static phase durations for phase 1 and phase 2 must be zero for Dp40{X|C|P|PPE}.");
                        break;

                    // Dp40++ needs a nonzero phase 1 and a zero phase 2, while the modified form
                    // needs both to be nonzero.
                    case StmDatawordProtocol.Dp40PlusPlus:
                        if (comparer.Equal(staticPhase1, 0)) throw new InvalidOperationException("The static phase durations for phase 1 must not be zero for Dp40++.");
                        if (staticPhase2 > 0) throw new InvalidOperationException("The static phase durations for phase 2 must be zero for Dp40++.");
                        break;

                    case StmDatawordProtocol.Dp40PlusPlusModified:
                        if (comparer.Equal(staticPhase1, 0) || comparer.Equal(staticPhase2, 0)) throw new InvalidOperationException("The static phase durations for phase 1 and phase 2 must not be zero for Dp40++Modified.");
                        break;
                }

                // All channels start inactive; AddChannel fills one entry per channel.
                PhaseDuration_us = Enumerable.Repeat<double>(-1, numberOfChannels).ToArray();
                PhaseDuration_bit = Enumerable.Repeat<uint>(0, numberOfChannels).ToArray();
                ExtensionBits_bit = Enumerable.Repeat<uint>(0, numberOfChannels).ToArray();
            }

            /// <summary>
            /// Gets the pulse conditions.
            /// </summary>
            /// <param name="desiredPhaseDuration_us">Desired phase duration.</param>
            /// <param name="channel">Channel to get the resulting pulse conditions.</param>
            /// <param name="effectivePhaseDuration_us">Effective phase duration of in microseconds.</param>
            public void AddChannel(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                // A channel can be set only once; a second call throws.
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

            /// <summary>
            /// Determines if specified channel is active.
            /// </summary>
            /// <param name="channel">Channel.</param>
            /// <returns>Indicator if specified channel is active.</returns>
            public bool IsElementActive(uint channel)
            {
                // Any stored value other than -1, within the comparer's tolerance, counts as
                // active.
                return comparer.NotEqual(PhaseDuration_us[channel], -1);
            }

            void CheckForDp40XAndC(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                // The desired time is converted to 400 kHz cycles (µs × 0.4) and rounded. Example:
                // 101 µs gives 40.4, which rounds to 40.
                double desiredPhaseDuration_clk = desiredPhaseDuration_us / frameConditions.ClockCycleTimeImplant600kHz_us * (0.4 / 0.6);
                double desiredPhaseDuration_clkRounded_clk = Math.Round(desiredPhaseDuration_clk, MidpointRounding.AwayFromZero);

                // The effective time is the rounded count times 2.5 µs, so the example gives 100
                // µs. The allowed counts of 16 to 255 cover 40 to 637.5 µs.
                effectivePhaseDuration_us = desiredPhaseDuration_clkRounded_clk * frameConditions.ClockCycleTimeImplant600kHz_us * (0.6 / 0.4);

                // The range checks run on the rounded count, after the effective time is computed.
                if ((int)desiredPhaseDuration_clkRounded_clk < 16)
                    throw new InvalidOperationException("PulsePhaseDuration: Values below 40us are not possible in Dp40X/C.");

                if ((int)desiredPhaseDuration_clkRounded_clk > 255)
                    throw new InvalidOperationException("PulsePhaseDuration: Values above 637us are not possible in Dp40X/C.");

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)desiredPhaseDuration_clkRounded_clk;
            }

            void CheckForDp40Plus(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                double desiredPhaseDuration_clk;
                double desiredPhaseDuration_clkRounded_clk;
                // C40PLUS, or no implant type, converts directly to 600 kHz cycles. Example: 50 µs
                // gives 30 cycles, and back to 50 µs.
                if ((frameConditions.ImplantType == StmImplantType.None) || (frameConditions.ImplantType == StmImplantType.C40PLUS))
                {
                    desiredPhaseDuration_clk = desiredPhaseDuration_us / frameConditions.ClockCycleTimeImplant600kHz_us;
                    desiredPhaseDuration_clkRounded_clk = Math.Round(desiredPhaseDuration_clk, MidpointRounding.AwayFromZero);

                    effectivePhaseDuration_us = desiredPhaseDuration_clkRounded_clk * frameConditions.ClockCycleTimeImplant600kHz_us;
                }
                else
                {
                    // Other implant types add 2.5 µs before rounding and take 1.5 cycles off
                    // afterwards. Example: 49 µs gives 30.9, which rounds to 31 cycles and yields
                    // 29.5 / 0.6 ≈ 49.17 µs.
                    desiredPhaseDuration_clk = (desiredPhaseDuration_us + 2.5) / frameConditions.ClockCycleTimeImplant600kHz_us;
                    desiredPhaseDuration_clkRounded_clk = Math.Round(desiredPhaseDuration_clk, MidpointRounding.AwayFromZero);

                    effectivePhaseDuration_us = (desiredPhaseDuration_clkRounded_clk - 1.5) * frameConditions.ClockCycleTimeImplant600kHz_us;
                }

                // Both branches accept rounded counts from 16 to 255.
                if ((int)desiredPhaseDuration_clkRounded_clk < 16)
                    throw new InvalidOperationException("PulsePhaseDuration: Values below 26.67us(C40+) / 24.17us(C40++) not possible in Dp40+.");

                if ((int)desiredPhaseDuration_clkRounded_clk > 255)
                    throw new InvalidOperationException("PulsePhaseDuration: Values above 425us not possible in Dp40+.");

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)desiredPhaseDuration_clkRounded_clk;
            }

            /// <summary>
            /// Dp40++ durations are built from the static phase duration times 4 plus the extension
            /// pulses, so the desired time only selects the nearest extension count.
            /// </summary>
            void CheckForDp40PlusPlus(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                // Scale between the extension count and the Duration register value.
                const uint numberOfPulsesMultiplier = 32;
                double t_id = (frameConditions.PulseShape == StmPulseShape.Biphasic) ? 1 : 0;

                // Extension count: the desired time times 2.4, minus 2 - t_id, divided by the
                // static duration, minus 4, then rounded. Example: biphasic, static 10, 21.7 µs
                // gives (52.08 − 1)/10 − 4 = 1.108, which rounds to 1.
                uint numberOfExtraPulses = (uint)(Math.Round((desiredPhaseDuration_us * 2.4 - (2 - t_id)) / (double)StaticPhaseDuration1_bit - 4, MidpointRounding.AwayFromZero));

                // Static durations above 127 cycles allow no extension, and those above 255 are
                // rejected outright.
                if ((StaticPhaseDuration1_bit > 127) && (numberOfExtraPulses != 0))
                    throw new InvalidOperationException("Extension bits cannot be used with a static phase duration greater than 127.");

                if (StaticPhaseDuration1_bit > 255)
                    throw new InvalidOperationException("The static phase duration cannot be greater than 255.");

                // For extension counts 1 to 4, biphasic pulses need a static duration of at least
                // the count; other shapes need at least twice the count.
                if (frameConditions.PulseShape == StmPulseShape.Biphasic)
                {
                    if ((numberOfExtraPulses == 1) && (StaticPhaseDuration1_bit < 1)) throw new InvalidOperationException("The static phase duration must be at least 1 in order to use one extension bit.");
                    if ((numberOfExtraPulses == 2) && (StaticPhaseDuration1_bit < 2)) throw new InvalidOperationException("The static phase duration must be at least 2 in order to use two extension bits.");
                    if ((numberOfExtraPulses == 3) && (StaticPhaseDuration1_bit < 3)) throw new InvalidOperationException("The static phase duration must be at least 3 in order to use three extension bits.");
                    if ((numberOfExtraPulses == 4) && (StaticPhaseDuration1_bit < 4)) throw new InvalidOperationException("The static phase duration must be at least 4 in order to use four extension bits.");
                }
                else
                {
                    if ((numberOfExtraPulses == 1) && (StaticPhaseDuration1_bit < 2)) throw new InvalidOperationException("The static phase duration must be at least 2 in order to use one extension bit.");
                    if ((numberOfExtraPulses == 2) && (StaticPhaseDuration1_bit < 4)) throw new InvalidOperationException("The static phase duration must be at least 4 in order to use two extension bits.");
                    if ((numberOfExtraPulses == 3) && (StaticPhaseDuration1_bit < 6)) throw new InvalidOperationException("The static phase duration must be at least 6 in order to use three extension bits.");
                    if ((numberOfExtraPulses == 4) && (StaticPhaseDuration1_bit < 8)) throw new InvalidOperationException("The static phase duration must be at least 8 in order to use four extension bits.");
                }

                // Effective time: (4 + extensions) × static, floored to a multiple of 2 - t_id,
                // plus 2 - t_id, all divided by 2.4. The example gives (50 + 1)/2.4 = 21.25 µs.
                effectivePhaseDuration_us = ((2 - t_id) * Math.Floor((4 + numberOfExtraPulses) * StaticPhaseDuration1_bit / (2 - t_id)) + (2 - t_id)) / 2.4;

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                // The example stores 32 for the register and 1 as the extension bits.
                PhaseDuration_bit[channel] = numberOfExtraPulses * numberOfPulsesMultiplier;
                ExtensionBits_bit[channel] = numberOfExtraPulses;
            }

            void CheckForDp40PlusPlusExtended(double desiredPhaseDuration_us, uint channel, out double effectivePhaseDuration_us)
            {
                // Subtracts about 0.417 µs, converts to 600 kHz cycles and rounds. Example: 50 µs
                // gives 29.75, which rounds to 30.
                double desiredPhaseDuration_clk = (desiredPhaseDuration_us - 0.4166666666666667) / frameConditions.ClockCycleTimeImplant600kHz_us;
                double desiredPhaseDuration_clkRounded_clk = Math.Round(desiredPhaseDuration_clk, MidpointRounding.AwayFromZero);

                // A quarter cycle is added back: (30 + 0.25)/0.6 ≈ 50.42 µs.
                effectivePhaseDuration_us = (desiredPhaseDuration_clkRounded_clk + 0.25) * frameConditions.ClockCycleTimeImplant600kHz_us;

                if ((int)desiredPhaseDuration_clkRounded_clk < 1)
                    throw new InvalidOperationException("PulsePhaseDuration: Values below 2.1us or above 212,1us not possible in Dp40++E.");

                PhaseDuration_us[channel] = effectivePhaseDuration_us;
                PhaseDuration_bit[channel] = (uint)desiredPhaseDuration_clkRounded_clk;
            }
        }
    }
}
