/*
 * Remote control widget kinds; the names and order match RemoteControlWidgetTypeStored, so the
 * numeric values match one to one.
 */
namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public enum RemoteControlWidgetType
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
