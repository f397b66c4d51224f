/*
 * Event data for a stopped microphone check; the exception passed to the constructor, null by
 * default, is exposed wrapped in an Optional.
 */
using Dradedor.Core.Utility.Common;
using System;

namespace Dradedor.Core.Hardware.Contracts.Services
{
    public class MicrophoneCheckStoppedEventArgs : EventArgs
    {
        public MicrophoneCheckStoppedEventArgs(Exception exception=null)
        {
            Exception = exception;
        }

        public Optional<Exception> Exception { get; }
    }
}
