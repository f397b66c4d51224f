/*
 * Carries what Asp2DataLogging needs from a fitted configuration: its creation time, which starts
 * the logging duration, whether coil logging is on, and the program descriptions keyed by program
 * number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class ConfigurationDescription
    {
        public ConfigurationDescription(
            DateTime creationTime,
            bool isDataLoggingEnabledForCoil,
            IReadOnlyDictionary<int, ProgramDescription> programDescriptions)
        {
            CreationTime = creationTime;
            IsDataLoggingEnabledForCoil = isDataLoggingEnabledForCoil;
            // Copies the entries into a new dictionary, so later changes to the caller's
            // dictionary do not show through.
            ProgramDescriptions = programDescriptions.ToDictionary(p => p.Key, p => p.Value);
        }

        public DateTime CreationTime { get; }

        public bool IsDataLoggingEnabledForCoil { get; }

        public IReadOnlyDictionary<int, ProgramDescription> ProgramDescriptions { get; }
    }
}
