/*
 * Creates the coil implementation that matches a coil type, bound to the given socket.
 */
namespace Dradedor.Core.Hardware.Coils
{
    using Contracts.Connectivity;
    using Dradedor.Core.CommonTypes;

    internal interface IProcessorCoilFactory
    {
        IProcessorCoil Create(ProcessorCoilType coilType, ICoilSocket socket);
    }
}
