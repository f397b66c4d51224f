/*
 * Utility operations on the processor behind a port: a reset using the given product information
 * and a read of the last active program state, both cancellable.
 */
namespace Dradedor.Core.Hardware.Contracts.Services
{
    using System.Threading;
    using Dradedor.Core.Fitting.Contracts;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Processors;

    public interface IProcessorUtilityService
    {
        void Reset(IHardwarePort hardwarePort, ProductInformation productInformation, CancellationToken cancellationToken);

        ProgramState ReadLastActiveProgramState(IHardwarePort hardwarePort, CancellationToken cancellationToken);
    }
}
