/*
 * Immutable pair of processor type and version string that describes a telemetry and fitting
 * module, both set only in the constructor.
 */
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Hardware.Contracts.TelemetryFittingModule
{
    public class TelemetryAndFittingModuleInformation
    {
        public TelemetryAndFittingModuleInformation(ProcessorType processorType, string version)
        {
            ProcessorType = processorType;
            Version = version;
        }

        public ProcessorType ProcessorType { get; }

        public string Version { get; }
    }
}
