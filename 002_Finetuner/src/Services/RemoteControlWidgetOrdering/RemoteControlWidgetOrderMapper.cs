/*
 * Converts a remote control widget order between its in-memory model and its stored form, one
 * widget at a time. The type is translated through two matching switches, and the visibility flag
 * is copied unchanged. Writing throws on a type it does not know. Reading drops stored types it
 * cannot translate and keeps the remaining widgets in their stored order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner.Configuration.RemoteControlWidgetOrdering;

namespace Finetuner.Services.RemoteControlWidgetOrdering
{
    public static class RemoteControlWidgetOrderMapper
    {
        /// <summary>
        /// Keeps widget order, because Select preserves sequence. A null Widgets collection makes
        /// Select throw.
        /// </summary>
        public static RemoteControlWidgetOrderStored Map(RemoteControlWidgetOrder remoteControlWidgetOrder)
        {
            // The widget projection is materialized with ToArray, so the stored object does not
            // depend on later changes to the source collection.
            return new RemoteControlWidgetOrderStored()
                   {
                       Widgets = remoteControlWidgetOrder.Widgets
                                                         .Select(
                                                             widget => new RemoteControlWidgetStored()
                                                                       {
                                                                           Type = Map(widget.Type),
                                                                           IsVisible = widget.IsVisible
                                                                       })
                                                         .ToArray()
                   };
        }

        public static RemoteControlWidgetOrder Map(RemoteControlWidgetOrderStored remoteControlWidgetOrderStored)
        {
            IList<RemoteControlWidget> widgets = new List<RemoteControlWidget>();
            // Stored widgets are read in sequence, so the rebuilt order matches the stored one
            // apart from skipped entries.
            foreach (var widgetStored in remoteControlWidgetOrderStored.Widgets)
            {
                RemoteControlWidgetType widgetType;
                // A stored type that TryMap cannot translate is skipped silently instead of
                // failing the whole order.
                if (TryMap(widgetStored.Type, out widgetType))
                {
                    widgets.Add(new RemoteControlWidget(widgetType, widgetStored.IsVisible));
                }
            }

            // Example: stored Volume, an unknown type, then Programs yields an order containing
            // only Volume and Programs, in that order.
            return new RemoteControlWidgetOrder(widgets);
        }

        /// <summary>
        /// Covers seven widget types. Any other value throws ArgumentException with the value in
        /// its message, so a new widget type needs a case both here and in TryMap.
        /// </summary>
        private static RemoteControlWidgetTypeStored Map(RemoteControlWidgetType remoteControlWidgetType)
        {
            switch (remoteControlWidgetType)
            {
                case RemoteControlWidgetType.Volume:
                    return RemoteControlWidgetTypeStored.Volume;
                case RemoteControlWidgetType.Sensitivity:
                    return RemoteControlWidgetTypeStored.Sensitivity;
                case RemoteControlWidgetType.SetToDefaults:
                    return RemoteControlWidgetTypeStored.SetToDefaults;
                case RemoteControlWidgetType.Programs:
                    return RemoteControlWidgetTypeStored.Programs;
                case RemoteControlWidgetType.Inputs:
                    return RemoteControlWidgetTypeStored.Inputs;
                case RemoteControlWidgetType.MicrophoneMonitor:
                    return RemoteControlWidgetTypeStored.MicrophoneMonitor;
                case RemoteControlWidgetType.AudioStreaming:
                    return RemoteControlWidgetTypeStored.AudioStreaming;
                default:
                    throw new ArgumentException($"Invalid remote control widget type: {remoteControlWidgetType}.");
            }
        }

        /// <summary>
        /// Mirrors the switch above in the reading direction. It reports unknown stored values
        /// through its return value instead of throwing.
        /// </summary>
        private static bool TryMap(
            RemoteControlWidgetTypeStored remoteControlWidgetTypeStored,
            out RemoteControlWidgetType remoteControlWidgetType)
        {
            switch (remoteControlWidgetTypeStored)
            {
                case RemoteControlWidgetTypeStored.Volume:
                    remoteControlWidgetType = RemoteControlWidgetType.Volume;
                    return true;
                case RemoteControlWidgetTypeStored.Sensitivity:
                    remoteControlWidgetType = RemoteControlWidgetType.Sensitivity;
                    return true;
                case RemoteControlWidgetTypeStored.SetToDefaults:
                    remoteControlWidgetType = RemoteControlWidgetType.SetToDefaults;
                    return true;
                case RemoteControlWidgetTypeStored.Programs:
                    remoteControlWidgetType = RemoteControlWidgetType.Programs;
                    return true;
                case RemoteControlWidgetTypeStored.Inputs:
                    remoteControlWidgetType = RemoteControlWidgetType.Inputs;
                    return true;
                case RemoteControlWidgetTypeStored.MicrophoneMonitor:
                    remoteControlWidgetType = RemoteControlWidgetType.MicrophoneMonitor;
                    return true;
                case RemoteControlWidgetTypeStored.AudioStreaming:
                    remoteControlWidgetType = RemoteControlWidgetType.AudioStreaming;
                    return true;
                default:
                    // Volume is assigned only because an out parameter must be set before
                    // returning. The caller ignores it whenever false is returned.
                    remoteControlWidgetType = RemoteControlWidgetType.Volume;
                    return false;
            }
        }
    }
}
