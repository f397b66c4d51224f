namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication;
    using System;

    /// <summary>
    /// A set of useful extensions for the <see cref="IWirelessRelay"/> interface.
    /// </summary>
    public static class WirelessRelayExtensions
    {
        /// <summary>
        /// Gets a processor I2C sequence executor.
        /// </summary>
        /// <param name="device">The target device.</param>
        /// <param name="side">The target processor side.</param>
        /// <param name="processorKey">The processor encryption key.</param>
        /// <returns>A processor I2C sequence executor.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the device is null.</exception>
        public static IProcessorI2c GetProcessorI2c(this IWirelessRelay device, ProcessorSide side, byte[] processorKey)
        {
            // The null check runs eagerly here, not later inside the executor.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // A new executor is built on every call, so callers that want to reuse one must keep
            // it.
            return new WirelessRelayI2cSequenceExecutor(device, side, processorKey);
        }

        /// <summary>
        /// Gets a processor remote control interface.
        /// </summary>
        /// <param name="device">The target device.</param>
        /// <param name="side">The target processor side.</param>
        /// <returns>A processor remote control instance.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the device is null.</exception>
        public static IProcessorRemoteControl GetProcessorRemoteControlInterface(this IWirelessRelay device, ProcessorSide side)
        {
            // The same guard as for the I2C executor, so both extensions fail the same way.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Each call returns a fresh remote control bound to one processor side, so two sides
            // need two instances.
            return new WirelessRelayProcessorRemoteControl(device, side);
        }
    }
}
