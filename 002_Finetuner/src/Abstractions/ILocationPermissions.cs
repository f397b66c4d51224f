/*
 * Reports GPS state, app location permission, and whether all location-acquiring conditions hold.
 */
namespace Finetuner.Abstractions
{
    public interface ILocationPermissions
    {
        bool AreAllLocationAcquieringConditionsFulfiled();
        bool IsGpsEnabled();
        bool IsLocationPermissionGrantedForApp();
    }
}
