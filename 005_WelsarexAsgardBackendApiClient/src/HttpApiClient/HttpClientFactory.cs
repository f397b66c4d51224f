using System;
using System.Net.Http;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.ApiClient.Utils;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	/// <summary>
	/// A Factory for creating REST Api clients
	/// </summary>
	public class HttpClientFactory : IClientFactory
	{
		/// <summary>
		/// Each GetClient call builds a new HttpApiClient, and with it a new HttpClient, over the
		/// same handler argument. Pass disposeHandler false when clients should share that handler.
		/// </summary>
		private readonly Func<IClient> createClient;

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpClientFactory"/> class.
		/// </summary>
		/// <param name="baseUri">The absolute base uri to use for service calls. Must be absolute uri!</param>
		/// <param name="handler">The message handler to be used in every request.</param>
		/// <param name="disposeHandler">False to reuse the handler outside this ClientFactory. True if you want to dispose the handler after the ClientFactory is in finalization</param>
		public HttpClientFactory(string baseUri, HttpMessageHandler handler = null, bool disposeHandler = true)
		{
			if (string.IsNullOrEmpty(baseUri))
				throw new ArgumentException("Value cannot be null or empty.", nameof(baseUri));
			// Normalised here so the value captured by the lambda below already ends in "/".
			if (!(baseUri.EndsWith("/")))
				baseUri += "/";
			createClient = () => new HttpApiClient(baseUri, handler, disposeHandler);
		}


		/// <summary>
		/// Return client which you can do awaiting calls on.
		/// </summary>
		/// <returns>An instance of <see cref="IClient"/></returns>
		public IClient GetClient()
		{
			// Forces a reference to User's assembly before the first client is built.
			Util.EnsureStaticReference<User>();
			return createClient();
		}
	}
}
