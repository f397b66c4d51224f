/*
 * Finds which of 16 channels are shorted together from a 16 by 16 voltage matrix stored row by
 * row. It first records pairwise links per channel, then connected groups. The internal
 * constructor detects the links and widens each channel's links into the full group of channels
 * reachable through them. The public constructor restores both collections as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Pift.Contracts.ShortCircuitDetection
{
    /// <summary>
    /// Delivers the spread of the bipolar shorted channels
    /// </summary>
    public class ShortCircuits
    {
        /// <summary>
        /// voltageMatrix needs at least 256 entries with Voltage set; a null Voltage makes .Value
        /// throw InvalidOperationException.
        /// </summary>
        internal ShortCircuits(IList<PiftValue> voltageMatrix, double shortCircuitLevel)
        {
            RawShortCircuitGroups = DetectRawShortCircuitGroups(voltageMatrix, shortCircuitLevel);
            ShortCircuitGroups = DetectShortCircuitGroups(RawShortCircuitGroups);
        }
		public ShortCircuits(Dictionary<int, SortedSet<int>> rawShortCircuitGroups, HashSet<SortedSet<int>> shortCircuitGroups)
		{
			RawShortCircuitGroups = rawShortCircuitGroups;
			ShortCircuitGroups = shortCircuitGroups;
		}
		/// <summary>
		/// Provides the total spread of connected channels.
		/// </summary>
		public HashSet<SortedSet<int>> ShortCircuitGroups { get; }
        /// <summary>
        /// Provides the pairwise detected channel short circuits. Uses the first channel as key and the connected channels as value.
        /// </summary>
        public Dictionary<int, SortedSet<int>> RawShortCircuitGroups { get; }


        /// <summary>
        /// True when the channel has at least one detected partner.
        /// </summary>
        public bool IsShortCircuitChannel(int channel)
        {
            return RawShortCircuitGroups.Keys.Contains(channel);
        }

        /// <summary>
        /// True only when each channel's direct links plus the channel itself already equal a whole
        /// group, compared by the hash set's own comparer. For example, links 0-1 and 1-2 form the
        /// group {0,1,2}; channel 0's own set {0,1} is not in it, so the result is false.
        /// </summary>
        internal bool AreShortCircuitsValid
        {
            get
            {
                foreach (var pairwiseShortCircuitGroup in RawShortCircuitGroups)
                {
                    var shortCircuitGroup = new SortedSet<int>(pairwiseShortCircuitGroup.Value);
                    shortCircuitGroup.Add(pairwiseShortCircuitGroup.Key);
                    if (!ShortCircuitGroups.Contains(shortCircuitGroup))
                        return false;
                }
                return true;
            }
        }
	    
        private Dictionary<int, SortedSet<int>> DetectRawShortCircuitGroups(IList<PiftValue> voltageMatrix, double shortCircuitLevel)
        {
	        var determinedRawShortCircuitGroups = new Dictionary<int, SortedSet<int>>();

	        for (var row = 0; row < 16; row++)
	        {
		        for (var column = 0; column < 16; column++)
		        {
			        if(row==column) continue;

			        var rm = voltageMatrix[row * 16 + row].Voltage.Value;
			        var rsm = voltageMatrix[row * 16 + column].Voltage.Value;
			        var sm = voltageMatrix[column * 16 + row].Voltage.Value;
			        var ssm = voltageMatrix[column * 16 + column].Voltage.Value;

			        // Compares the two cross readings with the two diagonal readings, relative to
			        // the diagonal sum. For example, diagonals 2.0 and 2.0 with cross readings 1.9
			        // and 1.95 give (0.1 + 0.05) / 4.0 = 0.0375, a short whenever the level is
			        // above that. Swapping row and column gives the same value, so links are
			        // recorded in both directions.
			        if (Math.Abs(rm + ssm) > 0 && (Math.Abs(rm - rsm) + Math.Abs(ssm - sm)) / (rm + ssm) < shortCircuitLevel)
			        {
				        if (!determinedRawShortCircuitGroups.ContainsKey(row))
				        {
					        determinedRawShortCircuitGroups[row] = new SortedSet<int>();
				        }
				        determinedRawShortCircuitGroups[row].Add(column);
			        }
		        }
	        }
	        return determinedRawShortCircuitGroups;
        }

	    private HashSet<SortedSet<int>> DetectShortCircuitGroups(Dictionary<int, SortedSet<int>> rawShortCircuitGroups)
		{
			// The set comparer treats groups with the same members as equal, so the identical
			// groups reached from each member collapse into one entry.
			var shortCircuitGroups = new HashSet<SortedSet<int>>(SortedSet<int>.CreateSetComparer());
			foreach (var pairwiseShortCircuitGroup in rawShortCircuitGroups)
			{
				var shortCircuitGroup = new SortedSet<int>(pairwiseShortCircuitGroup.Value);
				shortCircuitGroup.Add(pairwiseShortCircuitGroup.Key);
				ComputeShortCircuitGroup(rawShortCircuitGroups, shortCircuitGroup);
				shortCircuitGroups.Add(shortCircuitGroup);
			}
			return shortCircuitGroups;
		}

		/// <summary>
		/// Adds every neighbour of the current members and repeats until nothing new appears, so
		/// the group grows on each round up to at most 16 channels. With links from
		/// DetectRawShortCircuitGroups, every member is also a dictionary key, because links are
		/// recorded both ways.
		/// </summary>
		private void ComputeShortCircuitGroup(Dictionary<int, SortedSet<int>> rawShortCircuitGroups, SortedSet<int> shortCircuitGroup)
		{
			var backlogGroup = new SortedSet<int>();
			foreach (var channel in shortCircuitGroup)
			{
				backlogGroup.UnionWith(rawShortCircuitGroups[channel]);
			}

			if (!shortCircuitGroup.IsSupersetOf(backlogGroup))
			{
				shortCircuitGroup.UnionWith(backlogGroup);
				ComputeShortCircuitGroup(rawShortCircuitGroups, shortCircuitGroup);
			}
		}
    }
}
