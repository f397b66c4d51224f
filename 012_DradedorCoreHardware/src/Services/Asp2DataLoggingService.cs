/*
 * Reads the data log of an ASP2 processor and pairs it with a description of the configuration the
 * log belongs to. One overload builds that description from a configuration supplied by the
 * caller, reducing each program to a few flags. The other overload reads the description stored on
 * the processor. Both run their processor work through the internal hardware access controller,
 * which passes the lambda the processor for the given port.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.HardwareAccess;

namespace Dradedor.Core.Hardware.Services
{
   using Contracts.Processors.Asp2;
   using Contracts.Services;

   internal class Asp2DataLoggingService : IAsp2DataLoggingService
      {
      private readonly HardwareAccess.IHardwareAccessInternalController hardwareAccessController;

      public Asp2DataLoggingService(HardwareAccess.IHardwareAccessInternalController hardwareAccessController)
         {
         this.hardwareAccessController = hardwareAccessController;
         }

      public Asp2DataLogging GetAsp2DataLogging(Contracts.HardwareAccess.IHardwarePort hardwarePort, Configuration configuration, System.Threading.CancellationToken cancellationToken)
         {
         // The check runs before ExecuteOnProcessor, so a configuration with processor logging
         // disabled is rejected without touching the hardware.
         if (!configuration.DataLogging.IsEnabledForProcessor)
            {
            throw new InvalidOperationException(
               "Datalogging data can only be read if it is enabled for the audio processor.");
            }

         return hardwareAccessController.ExecuteOnProcessor(
            hardwarePort,
            p =>
               {
               var programDescriptions = new Dictionary<int, ProgramDescription>();
               foreach (var kvp in configuration.Programs)
                  {
                  programDescriptions[kvp.Key] = CreateFromProgram(kvp.Value);
                  }
               
               var configurationDescription = new ConfigurationDescription(
                  configuration.CreationTime,
                  configuration.DataLogging.IsEnabledForCoil,
                  programDescriptions);
               
               // The log is read only after the description is built, so an exception while
               // converting the programs leaves the log unread.
               var rawDataLogging = p.GetRawDataLogging(cancellationToken);
               
               return new Asp2DataLogging(configurationDescription, rawDataLogging);
               });
         }

      /// <summary>
      /// Reduces a program to the flags stored with the log: its fitting map's name and identity,
      /// whether the map was adjusted, and whether automatic sensitivity measurement and
      /// directional processing are active. The adjusted flag compares the compression ratio
      /// against 1.0 with a 1e-06 tolerance instead of exact equality.
      /// </summary>
      private static ProgramDescription CreateFromProgram(Program program)
         {
         var name = program.FittingMap.Name;
         var fitMapIdentity = program.FittingMap.Identity;

         /* True if map is adjusted at least once */
         var isAdjusted = new FloatComparer(1e-06).NotEqual(program.AsmConfiguration.CompressionRatio, 1.0);

         /* True if an automatic scene mode is active OR
          * if windnoise reduction is not disabled.
          */
         var asmConfiguration = program.AsmConfiguration;
         var isAutomaticSensitivityMeasurementActive =
            asmConfiguration.AutomaticSceneMode != AutomaticSceneMode.Off
            || asmConfiguration.WindNoiseReductionMode != WindNoiseReductionMode.Disabled;
         
         // Directional processing counts as active when the scene mode is AutoSenseBasic, or when
         // a beam forming setting is present and set to Directional. A missing beam forming value
         // counts as not directional.
         var isDirectionalSignalProcessingActive = 
            asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.AutoSenseBasic 
            || (asmConfiguration.BeamForming.HasValue && asmConfiguration.BeamForming.Value.Mode == BeamFormingMode.Directional);

         return new ProgramDescription(
            name,
            fitMapIdentity,
            isAdjusted,
            isAutomaticSensitivityMeasurementActive,
            isDirectionalSignalProcessingActive);
         }
      
      /// <summary>
      /// This overload needs no configuration from the caller, because it reads the description the
      /// processor itself holds. If the processor returns none, it throws InvalidOperationException
      /// before the log is read.
      /// </summary>
      public Asp2DataLogging GetAsp2DataLogging(Contracts.HardwareAccess.IHardwarePort hardwarePort, System.Threading.CancellationToken cancellationToken)         
         {
         return hardwareAccessController.ExecuteOnProcessor(
            hardwarePort,
            p =>
            {
            var configurationDescriptionOptional = p.ReadConfigurationForDataLogging(cancellationToken);
            
            if (!configurationDescriptionOptional.HasValue)
               {
               throw new InvalidOperationException(
                  "Cannot read the configuration from the processor in order to create datalogging.");
               }
            
            var rawDataLogging = p.GetRawDataLogging(cancellationToken);

            return new Asp2DataLogging(configurationDescriptionOptional.Value, rawDataLogging);
            });
         }
      }
   }
