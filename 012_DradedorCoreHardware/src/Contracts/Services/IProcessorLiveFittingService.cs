/*
 * Writes fitting data into the working bank of the processor on a port, from either a single
 * program or a fitting map with indicator settings. Both overloads take an optional contralateral
 * hearing-aid delay in milliseconds, a flag for an already activated bank and a cancellation
 * token.
 */
namespace Dradedor.Core.Hardware.Contracts.Services
{
    using System.Threading;
    using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
    using Dradedor.Core.Fitting.Contracts.FittingMaps;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;

    public interface IProcessorLiveFittingService
    {
        void UpdateWorkingBank(
            IHardwarePort hardwarePort,
            Program program,
            double? contralateralHearingAidDelayMilliseconds,
            bool isAlreadyActivated,
            CancellationToken cancellationToken);

        void UpdateWorkingBank(
           IHardwarePort hardwarePort,
           FittingMap fittingMap,
           IndicatorsConfiguration indicatorsConfiguration,
           double? contralateralHearingAidDelayMilliseconds,
           bool isAlreadyActivated,
           CancellationToken cancellationToken);
    }
}
