using System.ComponentModel;

namespace Welsarex.Core.Data
{
    /// <summary>
    /// Describes sever feedback on data value change
    /// </summary>
    public class PropertyChangingEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Creates a new event instance
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="newValue"></param>
        public PropertyChangingEventArgs( string propertyName, object newValue ) : base( propertyName )
        {
            // Carries the proposed value alongside the property name of the base change event.
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the current value which can be passed to options in case of error
        /// </summary>
        public object NewValue { get; private set; }
    }
}
