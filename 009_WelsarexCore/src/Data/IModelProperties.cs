namespace Welsarex.Core.Data
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// An interface for classes that wish to store values by property name and
    /// maintain support for value change notification of those properties, as
    /// characterised by <seealso cref="INotifyPropertyChanged"/>.
    /// </summary>
    public interface IModelProperties : INotifyPropertyChanged
    {
        /// <summary>Stores the specified value in the specified property, with support
        /// for property change notification and indication of property changing.</summary>
        /// <typeparam name="T">Type of the property to set.</typeparam>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The value to set.</param>
        void SetProperty<T>(string name, T value);

        /// <summary>Gets the stored value of the specified property, where
        /// the type of the property is known at compile time.</summary>
        /// <typeparam name="T">The type of the property to get, stated explicitly.</typeparam>
        /// <param name="name">The name of the proeprty.</param>
        /// <returns>T.</returns>
        T GetProperty<T>(string name);

        /// <summary>Gets a collection of the properties supported by this class.</summary>
        /// <value>The properties.</value>
        IEnumerable<string> Properties { get; }
    }

    /// <summary>
    /// Represents the method that will handle the <see cref="INotifyPropertyChanging.PropertyChanging"/> event raised when a property is changed on a component.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="PropertyChangingEventArgs"/> that contains the event data.</param>
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);

    /// <summary>
    /// Notifies clients that a property is about to change.
    /// </summary>
    public interface INotifyPropertyChanging
    {
        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        event PropertyChangingEventHandler PropertyChanging;
    }
}
