/*
 * Cloneable data model of which remote control functions a processor allows. It has one flag per
 * RemoteControlCommand group: volume, sensitivity, defaults, the three input selections, and
 * programs 1 to 4, with no flag for program 0. A further flag covers an external control module.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    public interface IProcessorEnabledRemoteControlCommands : IData, Welsarex.Core.ICloneable<IData>
    {
        bool IsExternalControlModuleUsedForUserControls { get; set; }
        bool IsSetVolumeEnabled { get; set; }
        bool IsSetSensitivityEnabled { get; set; }
        bool IsSetVolumeAndSensitivityToDefaultValuesEnabled { get; set; }
        bool IsActivateMicrophoneEnabled { get; set; }
        bool IsActivateTelecoilEnabled { get; set; }
        bool IsActivateMicrophoneTelecoilMixEnabled { get; set; }
        bool IsSwitchToProgramNo1Enabled { get; set; }
        bool IsSwitchToProgramNo2Enabled { get; set; }
        bool IsSwitchToProgramNo3Enabled { get; set; }
        bool IsSwitchToProgramNo4Enabled { get; set; }
    }
}
