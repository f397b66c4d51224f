/*
 * Forwards two processor operations to the processor on a port through the hardware access
 * controller: a reset with given product information, and a read of the last active program state.
 */
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Hardware.Processors;
using System.Threading;

namespace Dradedor.Core.Hardware.Services
{
   using Contracts.Services;

   internal class ProcessorUtilityService : IProcessorUtilityService
      {
      private readonly HardwareAccess.IHardwareAccessInternalController hardwareAccessInternalController;

      public ProcessorUtilityService(HardwareAccess.IHardwareAccessInternalController hardwareAccessInternalController)
         {
         this.hardwareAccessInternalController = hardwareAccessInternalController;
         }

      /// <summary>
      /// Product information and the cancellation token go to the processor's Reset exactly as
      /// passed, and the method returns nothing.
      /// </summary>
      public void Reset(IHardwarePort hardwarePort, ProductInformation productInformation, CancellationToken cancellationToken)
         {
         hardwareAccessInternalController
            .ExecuteOnProcessor(
               hardwarePort,
               p => p.Reset(productInformation, cancellationToken));
         }

      /// <summary>
      /// Returns the processor's program state directly, with no conversion.
      /// </summary>
      public ProgramState ReadLastActiveProgramState(IHardwarePort hardwarePort, CancellationToken cancellationToken)
         {
         return hardwareAccessInternalController
            .ExecuteOnProcessor(
               hardwarePort,
               p => p.ReadLastActiveProgramState(cancellationToken));
         }
      }
   }
