/*
 * Pairs one permission code with its status for a user.
 */
namespace Welsarex.Asgard.Backend.Models.Common
{
    public class PermissionStatus
    {
        /// <summary>
        /// The parameterless constructor leaves the code at zero, which names no permission, and
        /// Status at Requested.
        /// </summary>
        public PermissionStatus()
        {

        }

        public PermissionStatus(
            PermissionCode permissionCode,
            UserPermissionStatus status)
        {
            this.PermissionCode = permissionCode;
            this.Status = status;
        }

        public PermissionCode PermissionCode { get; set; }
        public UserPermissionStatus Status { get; set; }
    }
}
