/*
 * Byte identifiers for module commands. Codes 0x02 to 0x0E configure the module or start actions
 * such as coil activation and a PIFT sequence series, while most codes from 0x35 upward ask the
 * module to return results, decoded implant data, status, error or module information.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    public static class TelemetryModuleCommands
    {
        public const byte CmdSetGeneralSettings = 0x02;

        public const byte CmdSetDp40ppStaticDataWord = 0x04;

        public const byte CmdSetIdleModeAndSettings = 0x06;

        public const byte CmdActivateAndConfigureTheCoil = 0x07;

        public const byte CmdReadIdAndStaticInformationFromImplantCommand = 0x08;

        public const byte CmdSetTelemetryModeAndSettings = 0x0A;

        public const byte CmdSetPiftSettings = 0x0C;

        public const byte CmdSetPiftLoadStimulationBurstSettings = 0x0D;

        public const byte CmdPerformPiftSequenceSeries = 0x0E;

        public const byte CmdReturnPiftResultValues = 0x35;

        public const byte CmdReturnDecodedIdAndStaticInformationReadFromImplant = 0x38;

        /// <summary>
        /// Sits among the return codes yet sets the timeouts instead of returning data.
        /// </summary>
        public const byte CmdSetKeepAliveAndConnectionLossTimeout = 0x3B;

        public const byte CmdReturnStatusInformation = 0x3D;

        public const byte CmdReturnErrorInformation = 0x3E;

        public const byte CmdReturnModuleInformation = 0x3F;
    }
}
