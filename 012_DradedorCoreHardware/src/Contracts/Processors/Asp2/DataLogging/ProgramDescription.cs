/*
 * Immutable description of one program: its name, its fitting map id and whether AGC, wind noise
 * reduction and adaptive beam forming are enabled. ProgramDataLogging copies the name and map id,
 * shows sensitivity ranges only when AGC is on and passes the other two flags to AsmDataLogging.
 */
using System;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging
{
    public class ProgramDescription
    {
        public ProgramDescription(
            string programName,
            Guid fittingMapId,
            bool isAgcEnabled,
            bool isWindNoiseReductionEnabled,
            bool isAdaptiveBeamFormingEnabled)
        {
            ProgramName = programName;
            FittingMapId = fittingMapId;
            IsAgcEnabled = isAgcEnabled;
            IsWindNoiseReductionEnabled = isWindNoiseReductionEnabled;
            IsAdaptiveBeamFormingEnabled = isAdaptiveBeamFormingEnabled;
        }

        public string ProgramName { get; }
        public Guid FittingMapId { get; }
        public bool IsAgcEnabled { get; }
        public bool IsWindNoiseReductionEnabled { get; }
        public bool IsAdaptiveBeamFormingEnabled { get; }
    }
}
