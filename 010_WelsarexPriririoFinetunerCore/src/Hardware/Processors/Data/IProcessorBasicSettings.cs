/*
 * Cloneable data model of a processor's user-level state: volume and sensitivity each in raw and
 * scaled form, program, input selection, monitor and streaming flags, and battery warnings.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    public interface IProcessorBasicSettings : IData, Welsarex.Core.ICloneable<IData>
    {
        int Volume { get; set; }
        int VolumeScaled { get; set; }

        int Sensitivity { get; set; }
        int SensitivityScaled { get; set; }

        int Program { get; set; }
        ProcessorInputSelection ProcessorInputSelection { get; set; }
        bool IsMonitorOutputEnabled { get; set; }
        bool IsAudioStreamingEnabled { get; set; }

        bool BatteryLow { get; set; }
        bool BatteryEmpty { get; set; }
    }
}
