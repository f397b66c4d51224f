namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// This class holds extension methods for booleans.
    /// </summary>
    public static class BoolExtensions
    {
        /// <summary>
        /// Returns the boolean represented as 1 or 0 depending on the value of the bool provided.
        /// </summary>
        /// <param name="b">The bool to convert to 1 or 0.</param>
        /// <returns>1 if bool provided is true, 0 if bool provided is false.</returns>
        public static int ToInt(this bool b)
        {
            // Returns 1 for true and 0 for false, with no other value possible, so callers can sum
            // flags or store them in integer fields.
            return b ? 1 : 0;
        }
    }
}
