/*
 * Holds an ordered sequence of remote control widgets and compares orders element by element. The
 * parameterless constructor builds the default order of seven widgets, all visible, in a read-only
 * list. The other constructor copies the caller's sequence into an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public class RemoteControlWidgetOrder
    {
        public IEnumerable<RemoteControlWidget> Widgets { get; }

        public RemoteControlWidgetOrder()
        {
            Widgets = new List<RemoteControlWidget>
            {
                new RemoteControlWidget(RemoteControlWidgetType.Volume, isVisible: true),
                new RemoteControlWidget(RemoteControlWidgetType.Sensitivity, isVisible: true),
                new RemoteControlWidget(RemoteControlWidgetType.SetToDefaults, isVisible: true),
                new RemoteControlWidget(RemoteControlWidgetType.Inputs, isVisible: true),
                new RemoteControlWidget(RemoteControlWidgetType.Programs, isVisible: true),
                new RemoteControlWidget(RemoteControlWidgetType.MicrophoneMonitor, isVisible: true),
                new RemoteControlWidget(RemoteControlWidgetType.AudioStreaming, isVisible: true)
            }.AsReadOnly();
        }

        /// <summary>
        /// ToArray takes a snapshot, so later changes to the passed sequence do not reach this
        /// order; a null sequence throws ArgumentNullException.
        /// </summary>
        public RemoteControlWidgetOrder(IEnumerable<RemoteControlWidget> widgets)
        {
            Widgets = widgets.ToArray();
        }

        public override bool Equals(object obj)
        {
            var other = obj as RemoteControlWidgetOrder;

            if (other != null)
            {
                // Equality depends on position as well as content: the same widgets in another
                // order are not equal.
                return Widgets.SequenceEqual(other.Widgets);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return -772789326 + EqualityComparer<IEnumerable<RemoteControlWidget>>.Default.GetHashCode(Widgets);
        }
    }
}
