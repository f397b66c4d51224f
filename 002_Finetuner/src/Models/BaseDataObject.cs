/*
 * Gives derived data objects an INotifyPropertyChanged base: a property setter calls
 * SetObservableProperty, which stores the value, runs an optional callback and raises
 * PropertyChanged with the caller's property name only when the value differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Finetuner.Models
{
    public abstract class BaseDataObject : INotifyPropertyChanged
    {
        protected bool SetObservableProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", System.Action onChanged = null)
        {
            // Setting an equal value, such as 5 over 5, returns false with no callback and no
            // event.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // The callback sees the new field value but runs before listeners are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);

            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName]string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
