/*
 * Reads the ASP2 data log from the device on a port, with cancellation. One overload also takes a
 * fitting configuration and the other works without one.
 */
namespace Dradedor.Core.Hardware.Contracts.Services
{
    using System.Threading;
    using Dradedor.Core.Fitting.Contracts.Configurations;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Processors.Asp2;

    public interface IAsp2DataLoggingService
    {
        Asp2DataLogging GetAsp2DataLogging(IHardwarePort hardwarePort, Configuration configuration, CancellationToken cancellationToken);

        Asp2DataLogging GetAsp2DataLogging(IHardwarePort hardwarePort, CancellationToken cancellationToken);
    }
}
