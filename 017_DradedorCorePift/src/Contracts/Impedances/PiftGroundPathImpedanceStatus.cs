using Dradedor.Core.Pift.Contracts.Callbacks;
using Dradedor.Core.Pift.Contracts.Impedances;

namespace Dradedor.Core.Pift.Contracts.Impedances
{
    /// <summary>
    /// Defines values to describe quality of the ground path as determined in the <see cref="ChannelImpedances"/> calculator.
    /// The <see cref="ChannelImpedances"/> calculator is asked by the <see cref="Dradedor.Core.Pift.Contracts.Services.IPift"/>,
    /// service which performs <see cref="IPiftMeasurementPipeCallback"/>. The quality of ground path is indicated regardless of channel quality.
    /// In other words compliance of ground path quality does nor contradict the quality of a channel.
    /// </summary>
    public enum PiftGroundPathImpedanceStatus
    {
        /// <summary>
        /// The ground path impedance is ok.
        /// </summary>
        Ok = 0,

        /// <summary>
        /// The ground path impedance is unsafe.
        /// </summary>
        Unsafe = 1
    }
}
