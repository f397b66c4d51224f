using System;
using System.Linq;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Calculations
{
  /// <summary>
  /// Provides tools for equally distributing gaps between active channels' frequency bands.
  /// </summary>
  public static class FrequencyBandGapsDistributionCalculator
  {
    /// <summary>
    /// Checks whether all active frequency bands can be equally distributable.
    /// </summary>
    /// <param name="lowerFrequencies">Lower frequency boundaries of active channels.</param>
    /// <param name="upperFrequencies">Upper frequency boundaries of active channels.</param>
    public static bool IsDistributable(double[] lowerFrequencies, double[] upperFrequencies)
    {
      // Each band is reduced to its midpoint and the midpoints are sorted, so the input order of
      // channels does not matter. Empty or single-band input leaves the loop unrun and returns
      // true.
      var middles = lowerFrequencies.Zip(upperFrequencies, (lower, upper) => (lower + upper) / 2.0).OrderBy(frequency => frequency).ToArray();

      for (var i = 1; i < middles.Length; i++)
      {
        // The spacing is rounded before comparing, so 39.5 becomes 40 and passes, while 39.4
        // becomes 39 and fails.
        var gap = Math.Round(Math.Abs(middles[i] - middles[i - 1]));

        // Neighbouring midpoints closer than 40 in the frequencies' own unit make the set not
        // distributable.
        if (gap < 40)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>Removes gaps and overlaps from frequency band boundaries of all active channels.</summary>
    /// <param name="minimumLower">Lower boundary of the starting band.</param>
    /// <param name="maximumUpper">Upper boundary of the last band.</param>
    /// <param name="lowerFrequencies">Lower frequency boundaries of active channels.</param>
    /// <param name="upperFrequencies">Upper frequency boundaries of active channels.</param>
    public static (double[] lowerFrequencies, double[] upperFrequencies) RemoveGapsAndOverlaps(
      double minimumLower,
      double maximumUpper,
      double[] lowerFrequencies,
      double[] upperFrequencies)
    {
      // A channel number of 0 selects the initial distribution, so the two changed-band limits
      // passed here are never used.
      var (actualLowerFrequencies, actualUpperFrequencies, selectedIndices)
        = verkettung_V4(
          0,
          0,
          0,
          lowerFrequencies.Length,
          minimumLower,
          maximumUpper,
          lowerFrequencies,
          upperFrequencies);

      // The results are indexed by each channel's position in the caller's order, not by its
      // sorted position.
      var changedLowerFrequencys = new double[selectedIndices.Length];
      var changedUpperFrequencys = new double[selectedIndices.Length];

      for (int i = 0; i < selectedIndices.Length; i++)
      {
        // selectedIndices holds one-based original positions in sorted order, so subtracting one
        // writes each band back to its caller slot.
        changedLowerFrequencys[selectedIndices[i] - 1] = Math.Round(actualLowerFrequencies[i]);
        changedUpperFrequencys[selectedIndices[i] - 1] = Math.Round(actualUpperFrequencies[i]);
      }

      return (changedLowerFrequencys, changedUpperFrequencys);
    }

    /// <summary>Removes gaps and overlaps from frequency band boundaries of all active channels.</summary>
    /// <param name="minimumLower">Lower boundary of the starting band.</param>
    /// <param name="maximumUpper">Upper boundary of the last band.</param>
    /// <param name="lowerFrequencies">Lower frequency boundaries of active channels.</param>
    /// <param name="upperFrequencies">Upper frequency boundaries of active channels.</param>
    /// <param name="bandIndex">
    /// One-based index of the changed band, use:
    /// <list type="bullet">
    /// <item><term> 0 </term><description> None of the bands changed </description></item>
    /// <item><term> 1 </term><description> The first band changed ( index = 0 ) </description></item>
    /// <item><term> n </term><description> The n th band changed ( index = n - 1 ) </description></item>
    /// </list>
    /// </param>
    /// <param name="bandLowerFrequency">Lower limit of the changed band.</param>
    /// <param name="bandUpperFrequency">Upper limit of the changed band.</param>
    public static (double[] lowerFrequencies, double[] upperFrequencies) RemoveGapsAndOverlaps(
      double minimumLower,
      double maximumUpper,
      double[] lowerFrequencies,
      double[] upperFrequencies,
      int bandIndex,
      double bandLowerFrequency,
      double bandUpperFrequency)
    {
      // This value is passed on as the channel number, which must lie between 0 and the number of
      // active channels or the call throws.
      var (actualLowerFrequencies, actualUpperFrequencies, selectedIndices)
        = verkettung_V4(
          bandLowerFrequency,
          bandUpperFrequency,
          bandIndex,
          lowerFrequencies.Length,
          minimumLower,
          maximumUpper,
          lowerFrequencies,
          upperFrequencies);

      var changedLowerFrequencys = new double[selectedIndices.Length];
      var changedUpperFrequencys = new double[selectedIndices.Length];

      for (int i = 0; i < selectedIndices.Length; i++)
      {
        // This writes back to caller order the same way as the initial overload.
        changedLowerFrequencys[selectedIndices[i] - 1] = Math.Round(actualLowerFrequencies[i]);
        changedUpperFrequencys[selectedIndices[i] - 1] = Math.Round(actualUpperFrequencies[i]);
      }

      return (changedLowerFrequencys, changedUpperFrequencys);
    }

    /// <summary>
    /// This returns the boundaries in ascending midpoint order, plus the one-based original
    /// position of each sorted band.
    /// </summary>
    private static (double[] fu_short, double[] fo_short, int[] selected) verkettung_V4(
      double fu_change,
      double fo_change,
      int chn,
      int activeCH,
      double startBand,
      double stopBand,
      double[] fu_actual,
      double[] fo_actual)
    {
      // NaN would pass every later range comparison unnoticed, so it is rejected explicitly.
      if (double.IsNaN(fu_change))
      {
        throw new ArgumentOutOfRangeException(nameof(fu_change), "Lower frequency of the changed channel is incorrect.");
      }

      if (double.IsNaN(fo_change))
      {
        throw new ArgumentOutOfRangeException(nameof(fo_change), "Upper frequency of the changed channel is incorrect.");
      }

      // Boundaries are rounded to whole values first, so the equality tests below compare rounded
      // numbers.
      fu_actual = fu_actual.Select(f => Math.Round(f)).ToArray();

      fo_actual = fo_actual.Select(f => Math.Round(f)).ToArray();

      fu_change = Math.Round(fu_change);

      fo_change = Math.Round(fo_change);

      // A channel number of 0 means no band changed; otherwise it must name one of the active
      // channels.
      if (chn > activeCH || chn < 0)
      {
        throw new ArgumentOutOfRangeException(nameof(chn), "Wrong channel number.");
      }

      // Between 1 and 12 active channels are accepted.
      if (activeCH > 12 || activeCH < 1)
      {
        throw new ArgumentOutOfRangeException(nameof(activeCH), "Active channels out of specification.");
      }

      // Both outer limits must lie within 70 to 9300.
      if (startBand > 9300 || stopBand > 9300)
      {
        throw new ArgumentOutOfRangeException("Upper band limit out of specification.");
      }

      if (startBand < 70 || stopBand < 70)
      {
        throw new ArgumentOutOfRangeException("Lower band limit out of specification.");
      }


      // A single band needs no redistribution and is returned rounded but otherwise unchanged.
      if (activeCH == 1)
      {
        return (fu_actual, fo_actual, new[] { 1 });
      }

      double[] mw = new double[activeCH];

      for (int i = 0; i < activeCH; i++)
      {
        mw[i] = (fu_actual[i] + fo_actual[i]) / 2;
      }

      // for sorting
      var sorted = mw.Select((f, i) => (f, i)).OrderBy(e => e.Item1);
      // OrderBy is stable, so bands with equal midpoints keep their input order.
      var mwSorted = sorted.Select(e => e.Item1).ToArray();
      var selected = sorted.Select(e => e.Item2).ToArray();
      // The positions are made one-based to match the public overloads.
      var pos = selected.Select(i => i + 1).ToArray();

      // sort

      if (!mwSorted.SequenceEqual(mw))
      {
        // The boundaries are reordered into midpoint order only when the input is not already in
        // that order.
        var temp1 = new double[fu_actual.Length];
        var temp2 = new double[fo_actual.Length];
        for (int i = 0; i < selected.Length; i++)
        {
          temp1[i] = fu_actual[selected[i]];
          temp2[i] = fo_actual[selected[i]];
        }
        fu_actual = temp1;
        fo_actual = temp2;
      }

      // initial change
      if (chn == 0)
      {
        // If every upper edge already equals the next band's lower edge, the bands touch and are
        // kept. Otherwise all inner edges are recomputed.
        if (!(fu_actual.Skip(1).Select(f => Math.Round(f)).Zip(fo_actual.Take(fo_actual.Length - 1).Select(f => Math.Round(f)), (f1, f2) => f1 == f2).Count(e => e) == activeCH - 1))
        {
          var fo = new double[activeCH - 1];
          for (int i = 0; i < fo.Length; i++)
          {
            // Each inner edge is the geometric mean of neighbouring midpoints, for example
            // midpoints 400 and 900 give an edge of 600.
            fo[i] = Math.Sqrt(mwSorted[i] * mwSorted[i + 1]);
          }
          // The outer edges are pinned to the start and stop limits, so the result has no gaps or
          // overlaps.
          var fu_short = new[] { startBand }.Concat(fo).ToArray();
          var fo_short = fo.Append(stopBand).ToArray();

          return (fu_short, fo_short, pos);
        }
        else
        {
          var fu_short = fu_actual;
          var fo_short = fo_actual;

          return (fu_short, fo_short, pos);
        }
      }
      // band change
      else
      {
        // This converts the channel number into its position within the sorted arrays.
        chn = Array.IndexOf(pos, chn) + 1;

        if (fu_actual[chn - 1] < startBand)
        {
          fu_actual[chn - 1] = startBand;
        }

        if (fo_actual[chn - 1] > stopBand)
        {
          fo_actual[chn - 1] = stopBand;
        }

        // The lower edges up to the changed band are stretched linearly from startBand so the
        // changed lower edge lands on fu_change. For example, with a start of 100, an actual edge
        // of 500 and a change to 700, klow is 1.5 and 500 maps to 700.
        var klow = (fu_actual[chn - 1] == startBand) ? 1 : 1 / ((fu_actual[chn - 1] - startBand) / (fu_change - startBand));

        // The upper edges from the changed band on are scaled from stopBand in the same way so the
        // changed upper edge lands on fo_change.
        var kupp = (fo_actual[chn - 1] == stopBand) ? 1 : (stopBand - fo_change) / (stopBand - fo_actual[chn - 1]);

        var frHilf1 = fu_actual.Take(chn).Select(f => startBand + (f - startBand) * klow).ToArray();

        var frHilf2 = fo_actual.Skip(chn - 1).Select(f => stopBand - (stopBand - f) * kupp).ToArray();

        // The lower edges come from frHilf1 and the upper edges from frHilf2, sharing edges so
        // that neighbouring bands stay contiguous.
        var fu_short = frHilf1.Concat(frHilf2.Take(frHilf2.Length - 1)).ToArray();
        var fo_short = frHilf1.Skip(1).Concat(frHilf2).ToArray();
        var verdysumm1 = fu_change - fu_actual[chn - 1];
        var verdysumm2 = fo_change - fo_actual[chn - 1];

        // If neither limit moved, the sorted, rounded input is returned as is.
        if (verdysumm1 == 0 && verdysumm2 == 0)
        {
          fu_short = fu_actual;
          fo_short = fo_actual;
        }

        return (fu_short, fo_short, pos);
      }
    }
  }
}
