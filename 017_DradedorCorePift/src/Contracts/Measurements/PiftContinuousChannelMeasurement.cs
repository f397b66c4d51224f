namespace Dradedor.Core.Pift.Contracts.Measurements
{
    /// <summary>
    /// Represents continous measurement of channels.
    /// </summary>
    public class PiftContinuousChannelMeasurement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PiftContinuousChannelMeasurement"/> class.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <param name="voltage">The voltage.</param>
        public PiftContinuousChannelMeasurement(int channelIndex, double voltage)
        {
            // Holds the voltage of one channel from a continuous measurement.
            this.ChannelIndex = channelIndex;
            this.Voltage = voltage;
        }

        /// <summary>
        /// Gets the index of the channel.
        /// </summary>
        public int ChannelIndex { get; }

        /// <summary>
        /// Gets the voltage.
        /// </summary>
        public double Voltage { get; }
    }
}
