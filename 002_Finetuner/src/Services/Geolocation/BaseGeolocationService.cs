/*
 * Lets subclasses broadcast a MessagingCenter message with this service as its sender.
 */
using Welsarex.Core;
using Xamarin.Forms;

namespace Finetuner.Services.Geolocation
{
	public abstract class BaseGeolocationService : Service
	{
		public void NotifyLocationStored()
		{
			MessagingCenter.Send(this, string.Empty);
		}
	}
}
