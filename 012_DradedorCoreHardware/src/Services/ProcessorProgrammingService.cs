/*
 * Reads and writes a processor's configuration and patient data. The public methods take a
 * hardware port and run the call through the hardware access controller. The internal methods take
 * a HardwareSession the caller already holds and call its processor directly, without going
 * through the controller again. Both paths end in the same processor methods.
 */
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Utility.Common;
using System.Threading;

namespace Dradedor.Core.Hardware.Services
{
   using Contracts.Services;

   internal class ProcessorProgrammingService : IProcessorProgrammingInternalService
      {
      private readonly HardwareAccess.IHardwareAccessInternalController hardwareAccessInternalController;

      public ProcessorProgrammingService(HardwareAccess.IHardwareAccessInternalController hardwareAccessInternalController)
         {
         this.hardwareAccessInternalController = hardwareAccessInternalController;
         }

      #region Contracts.Services.IProcessorProgrammingService Implementation

      /// <summary>
      /// Returns the processor's result unchanged, including null, so callers must handle a
      /// nullable tuple.
      /// </summary>
      public (Configuration configuration, Patient patient)? ReadConfiguration(
         IHardwarePort hardwarePort,
         CancellationToken cancellationToken)
         {
         return hardwareAccessInternalController
            .ExecuteOnProcessor(
               hardwarePort,
               p => p.ReadConfiguration(cancellationToken));
         }

      /// <summary>
      /// Reads the patient data alone, wrapped in Optional as the processor returns it.
      /// </summary>
      public Optional<Patient> ReadPatient(IHardwarePort hardwarePort, CancellationToken cancellationToken)
         {
         return hardwareAccessInternalController
            .ExecuteOnProcessor(
               hardwarePort,
               p => p.ReadPatient(cancellationToken));
         }

      /// <summary>
      /// Configuration and patient are written together in one processor call.
      /// </summary>
      public void WriteConfiguration(
         IHardwarePort hardwarePort,
         Configuration configuration,
         Patient patient,
         CancellationToken cancellationToken)
         {
         hardwareAccessInternalController
            .ExecuteOnProcessor(
               hardwarePort,
               p =>
                  p.WriteConfiguration(configuration, patient, cancellationToken));
         }
      #endregion

      #region IProcessorProgrammingInternalService Implementation

      /// <summary>
      /// The caller owns the session and its lifetime; this method neither opens nor disposes it.
      /// </summary>
      public (Configuration configuration, Patient patient)? ReadConfiguration(
         HardwareSession hardwareSession,
         CancellationToken cancellationToken)
         {
         return hardwareSession.GetProcessor().ReadConfiguration(cancellationToken);
         }

      /// <summary>
      /// Performs the same write as the port-based overload, but on the processor of an existing
      /// session.
      /// </summary>
      public void WriteConfiguration(
         HardwareSession hardwareSession,
         Configuration configuration,
         Patient patient,
         CancellationToken cancellationToken)
         {
         hardwareSession.GetProcessor().WriteConfiguration(configuration, patient, cancellationToken);
         }
      
      #endregion
      }
   }
