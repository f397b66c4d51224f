/*
 * Exception that carries the status code, reason phrase, raw body and, when it could be parsed,
 * the BackEndError of a failed response.
 */
using System;
using System.Net;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Welsarex.Asgard.Backend.ApiClient
{
	public class HttpResponseException : Exception
	{
		public HttpResponseException(HttpStatusCode statusCode, string reasonPhrase, string content, BackEndError backEndError = null)
		{
			StatusCode = statusCode;
			ReasonPhrase = reasonPhrase;
			Content = content;
			// The base Exception gets no message; this overridden Message property supplies one
			// that starts with the raw body.
			Message = "Response content: " + content;
			BackEndError = backEndError;
		}
		public override string Message { get; }

		public HttpStatusCode StatusCode { get; }
		public string ReasonPhrase { get; set; }
		public string Content { get; set; }
		public BackEndError BackEndError { get; set; }
	}
}
