using System;
using Xamarin.Forms;

namespace Finetuner.Effects
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    /// <summary>
    /// Touch tracking effect: the platform effect reports each touch through OnTouchAction.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        /// <summary>
        /// This name must match the resolution group and effect id under which the platform effects
        /// are exported.
        /// </summary>
        public TouchEffect() : base("Finetuner.TouchEffect")
        {
        }

        /// <summary>
        /// Only stored here, for the platform effect to read.
        /// </summary>
        public bool Capture { get; set; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            // Handlers receive the element as sender, not the effect.
            TouchAction?.Invoke(element, args);
        }
    }

    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { get; }

        public TouchActionType Type { get; }

        public Point Location { get; }

        public bool IsInContact { get; }
    }
}
