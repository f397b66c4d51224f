/*
 * Mutable stored form of a single widget, holding its stored type and visibility. Equals matches
 * on both properties, and GetHashCode combines the hashes of the same two properties, so instances
 * that compare equal also hash equal.
 */
using System.Diagnostics;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    [DebuggerDisplay("Type = {" + nameof(Type) + "}")]
    public class RemoteControlWidgetStored
    {
        public RemoteControlWidgetTypeStored Type { get; set; }

        public bool IsVisible { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as RemoteControlWidgetStored;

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
    }
}
