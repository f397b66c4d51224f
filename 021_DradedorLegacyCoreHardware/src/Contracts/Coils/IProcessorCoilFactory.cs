using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Coils
{
    /// <summary>
    /// The coil type chooses the implementation, and the socket given is the one used for every
    /// read and write.
    /// </summary>
    public interface IProcessorCoilFactory
    {
        /// <summary>
        ///     Creates a processor coil.
        /// </summary>
        /// <param name="coilType">The type of coil which is connected.</param>
        /// <param name="socket">
        ///     The socket which will be used to connect to the coil (for writing and configuring the
        ///     coil).
        /// </param>
        /// <returns>The created processor coil.</returns>
        IProcessorCoil Create(CoilType coilType, ICoilSocket socket);
    }
}
