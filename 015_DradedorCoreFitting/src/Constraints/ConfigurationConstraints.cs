/*
 * Cross-checks a configuration against its parts. Every program, the remote control and the
 * data-logging configuration must carry a hardware description equal to the parent's, and a D Coil
 * T configuration must be present exactly when the coil type is D_Coil_T. Each check throws
 * ArgumentException on the first mismatch, so a caller sees one error at a time.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class ConfigurationConstraints
    {
        public static void ValidateHardwareDescriptions(
            HardwareDescription hardwareDescription,
            IReadOnlyDictionary<int, Program> programs,
            RemoteControlConfiguration remoteControlConfiguration,
            DataLoggingConfiguration dataLoggingConfiguration)
        {
            // An empty program dictionary passes this loop; the message names the program key of
            // the first mismatch found in dictionary enumeration order.
            foreach (var program in programs)
            {
                if (!hardwareDescription.Equals(program.Value.HardwareDescription))
                {
                    throw new ArgumentException(
                        $"Hardware descriptions for program #{program.Key} and the parent configuration are different.",
                        nameof(programs));
                }
            }

            // These two checks run only after every program has passed, and each reports the
            // parameter name of the argument that failed.
            if (!hardwareDescription.Equals(remoteControlConfiguration.HardwareDescription))
            {
                throw new ArgumentException(
                    $"Hardware descriptions for the remote control and the parent configuration are different.",
                    nameof(remoteControlConfiguration));
            }

            if (!hardwareDescription.Equals(dataLoggingConfiguration.HardwareDescription))
            {
                throw new ArgumentException(
                    $"Hardware descriptions for the datalogging and the parent configuration are different.",
                    nameof(dataLoggingConfiguration));
            }
        }

        public static void ValidateDCoilTConfiguration(
            HardwareDescription hardwareDescription,
            Optional<DCoilTConfiguration> dCoilT)
        {
            // Both directions are enforced: a D_Coil_T coil without a configuration throws here,
            // and any other coil type with a configuration throws below.
            if (hardwareDescription.ProcessorCoil.Type == Dradedor.Core.CommonTypes.ProcessorCoilType.D_Coil_T &&
                !dCoilT.HasValue)
            {
                throw new ArgumentException(
                    "D Coil T configuration is missing, but hardware description specifies a D Coil T.");
            }

            if (hardwareDescription.ProcessorCoil.Type != Dradedor.Core.CommonTypes.ProcessorCoilType.D_Coil_T &&
                dCoilT.HasValue)
            {
                throw new ArgumentException(
                    "Hardware description does not allow the presence of D Coil T configuration.");
            }
        }
    }
}
