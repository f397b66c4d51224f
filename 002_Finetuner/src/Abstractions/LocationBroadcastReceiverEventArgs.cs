/*
 * Immutable event arguments carrying one flag, set once in the constructor, that says whether
 * location is enabled.
 */
using System;

namespace Finetuner.Abstractions
{
    public class LocationBroadcastReceiverEventArgs : EventArgs
    {
        public bool IsLocationEnabled { get; }

        public LocationBroadcastReceiverEventArgs(bool isLocationEnabled)
        {
            IsLocationEnabled = isLocationEnabled;
        }
    }
}
