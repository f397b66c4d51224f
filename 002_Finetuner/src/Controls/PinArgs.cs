/*
 * Event data for ExtendedMap.PinTapped, carrying the tapped pin's id and position as read-only
 * values set once in the constructor.
 */
using System;
using Xamarin.Forms.Maps;

namespace Finetuner.Controls
{
    public class PinArgs : EventArgs
    {
        public PinArgs(string forwardeDeviceId, Position pinPosition)
        {
            PinId = forwardeDeviceId;
            PinPosition = pinPosition;
        }

        public string PinId { get; }
        public Position PinPosition { get; }
    }
}
