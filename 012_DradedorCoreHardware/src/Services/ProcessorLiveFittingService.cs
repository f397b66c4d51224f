/*
 * Pushes fitting changes into the processor's working bank, either from a whole program or from a
 * fitting map plus indicator settings. Both overloads pass their arguments unchanged to the
 * processor for the given port through the hardware access controller.
 */
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.HardwareAccess;
using System.Threading;

namespace Dradedor.Core.Hardware.Services
{
   using Contracts.Services;

   internal class ProcessorLiveFittingService : IProcessorLiveFittingService
      {
      private readonly IHardwareAccessInternalController hardwareAccessInternalController;

      public ProcessorLiveFittingService(IHardwareAccessInternalController hardwareAccessInternalController)
         {
         this.hardwareAccessInternalController = hardwareAccessInternalController;
         }

      /// <summary>
      /// The contralateral delay is optional. Like isAlreadyActivated, it is forwarded as is, and
      /// the processor's UpdateWorkingBank decides what null or true mean.
      /// </summary>
      public void UpdateWorkingBank(IHardwarePort hardwarePort, Program program, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
         {
         hardwareAccessInternalController
            .ExecuteOnProcessor(
               hardwarePort,
               p =>
                  p.UpdateWorkingBank(program, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken));
         }

      /// <summary>
      /// Variant for a bare fitting map, which needs the indicator configuration passed alongside
      /// it.
      /// </summary>
      public void UpdateWorkingBank(IHardwarePort hardwarePort, FittingMap fittingMap, IndicatorsConfiguration indicatorsConfiguration, double? contralateralHearingAidDelayMilliseconds, bool isAlreadyActivated, CancellationToken cancellationToken)
         {
         hardwareAccessInternalController
            .ExecuteOnProcessor(
               hardwarePort,
               p =>
                  p.UpdateWorkingBank(fittingMap, indicatorsConfiguration, contralateralHearingAidDelayMilliseconds, isAlreadyActivated, cancellationToken));
         }
      }
   }
