using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c
{
    /// <summary>
    ///     Represents the I2C read command.
    /// </summary>
    public class I2cCmdRead : I2cCmdBase
    {
        /// <summary>
        ///     Initializes a new instance of the Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2cCmdRead type.
        /// </summary>
        /// <param name="deviceAddress">Specifies the address of the device on I2C bus to read from.</param>
        /// <param name="byteCount">Number of bytes to read from the device.</param>
        /// <param name="stopCondition"></param>
        /// <param name="sleepDuration">Defines the time duration to wait after executing the command.</param>
        /// <remarks>
        ///     Note that for byteCount, maximum value range of UInt16 is not used since underlying generation of Data Stick
        ///     firmware only takes one byte as byte number.
        /// </remarks>
        public I2cCmdRead(int deviceAddress, int byteCount, bool stopCondition = true, TimeSpan sleepDuration = default(TimeSpan))
            : base(deviceAddress, stopCondition, sleepDuration)
        {
            // A zero byte count is allowed; only negative counts are rejected.
            if (byteCount < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(byteCount), "Number of bytes cannot be less than zero for the I2C read command.");
            }
            ByteCount = byteCount;
        }

        /// <summary>
        ///     Decodes the state of the current object to a representing string value.
        /// </summary>
        /// <returns>Returns the string representation of the object.</returns>
        public override string ToString()
        {
            return $"I2C Read: {ByteCount} byte(s), {base.ToString()}";
        }

        public int ByteCount { get; }
    }
}
