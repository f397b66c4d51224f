using Dradedor.Core.Utility.Common;

namespace Welsarex.Priririo.Finetuner.Core.Utilities
{
    internal static class DoubleExtensions
    {
        /// <summary>Equal within the double epsilon.</summary>
        public static bool Equal(this double value, double other) => NumericalUtility.CompareAbsolute(value, other);
    }
}
