/*
 * Extension that turns an exception into a localized title and message for backend calls. Argument
 * errors and HttpResponseException give the request-failed text. HttpRequestException gives the
 * no-internet text. Any other exception, including null, gives server-not-reachable.
 */
using Finetuner.Resource;
using Welsarex.Asgard.Backend.ApiClient;
using System;
using System.Net.Http;

namespace Finetuner.Utils
{
  public static class BackendExceptions
  {
    public static void GetErrorTitleAndMessage(this Exception exception, out string title, out string message)
    {
      // These are is checks, so derived types such as ArgumentOutOfRangeException also land in
      // this branch.
      if (exception is ArgumentNullException || exception is ArgumentException)
      {
        title = AppResource.General_Error_error;
        message = AppResource.General_RequestToServerFailed_error;
      }
      else if (exception is HttpRequestException)
      {
        title = AppResource.General_NoInternet_error;
        message = AppResource.General_ConnectInternet_error;
      }
      else if (exception is HttpResponseException)
      {
        title = AppResource.General_Error_error;
        message = AppResource.General_RequestToServerFailed_error;
      }
      else
      {
        title = AppResource.General_Error_error;
        message = AppResource.General_ServerNotreachable_error;
      }
    }
  }
}
