/*
 * Immutable value describing one remote control widget by its type and visibility; a widget is
 * visible when the flag is omitted.
 */
using System;
using System.Diagnostics;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    [DebuggerDisplay("Type = {" + nameof(Type) + "}")]
    public class RemoteControlWidget : ICloneable
    {
        public RemoteControlWidgetType Type { get; }

        public bool IsVisible { get; }

        public RemoteControlWidget(RemoteControlWidgetType type, bool isVisible = true)
        {
            Type = type;
            IsVisible = isVisible;
        }

        /// <summary>
        /// Two widgets are equal only when both Type and IsVisible match, so the same type shown
        /// and hidden counts as two different widgets.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as RemoteControlWidget;

            if (other != null)
            {
                return Type == other.Type
                       && IsVisible == other.IsVisible;
            }

            return false;
        }

        public override int GetHashCode()
        {
            var hashCode = -625953978;
            hashCode = hashCode * -1521134295 + Type.GetHashCode();
            hashCode = hashCode * -1521134295 + IsVisible.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// MemberwiseClone copies both property values into a new instance without running the
        /// constructor.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
