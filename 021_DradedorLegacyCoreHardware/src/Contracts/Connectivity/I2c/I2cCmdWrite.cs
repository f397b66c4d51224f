using System;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c
{
    /// <summary>
    ///     Represents the I2C write command.
    /// </summary>
    public class I2cCmdWrite : I2cCmdBase
    {
        /// <summary>
        ///     Initializes a new instance of the Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2cCmdWrite type.
        /// </summary>
        /// <param name="deviceAddress">Specifies the address of the device on I2C bus to receive the data.</param>
        /// <param name="data">Data to be sent to the device.</param>
        /// <param name="stopCondition"></param>
        /// <param name="sleepDuration">Defines the time duration to wait after execution of the command.</param>
        public I2cCmdWrite(int deviceAddress, byte[] data, bool stopCondition = true, TimeSpan sleepDuration = default(TimeSpan))
            : base(deviceAddress, stopCondition, sleepDuration)
        {
            // The payload is copied, so the caller may reuse its buffer. A null payload throws.
            Data = (byte[])data?.Clone()
                   ?? throw new ArgumentNullException(nameof(data), "Data is not specified for the I2C write command.");
        }

        /// <summary>
        ///     Decodes the state of the current object to a representing string value.
        /// </summary>
        /// <returns>Returns the string representation of the object.</returns>
        public override string ToString()
        {
            // The payload is shown as hex so bus traffic can be logged.
            return "I2C Write: " + base.ToString() + ", Data: " + ByteUtility.BytesToHexString(Data);
        }

        public byte[] Data { get; }
    }
}
