/*
 * Wraps one HttpClient bound to a base address and exposes JSON helpers for GET, POST, PUT and
 * DELETE. Each helper logs the verb and uri and sends the request relative to the base address. It
 * then passes the response to EnsureSuccessStatusCodeAsync, which throws HttpResponseException on
 * a non-success status. Only after that check is the body read with GetContent or
 * GetContentAsByteArray. Headers set through SetHeader are default headers, so they go out with
 * every later request from the same instance. Dispose releases the HttpClient and sets the
 * property to null.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core.Diagnostics.Loggers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Welsarex.Asgard.Backend.ApiClient
{
	internal class AsyncRestfulClient : IAsyncRestfulClient, IDisposable
	{
		private bool disposed;
		protected string BaseAddress;
		protected HttpClient HttpClient { get; set; }
		/// <summary>
		/// Applies to every request; when it is exceeded, HttpClient cancels the call and the
		/// awaiting helper throws a TaskCanceledException.
		/// </summary>
		private readonly TimeSpan requestTimeout = new TimeSpan(0, 0, 15); //Time in seconds
		
		internal AsyncRestfulClient(string baseAddress, HttpMessageHandler handler = null, bool disposeHandler = true)
		{
			if (string.IsNullOrEmpty(baseAddress))
				throw new ArgumentException("Value cannot be null or empty.", "baseAddress");
			if (!baseAddress.EndsWith("/"))
				baseAddress += "/";
			
			BaseAddress = baseAddress;

			// With a supplied handler, disposeHandler decides whether disposing the HttpClient
			// also disposes that handler; otherwise HttpClient creates and owns its own default
			// handler.
			if (handler != null)
			{
				HttpClient = new HttpClient(handler, disposeHandler)
				{
					BaseAddress = new Uri(baseAddress),
					Timeout = requestTimeout
				};
			}
			else
			{
				HttpClient = new HttpClient()
				{
					BaseAddress = new Uri(baseAddress),
					Timeout = requestTimeout
				};
			}
			// Stops the "Expect: 100-continue" header, so POST and PUT bodies are sent at once
			// instead of after an interim server reply.
			HttpClient.DefaultRequestHeaders.ExpectContinue = false;
		}

		/// <summary>
		/// Sets the header.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <param name="replaceExisting">if set to <c>true</c> [replace existing].</param>
		public void SetHeader(string key, string value, bool replaceExisting = true)
		{
			// Remove followed by Add replaces the value. With replaceExisting false, Add keeps any
			// existing values and adds another one under the same key.
			if (replaceExisting)
			{
				HttpClient.DefaultRequestHeaders.Remove(key);
			}
			HttpClient.DefaultRequestHeaders.Add(key, value);
		}
		public virtual async Task<T> Get<T>(string uri)
		{
			PortableLogger.Info(nameof(ApiClient), "Get {0}", uri);
			// The using block disposes the response only after the body has been checked and
			// deserialized.
			using (var response = await HttpClient.GetAsync(uri))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				return await response.GetContent<T>();
			}
		}

		public virtual async Task<byte[]> GetByteArray(string uri)
		{
			PortableLogger.Info(nameof(ApiClient), "Get {0}", uri);
			using (var response = await HttpClient.GetAsync(uri))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				return await response.GetContentAsByteArray();
			}
		}

		public virtual async Task<System.Collections.Generic.IEnumerable<T>> GetAll<T>(string uri)
		{
			PortableLogger.Info(nameof(ApiClient), "Get {0}", uri);
			using (var response = await HttpClient.GetAsync(uri))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				return await response.GetContent<System.Collections.Generic.IEnumerable<T>>();
			}
		}

		/// <summary>
		/// The same type T is used for both the request body and the deserialized reply.
		/// Serialization uses JsonConvert.DefaultSettings, which HttpApiClient sets.
		/// </summary>
		public virtual async Task<T> Post<T>(string uri, T model)
		{
			PortableLogger.Info(nameof(ApiClient), "Post {0}", uri);
			var json = JsonConvert.SerializeObject(model);
			var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
			using (var response = await HttpClient.PostAsync(uri, content))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				var t = await response.GetContent<T>();
				return t;
			}
		}

		public virtual async Task<TReturn> Post<TParam,TReturn>(string uri, TParam model)
		{
			PortableLogger.Info(nameof(ApiClient), "Post {0}", uri);
			var json = JsonConvert.SerializeObject(model);
			var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
			using (var response = await HttpClient.PostAsync(uri, content))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				var t = await response.GetContent<TReturn>();
				return t;
			}
		}

		public virtual async Task<T> Put<T>(string uri, T model)
		{
			PortableLogger.Info(nameof(ApiClient), "Put {0}", uri);
			var json = JsonConvert.SerializeObject(model);
			var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
			using (var response = await HttpClient.PutAsync(uri, content))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				var t = await response.GetContent<T>();
				return t;
			}
		}
		public virtual async Task<TReturn> Put<TParam,TReturn>(string uri, TParam model)
		{
			PortableLogger.Info(nameof(ApiClient), "Put {0}", uri);
			var json = JsonConvert.SerializeObject(model);
			var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
			using (var response = await HttpClient.PutAsync(uri, content))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				var t = await response.GetContent<TReturn>();
				return t;
			}
		}

		/// <summary>
		/// Returns the JSON boolean found in the response body. A non-success status throws from
		/// EnsureSuccessStatusCodeAsync before the body is read.
		/// </summary>
		public virtual async Task<bool> Delete(string uri)
		{
			PortableLogger.Info(nameof(ApiClient), "Delete {0}", uri);
			using (var response = await HttpClient.DeleteAsync(uri))
			{
				await response.EnsureSuccessStatusCodeAsync(uri);
				var successfullyDeleted = await response.GetContent<bool>();
				return successfullyDeleted;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Cleanup runs once and only on the explicit Dispose path; the disposed flag is set
			// inside the guard.
			if (!disposed & disposing)
			{
				if (HttpClient != null)
				{
					var client = HttpClient;
					// The property is cleared before the old instance is disposed, so this object
					// no longer refers to a disposed client.
					HttpClient = null;
					client.Dispose();
				}
				disposed = true;
			}
		}
	}
}
