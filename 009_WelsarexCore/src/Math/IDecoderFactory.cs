namespace Welsarex.Core.Math
{
    /// <summary>
    /// Interface describing a factory for decoders.
    /// </summary>
    public interface IDecoderFactory
    {
        /// <summary>
        /// Gets the decoder.
        /// </summary>
        /// <returns>IDecode.</returns>
        IDecode CreateDecoder();

        /// <summary>
        /// Gets the length of the signal.
        /// </summary>
        /// <param name="inputBufferSize">Size of the input buffer.</param>
        /// <returns>System.Int32. Length of the signal.</returns>
        int GetSignalLength(int inputBufferSize);
    }
}
