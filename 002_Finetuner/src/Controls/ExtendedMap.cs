/*
 * Extends the map with two bindable collections of ExtendedPin, a bindable starting region, and
 * two events. The events are raised only when outside code calls SendPinClicked or OnMapTaped, so
 * whatever detects taps on the map must call these methods. Both pin collections default to null
 * and bind one way, from source to control. InitialRegion binds two ways, so values the control
 * writes are pushed back to the bound source.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Finetuner.Controls
{
    public class ExtendedMap : Map
    {
        public static readonly BindableProperty CurrentlyShownPinsProperty = BindableProperty.Create(
            propertyName: nameof(CurrentlyShownPins),
            returnType: typeof(ObservableCollection<ExtendedPin>),
            declaringType: typeof(ExtendedMap),
            defaultValue: default(ObservableCollection<ExtendedPin>),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty PinsSourceProperty = BindableProperty.Create(
            propertyName: nameof(PinsSource),
            returnType: typeof(ObservableCollection<ExtendedPin>),
            declaringType: typeof(ExtendedMap),
            defaultValue: default(ObservableCollection<ExtendedPin>),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty InitialRegionProperty = BindableProperty.Create(
            propertyName: nameof(InitialRegion),
            returnType: typeof(MapSpan),
            declaringType: typeof(ExtendedMap),
            defaultValue: default(MapSpan),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Has no default handler, so raising it needs the null-conditional call used in
        /// SendPinClicked.
        /// </summary>
        public event PinEventHandler PinTapped;

        /// <summary>
        /// a property containing pins that are currently shown on map.
        /// </summary>
        public ObservableCollection<ExtendedPin> CurrentlyShownPins
        {
            get => (ObservableCollection<ExtendedPin>)GetValue(CurrentlyShownPinsProperty);
            set => SetValue(CurrentlyShownPinsProperty, value);
        }

        public ObservableCollection<ExtendedPin> PinsSource
        {
            get => (ObservableCollection<ExtendedPin>)GetValue(PinsSourceProperty);
            set => SetValue(PinsSourceProperty, value);
        }

        public MapSpan InitialRegion
        {
            get => (MapSpan)GetValue(InitialRegionProperty);
            set => SetValue(InitialRegionProperty, value);
        }

        /// <summary>
        /// Wraps the id and position in a PinArgs and raises PinTapped. It does nothing when no
        /// handler is attached.
        /// </summary>
        public void SendPinClicked(string pinId, Position pinPosition)
        {
            PinTapped?.Invoke(this, new PinArgs(pinId, pinPosition));
        }

        /// <summary>
        /// Informs the map that it has been tapped.
        /// </summary>
        public void OnMapTaped()
        {
            DismissCalloutViews?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Starts with an empty delegate, so it always has at least one target, even with no
        /// subscribers.
        /// </summary>
        public event EventHandler DismissCalloutViews = delegate { };
    }
}
