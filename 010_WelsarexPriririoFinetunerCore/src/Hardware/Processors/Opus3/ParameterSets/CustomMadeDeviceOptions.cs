/*
 * Bit flags for custom-made device options; values combine with |, so 0x01 | 0x04 = 5.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets
{
    [Flags]
    public enum CustomMadeDeviceOptions
    {
        None                            = 0x00,
        NumberOfPulsePhasesSelectable   = 0x01,
        InterphaseGapsSelectable        = 0x02,
        SoundQualityExcellence = 0x04
    }
}
