/*
 * Reports location permission as granted in every case: the request and the status check each
 * return an already completed task holding true, and the denial callback is never invoked.
 */
using System;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Plugin.Permissions.Abstractions;

namespace Finetuner.Services.LocationPermissions
{
    public class DemoPermissionsService : Service, ILocationPermissionsService
    {
        public DemoPermissionsService()
        { }

        public Task<bool> RequestLocationPermissions(Func<Task> onPermissionDenied = default)
        {
            return Task.FromResult(true);
        }

        public Task<bool> IsLocationPermissionGranted()
        {
            return Task.FromResult(true);
        }
    }
}
