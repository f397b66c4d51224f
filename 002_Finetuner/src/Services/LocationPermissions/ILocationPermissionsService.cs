using System;
using System.Threading.Tasks;

namespace Finetuner.Services.LocationPermissions
{
    /// <summary>
    /// Service to ask and check for the allowance of the locations permission.
    /// </summary>
    public interface ILocationPermissionsService
    {
        /// <summary>
        /// Requests the location permissions.
        /// </summary>
        /// <returns>True of the permission were granted, else false.False will be returned in case the user denies a permission.</returns>
        /// <param name="onPermissionDenied">Callback that should be executed when the permission is denied.</param>
        Task<bool> RequestLocationPermissions(Func<Task> onPermissionDenied = null);

        /// <summary>
        /// Is the gps network permission granted.
        /// </summary>
        /// <returns>Returns if the permission were granted.</returns>
        Task<bool> IsLocationPermissionGranted();
    }
}
