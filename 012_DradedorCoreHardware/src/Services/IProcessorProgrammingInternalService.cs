using System.Threading;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.HardwareAccess;

namespace Dradedor.Core.Hardware.Services
{
    /// <summary>
    /// Internal version of the <see cref="IProcessorProgrammingService"/> which passes a <see cref="HardwareSession"/>
    /// instead of only a <see cref="CertificateOperationHardwareAccess"/>.
    /// This allows reusing an already created <see cref="HardwareAccess.HardwareSession"/>.
    /// </summary>
    internal interface IProcessorProgrammingInternalService : IProcessorProgrammingService
    {
        (Configuration configuration, Patient patient)? ReadConfiguration(
            HardwareSession hardwareSession,
            CancellationToken cancellationToken);

        /// <summary>
        /// Both overloads reuse a hardware session the caller already holds, so no new session is
        /// opened for each call.
        /// </summary>
        void WriteConfiguration(
            HardwareSession hardwareSession,
            Configuration configuration,
            Patient patient,
            CancellationToken cancellationToken);
    }
}
