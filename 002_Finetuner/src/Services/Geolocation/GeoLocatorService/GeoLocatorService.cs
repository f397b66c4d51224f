/*
 * Reads one position fix from the Geolocator plugin and turns its failures into app exceptions
 * with a localized title and message. A null result means no fix was obtained and the failure is
 * not reported to the user. GeolocationService.StoreLocation treats that null as nothing to store.
 */
using Finetuner.Abstractions;
using Finetuner.Exceptions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.Services.Geolocation.GeoLocatorService
{
	public class GeoLocatorService : IGeoLocatorService
	{
		const string notAuthorizedToReceiveLocationString = "The app is not, or no longer, authorized to receive location data: ";
		const string unableToRetrievePositionDataString = "The provider was unable to retrieve any position data: ";
		const string unableToGetLocationString = "Unable to get location: ";

		public async Task<Position> GetCurrentLocation()
		{
			Position position = null;
			var locator = CrossGeolocator.Current;
			var nativePermissions = DependencyService.Get<ILocationPermissions>();

			// A disabled location service fails before the plugin is asked, so there is no timeout
			// wait.
			if (!nativePermissions.IsGpsEnabled()) throw new Exceptions.LocationNotAcquiredException(
				Resource.AppResource.General_LocationServiceOff_error,
				Resource.AppResource.DeviceFinderPage_LocationServicePhone_error);

			try
			{
				locator.DesiredAccuracy = 100;
				// Waits at most 20 seconds; a timeout arrives below as TaskCanceledException.
				position = await locator.GetPositionAsync(TimeSpan.FromSeconds(20), null, true);

			}
			catch (Exception ex)
			{
				switch (ex)
				{
					case GeolocationException geoException:
						switch (geoException.Error)
						{
							// An unavailable position is swallowed and yields null.
							case GeolocationError.PositionUnavailable:
								break;
							case GeolocationError.Unauthorized:
								throw new LocationNotAcquiredException(
									Resource.AppResource.General_DisabledAppPermissionsForLocation_error,
									Resource.AppResource.DeviceFinderPage_AllowLocationApp_error);
							default:
								throw new ArgumentOutOfRangeException();
						}
						break;

					// A timeout is reported as missing GPS signal only when all permissions and
					// settings are in place. Otherwise, and for any exception type not listed,
					// null is returned.
					case TaskCanceledException _:
						if (nativePermissions.AreAllLocationAcquieringConditionsFulfiled()) throw new LocationNotAcquiredException(
							Resource.AppResource.General_NoGPSSignal_title,
							Resource.AppResource.General_NoGPSSignal_error);
						break;
				}

			}

			return position;
		}
	}
}
