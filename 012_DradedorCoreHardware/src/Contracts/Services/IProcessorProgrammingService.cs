/*
 * Reads and writes the configuration stored on the processor behind a port. ReadConfiguration
 * returns a nullable configuration and patient pair, so callers must handle null. ReadPatient
 * returns an Optional patient, and WriteConfiguration stores a configuration together with its
 * patient.
 */
namespace Dradedor.Core.Hardware.Contracts.Services
{
    using System.Threading;
    using Dradedor.Core.Fitting.Contracts.Configurations;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Patients;
    using Dradedor.Core.Utility.Common;

    public interface IProcessorProgrammingService
    {
        (Configuration configuration, Patient patient)? ReadConfiguration(IHardwarePort hardwarePort, CancellationToken cancellationToken);

        Optional<Patient> ReadPatient(IHardwarePort hardwarePort, CancellationToken cancellationToken);

        void WriteConfiguration(IHardwarePort hardwarePort, Configuration configuration, Patient patient, CancellationToken cancellationToken);
    }
}
