namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    internal static class Helpers
    {
        /// <summary>
        /// An array of the given length with every element set to value.
        /// </summary>
        public static T[] InitializeWithDefault<T>(T value, int length)
        {
            var array = new T[length];
            for (int i = 0; i < length; i++)
                array[i] = value;
            return array;
        }
    }
}
