using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c
{
    /// <summary>
    ///     Represents the result of executing an I2C command.
    /// </summary>
    public class I2cCmdResult
    {
        /// <summary>
        ///     Initializes a new instance of the
        ///     Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c.I2cCmdResult class.
        /// </summary>
        public I2cCmdResult(byte[] data)
        {
            // The data is cloned so later changes to the caller's buffer do not alter the result.
            // Null input gives no Data value.
            Data = (byte[])data?.Clone();
        }

        /// <summary>
        /// Use this when the command yields no data, for example after a write.
        /// </summary>
        public I2cCmdResult()
        {
            Data = Optional<byte[]>.Empty;
        }

        public Optional<byte[]> Data { get; }
    }
}
