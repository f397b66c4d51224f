/*
 * Notified as a microphone check runs: when it starts, with each update, and when it stops.
 */
namespace Dradedor.Core.Hardware.Contracts.Services
{
    public interface IMicrophoneCheckObserver
    {
        void OnMicrophoneCheckStarted();

        void OnMicrophoneCheckUpdated(MicrophoneCheckUpdatedEventArgs microphoneCheckUpdatedEventArgs);

        void OnMicrophoneCheckStopped(MicrophoneCheckStoppedEventArgs microphoneCheckStoppedEventArgs);
    }
}
