/*
 * Guards a top-level configuration before it is built. Each program, the remote control
 * configuration and the data logging configuration must carry a hardware description equal to the
 * parent's. The program dictionary must also contain key 1. Each failure throws ArgumentException
 * with the name of the argument that failed.
 */
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Fitting.Constraints
{
    internal static class ConfigurationConstraints
    {
        public static void ValidateHardwareDesriptions(
            HardwareDescription hardwareDescription,
            IReadOnlyDictionary<int, Program> programs,
            Contracts.Configurations.RemoteControlConfiguration remoteControlConfiguration,
            Contracts.Configurations.DataLoggingConfiguration dataLoggingConfiguration)
        {
            // Programs are checked before the remote control and data logging, so a program
            // mismatch is reported first. Within the programs, the first mismatching key in
            // enumeration order is named. An empty dictionary passes this loop.
            foreach (KeyValuePair<int, Program> p in programs)
            {
                if (!hardwareDescription.Equals(p.Value.HardwareDescription))
                {
                    throw new ArgumentException(
                        $"Hardware descriptions for program #{p.Key} and the parent configuration are different.",
                        nameof(programs));
                }
            }

            if (!hardwareDescription.Equals(remoteControlConfiguration.HardwareDescription))
            {
                throw new ArgumentException(
                    "Hardware descriptions for the remote control and the parent configuration are different.",
                    nameof(remoteControlConfiguration));
            }

            if (!hardwareDescription.Equals(dataLoggingConfiguration.HardwareDescription))
            {
                throw new ArgumentException(
                    "Hardware descriptions for the datalogging and the parent configuration are different.",
                    nameof(dataLoggingConfiguration));
            }
        }

        public static void ValidatePrograms(IReadOnlyDictionary<int, Program> programs)
        {
            // Only key 1 is required here. Other keys, gaps such as 1 and 3, and zero or negative
            // numbers are not checked.
            if (!programs.ContainsKey(1))
            {
                throw new ArgumentException("Program number 1 is missing in the configuration.", nameof(programs));
            }
        }
    }
}
