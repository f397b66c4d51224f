namespace Welsarex.Core.Math
{
    /// <summary>
    /// An interface for classes that wish to provide decoding services.
    /// </summary>
    public interface IDecode
    {
        /// <summary>
        /// Decodes the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>System.Double[].</returns>
        double[] Decode(double[] input);

        /// <summary>
        /// Gets the decimation.
        /// </summary>
        /// <value>The decimation.</value>
        int Decimation { get; }
    }
}
