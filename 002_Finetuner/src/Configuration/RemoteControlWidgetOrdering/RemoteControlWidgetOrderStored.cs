/*
 * Mutable stored form of a widget order. Its Equals compares the Widgets sequences element by
 * element and in order, and throws ArgumentNullException if either Widgets is null, since
 * SequenceEqual rejects null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public class RemoteControlWidgetOrderStored
    {
        public IEnumerable<RemoteControlWidgetStored> Widgets { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as RemoteControlWidgetOrderStored;

            if (other != null)
            {
                return Widgets.SequenceEqual(other.Widgets);
            }

            return false;
        }

        public override int GetHashCode()
        {
	        return -772789326 + EqualityComparer<IEnumerable<RemoteControlWidgetStored>>.Default.GetHashCode(Widgets);
        }
    }
}
