/*
 * Root client that builds one AsyncRestfulClient and hands that same instance to every area
 * client, so all of them share a single HttpClient, base address and default-header set. Setting
 * ApiKey or UserKey writes the X-Api-Key or X-User-Key default header, which changes the following
 * requests of every area client. The constructor also replaces the process-wide
 * JsonConvert.DefaultSettings, so it affects all Newtonsoft serialization that relies on the
 * defaults, not only this client's calls.
 */
using System;
using System.Net.Http;

using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;

using Newtonsoft.Json;
using Welsarex.Asgard.Backend.ApiClient.Utils;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	public class HttpApiClient : IClient, IKeyHeaderClient, IDeviceHeaderClient
	{
		private IAsyncRestfulClient client;
		private string apiKey;
		private string userKey;
		private string udid;

		internal HttpApiClient(string baseUri, HttpMessageHandler handler = null, bool disposeHandler = true) : this(new AsyncRestfulClient(baseUri, handler, disposeHandler))
		{
			if (string.IsNullOrEmpty(baseUri))
				throw new ArgumentException("Value cannot be null or empty.", "baseUri");
		}


		internal HttpApiClient(IAsyncRestfulClient client)
		{
			// PreserveReferencesHandling.All writes $id/$ref metadata into serialized objects.
			// DateTimeZoneHandling.Utc converts DateTime values to UTC when serializing and
			// deserializing.
			JsonConvert.DefaultSettings = () => new JsonSerializerSettings
			{
				PreserveReferencesHandling = PreserveReferencesHandling.All,
				DateTimeZoneHandling = DateTimeZoneHandling.Utc
			};

			this.client = client;
			User = new HttpUserClient(this.client);
			HardwareKey = new HttpHardwareKeyClient(this.client);
			Device = new HttpDeviceClient(this.client);
			DeviceEncryptionKeys = new HttpDeviceEncryptionKeyClient(this.client);
			App = new HttpAppClient(this.client);
			UserApp = new HttpUserAppClient(this.client);
			MedicalDevice = new HttpMedicalDeviceClient(this.client);
			Notifications = new HttpNotificationsClient(this.client);
			Resources = new HttpResourcesClient(this.client);
			Firmware = new HttpFirmwareClient(this.client);
			Goals = new HttpGoalsClient(this.client);
			DataDecryption = new HttpDataDecryptionClient(this.client);
		}

		public IUserClient User { get; }
		public IHardwareKeyClient HardwareKey { get; }
		public IDeviceEncryptionKeyClient DeviceEncryptionKeys { get; }
		public IDeviceClient Device { get; }
		public IAppClient App { get; }
		public IUserAppClient UserApp { get; }
		public IMedicalDeviceClient MedicalDevice { get; }
		public INotificationsClient Notifications { get; }
		public IResourcesClient Resources { get; }
		public IFirmwareClient Firmware { get; }
		public IGoalsClient Goals { get; }

		public IDataDecryptionClient DataDecryption { get; }

		public string ApiKey
		{
			get => apiKey;
			set
			{
				apiKey = value;
				// Replaces any earlier value, because SetHeader's replaceExisting defaults to
				// true.
				client.SetHeader("X-Api-Key", value);
			}
		}

		public string UserKey
		{
			get => userKey;
			set
			{
				userKey = value;
				client.SetHeader("X-User-Key", value);
			}
		}

		public string Udid
		{
			get => udid;
			set
			{
				udid = value;
				// The value is forwarded only to the User client; the other area clients keep
				// their own Udid.
				User.Udid = udid;
			}
		}
	}
}
