/*
 * States of a user's permission; GRANTED is an alias of Granted, value 1.
 */
namespace Welsarex.Asgard.Backend.Models.Common
{
    public enum UserPermissionStatus
    {
        Requested = 0,
        Granted = 1,
        Rejected = 2,
        NotGranted = 3,
        REVOKED = 4,
        GRANTED = Granted
    }
}
