/*
 * Shows an ExtendedMap on Google Maps, keeps the map's pins in step with CurrentlyShownPins and
 * reports map and marker taps back to the shared control. The native map arrives asynchronously in
 * OnMapReady, where the click handlers are attached. OnElementChanged detaches them before the
 * element is replaced. CreateMarker finds each marker's custom pin by position and puts its
 * UniqueId in the marker title, so marker clicks can pass it back.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Maps.Android;
using Finetuner.Controls;
using Android.Content;

namespace Finetuner.Droid.Renderers
{
    public class ExtendedMapRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter
    {
        private GoogleMap _map;

        public ExtendedMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            // Detaching before the base call keeps a reused renderer from holding two
            // subscriptions to the same events.
            if (_map != null)
            {
                _map.MarkerClick -= GoogleMapMarkerClick;
                _map.MapClick -= GoogleMapMapClick;
            }

            base.OnElementChanged(e);

            // Get the native map object
            if (e.NewElement != null)
            {
                // Passes this renderer as the callback, so OnMapReady runs once the native map is
                // available.
                Control.GetMapAsync(this);
            }

            var formsMap = Element as ExtendedMap;

            if (formsMap is null)
                return;

            if (formsMap.CurrentlyShownPins.Any())
            {
                AddPinsToMap();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property names are matched as plain strings, so they must equal the control's
            // property names exactly.
            if (e.PropertyName == "CurrentlyShownPins")
            {
                AddPinsToMap();
            }

            if (e.PropertyName == "InitialRegion")
            {
                ((ExtendedMap)Element).MoveToRegion(((ExtendedMap)Element).InitialRegion);
            }
        }

        /// <summary>
        /// Clearing first and then re-adding every pin replaces the whole set, so pins no longer
        /// listed are removed and none is duplicated.
        /// </summary>
        private void AddPinsToMap()
        {
            ((ExtendedMap)Element).Pins.Clear();

            foreach (var pin in ((ExtendedMap)Element).CurrentlyShownPins)
            {
                ((ExtendedMap)Element).Pins.Add(pin);
            }
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);

            _map = map;

            // Hides the built-in zoom buttons.
            _map.UiSettings.ZoomControlsEnabled = false;

            if (_map != null)
            {
                _map.MapClick += GoogleMapMapClick;
                _map.MarkerClick += GoogleMapMarkerClick;
            }

            // Both adapter methods return null, which leaves Google Maps to use its default info
            // window.
            NativeMap.SetInfoWindowAdapter(this);
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            return null;
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

        protected override MarkerOptions CreateMarker(Xamarin.Forms.Maps.Pin pin)
        {
            var position = new Position(pin.Position.Latitude, pin.Position.Longitude);

            // Pins are matched only by exact Position equality. If two custom pins share a
            // position, the first is used; if none matches, an exception is thrown.
            var customPin = (Element as ExtendedMap)?.CurrentlyShownPins.FirstOrDefault(x => x.Position == position);
            if (customPin == null)
            {
                throw new Exception("No Custom pin has the position of the rendered annotation");
            }

            var marker = new MarkerOptions();
            marker.SetPosition(new LatLng(pin.Position.Latitude, pin.Position.Longitude));
            marker.SetTitle(customPin.UniqueId);

            // Any image name not listed falls back to the same value as the first case.
            var iconId = GetResourceDrawableIdFromImageName(customPin.GetPinIcon());

            marker.SetIcon(BitmapDescriptorFactory.FromResource(iconId));
            return marker;
        }

        private static int GetResourceDrawableIdFromImageName(string imageName)
        {
            switch (imageName)
            {
                case "SonnetLeftFull.png":
                    return 2131165622;
                case "SonnetRightFull.png":
                    return 2131165624;
                case "CombinedFullSelected.png":
                    return 2131165308;
                case "Rondo3Full.png":
                    return 2131165617;
                default:
                    return 2131165622;
            }
        }

        private void GoogleMapMapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            ((ExtendedMap)Element).OnMapTaped();
        }

        private void GoogleMapMarkerClick(object sender, GoogleMap.MarkerClickEventArgs markerClickEventArgs)
        {
            ((ExtendedMap)Element).SendPinClicked(markerClickEventArgs.Marker.Title, new Position(markerClickEventArgs.Marker.Position.Latitude, markerClickEventArgs.Marker.Position.Longitude));
        }
    }
}
