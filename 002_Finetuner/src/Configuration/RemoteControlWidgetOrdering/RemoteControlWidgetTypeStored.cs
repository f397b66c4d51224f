/*
 * Stored form of widget kinds, with the same names and order as RemoteControlWidgetType, so the
 * numeric values match.
 */
namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public enum RemoteControlWidgetTypeStored
    {
        Volume,
        Sensitivity,
        SetToDefaults,
        Programs,
        Inputs,
        MicrophoneMonitor,
        AudioStreaming
    }
}
