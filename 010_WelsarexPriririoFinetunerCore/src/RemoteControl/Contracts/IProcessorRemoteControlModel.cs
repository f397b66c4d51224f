/*
 * Observable state of one processor: volume and sensitivity each in plain, scaled and raw integer
 * form, program number and name, input selection, monitor and streaming flags, battery level, and
 * connection state, the only settable member.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    using System.ComponentModel;
    using Welsarex.Priririo.Finetuner.Core.Hardware;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

    public interface IProcessorRemoteControlModel : INotifyPropertyChanged
    {
        double Volume { get; }

        double VolumeScaled { get; }

        int VolumeRaw { get; }

        double Sensitivity { get; }

        double SensitivityScaled { get; }

        int SensitivityRaw { get; }

        int Program { get; }

        string ProgramName { get; }

        ProcessorInputSelection ProcessorInputSelection { get; }

        bool IsMonitorOutputEnabled { get; }

        bool IsAudioStreamingEnabled { get; }

        int BatteryLevel { get; }

        ConnectionState ConnectionState { get; set; }
    }
}
