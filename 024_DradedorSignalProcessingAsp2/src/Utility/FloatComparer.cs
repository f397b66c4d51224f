namespace Dradedor.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Part 013's FloatComparer under the name this part's modules use (Relative or Absolute; arguments below zeroCutOff count as zero).
    /// </summary>
    internal class FloatComparer : Core.Utility.Common.FloatComparer
    {
        public FloatComparer(double precision = RelativeDoubleEpsilon, ComparisonMethod method = ComparisonMethod.Relative,
            double zeroCutOff = double.Epsilon) : base(precision, method, zeroCutOff) { }
    }
}
