/*
 * Tracks hardware ports and what is attached to each one: a processor, a processor coil, or a
 * loaded telemetry and fitting module. Ports are registered and removed explicitly. For each port,
 * callers can ask whether each component is present and read its information. Paired events
 * announce connections and disconnections, or loads and unloads. As an IDisposable, the controller
 * should be disposed when it is no longer needed.
 */
namespace Dradedor.Core.Hardware.Contracts.HardwareAccess
{
    using System;
    using Dradedor.Core.Hardware.Contracts.Coils;
    using Dradedor.Core.Hardware.Contracts.Processors;
    using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;

    public interface IHardwareAccessController : IDisposable
    {
        void AddHardwarePort(IHardwarePort hardwarePort);

        void RemoveHardwarePort(IHardwarePort hardwarePort);

        bool IsProcessorConnected(IHardwarePort hardwarePort);

        bool IsProcessorCoilConnected(IHardwarePort hardwarePort);

        bool IsTelemetryAndFittingModuleLoaded(IHardwarePort hardwarePort);

        ProcessorInformation GetConnectedProcessorInformation(IHardwarePort hardwarePort);

        ProcessorCoilInformation GetConnectedProcessorCoilInformation(IHardwarePort hardwarePort);

        TelemetryAndFittingModuleInformation GetLoadedTelemetryAndFittingModuleInformation(IHardwarePort hardwarePort);

        event EventHandler<ProcessorConnectedOnPortEventArgs> ProcessorConnected;

        event EventHandler<ProcessorDisconnectedOnPortEventArgs> ProcessorDisconnected;

        event EventHandler<ProcessorCoilConnectedOnPortEventArgs> ProcessorCoilConnected;

        event EventHandler<ProcessorCoilDisconnectedOnPortEventArgs> ProcessorCoilDisconnected;

        event EventHandler<TelemetryAndFittingModuleLoadedOnPortEventArgs> TelemetryAndFittingModuleLoaded;

        event EventHandler<TelemetryAndFittingModuleUnloadedOnPortEventArgs> TelemetryAndFittingModuleUnloaded;
    }
}
