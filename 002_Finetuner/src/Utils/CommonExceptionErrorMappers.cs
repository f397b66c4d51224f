/*
 * Shared, prebuilt exception-to-message mappers. GlobalMapper only supplies a generic error.
 * BluetoothLeMapper adds a Bluetooth case and otherwise defers to GlobalMapper. BackendMapper has
 * its own server-not-reachable default plus per-type cases.
 */
using Finetuner.Resource;
using Welsarex.Asgard.Backend.ApiClient;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using System;
using System.Net.Http;
using Finetuner.Services.DataStorage.RestService;

namespace Finetuner.Utils
{
  public static class CommonExceptionErrorMappers
  {
    public static ExceptionErrorMapper GlobalMapper = ExceptionErrorMapperBuilder
      .New(AppResource.General_Error_error, AppResource.General_Failed_error)
      .Build();

    /// <summary>
    /// Static initializers run in textual order, so GlobalMapper must be declared above this field
    /// or it would still be null when passed in.
    /// </summary>
    public static ExceptionErrorMapper BluetoothLeMapper = ExceptionErrorMapperBuilder
      .New(GlobalMapper)
      .AddExceptionHandler<BluetoothLeAdapterException>(AppResource.General_NoBluetooth_error, AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt)
      .Build();

    /// <summary>
    /// The mapper matches exact runtime types only. ArgumentNullException therefore needs its own
    /// entry even though it derives from ArgumentException, and any unlisted subclass falls to the
    /// default.
    /// </summary>
    public static ExceptionErrorMapper BackendMapper = ExceptionErrorMapperBuilder
      .New(AppResource.General_Error_error, AppResource.General_ServerNotreachable_error)
      .AddExceptionHandler<ArgumentException>(AppResource.General_Error_error, AppResource.General_RequestToServerFailed_error)
      .AddExceptionHandler<ArgumentNullException>(AppResource.General_Error_error, AppResource.General_RequestToServerFailed_error)
      .AddExceptionHandler<HttpRequestException>(AppResource.General_NoInternet_error, AppResource.General_ConnectInternet_error)
      .AddExceptionHandler<HttpResponseException>(AppResource.General_Error_error, AppResource.General_RequestToServerFailed_error)
      .AddExceptionHandler<NoInternetException>(AppResource.General_NoInternet_error, AppResource.General_ConnectInternet_error)
      .Build();
  }
}
