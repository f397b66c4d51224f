// Stand-in for Plugin.Permissions' Abstractions namespace, which the app names in a using line only.
namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }
}
