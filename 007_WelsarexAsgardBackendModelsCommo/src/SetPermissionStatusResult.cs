/*
 * Outcomes of setting a permission status, zero meaning nothing changed.
 */
namespace Welsarex.Asgard.Backend.Models.Common
{
    public enum SetPermissionStatusResult
    {
        PermissionsNotChanged = 0,
        PermissionRequestAccepted = 1,
        PermissionsChanged = 2,
        PermissionRequestRejected = 3
    }
}
