using System;
using System.Threading.Tasks;
using Finetuner.Abstractions;
using Welsarex.Core;
using Xamarin.Forms;

namespace Finetuner.Services.LocationPermissions
{
    /// <summary>
    /// Answers from the platform's location permission state; runs onPermissionDenied when the app
    /// has no location permission.
    /// </summary>
    public class LocationPermissionsService : Service, ILocationPermissionsService
    {
        public async Task<bool> RequestLocationPermissions(Func<Task> onPermissionDenied = null)
        {
            var granted = await IsLocationPermissionGranted();
            if (!granted && onPermissionDenied != null)
                await onPermissionDenied();
            return granted;
        }

        public Task<bool> IsLocationPermissionGranted()
        {
            return Task.FromResult(DependencyService.Get<ILocationPermissions>().IsLocationPermissionGrantedForApp());
        }
    }
}
