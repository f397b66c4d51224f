/*
 * Base for data-contract models that raise property-changing and property-changed events around
 * field updates made through SetField.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Welsarex.Core.Data
{
    [DataContract]
    public abstract class BaseModel : Service, System.ComponentModel.INotifyPropertyChanged, INotifyPropertyChanging
    {
        public event PropertyChangingEventHandler PropertyChanging;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanging(string propertyName, object newValue)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName, newValue));
        }

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value changes nothing and raises no event; setting a field holding 5 to 5
            // returns false. A null name assigns without raising either event, and the changing
            // event carries the new value before the field takes it.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            if (propertyName != null) OnPropertyChanging(propertyName, value);
            field = value;
            if (propertyName != null) OnPropertyChanged(propertyName);
            return true;
        }
    }
}
