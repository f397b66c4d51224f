/*
 * Response helpers used by AsyncRestfulClient. They check the status and turn a failure into an
 * HttpResponseException, trying to parse the body as BackEndError. They also read a successful
 * body as JSON or as bytes.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core.Diagnostics.Loggers;
using Newtonsoft.Json;

namespace Welsarex.Asgard.Backend.ApiClient
{
	public static class HttpResponseMessageExtensions
	{
		public static async Task EnsureSuccessStatusCodeAsync(this HttpResponseMessage response, string uri)
		{
			// Any 2xx status counts as success; it is logged at info level and nothing is read.
			if (response.IsSuccessStatusCode)
			{
				PortableLogger.Info(nameof(ApiClient), "Received {0} from request uri: {1}", response.StatusCode, uri);
				return;
			}
			var content = await response.Content.ReadAsStringAsync();
			BackEndError backEndError = null;
			// Json.NET exceptions are caught. An empty body yields a null BackEndError.
			// A body that is not valid JSON also yields a null BackEndError.
			try
			{
				backEndError = JsonConvert.DeserializeObject<BackEndError>(content);
			}
			catch (JsonException)
			{
				// ignored
			}
			PortableLogger.Error(nameof(ApiClient), $"An error thrown against the call: {response.RequestMessage.Method} {uri}. The backend message: {backEndError?.ErrorMessage}, Content: {content}");
			// The body has already been copied into content, so it can be released before the
			// exception is thrown.
			response.Content?.Dispose();
			throw new HttpResponseException(response.StatusCode, response.ReasonPhrase, content, backEndError);
		}

		public static async Task<T> GetContent<T>(this HttpResponseMessage response)
		{
			var contents = await response.Content.ReadAsStringAsync();
			// The whole body is read as text and then deserialized with the JsonConvert default
			// settings.
			return JsonConvert.DeserializeObject<T>(contents);
		}

		public static async Task<byte[]> GetContentAsByteArray(this HttpResponseMessage response)
		{
			var contents = await response.Content.ReadAsByteArrayAsync();
			return contents;
		}

		public static string ExtractLocation(this HttpResponseMessage msg)
		{
			// Requires the response to carry a Location header.
			return msg.Headers.Location.ToString();
		}
	}
}
