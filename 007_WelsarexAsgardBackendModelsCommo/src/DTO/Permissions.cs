using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Welsarex.Asgard.Backend.Models.Common;

namespace Welsarex.Asgard.Backend.Models.DTO
{
    /// <summary>
    /// Links UserId to an existing user, by id or by e-mail.
    /// </summary>
    public class LinkToExistingUserRequest
    {
        public long UserId { get; set; }
        public long LinkedUserId { get; set; }
        public string ManagedEmail { get; set; }
        /// <summary>
        /// The only serialized copy of the permission list.
        /// </summary>
        public PermissionCode[] Permissions { get; set; }

        /// <summary>
        /// Alias of Permissions; JsonIgnore keeps the same array from being written twice.
        /// </summary>
        [JsonIgnore]
        public PermissionCode[] RequestedPermissions { get => Permissions; set => Permissions = value; }
    }

    public class LinkToExistingUserResponse
    {
        public long UserId { get; set; }
        public long LinkedUserId { get; set; }
        /// <summary>
        /// Only the response carries GuardianId; the request has no such field.
        /// </summary>
        public long GuardianId { get; set; }
        public long RequesterId { get; set; }
        public DateTime RequestTime { get; set; }
        /// <summary>
        /// Not initialised here, so it may be null after deserialization.
        /// </summary>
        public IEnumerable<PermissionCode> RequestedPermissions { get; set; }
    }

    public class LinkToNewUserRequest
    {
        public long UserId { get; set; }
        public User LinkedUser { get; set; }
    }

    public class LinkToNewUserResponse
    {
        public User User { get; set; }
    }

    /// <summary>
    /// A request sent to UserId, asking rights on LinkedUserId for RequesterId.
    /// </summary>
    public class PermissionRequestResult
    {
        public long UserId { get; set; }
        public long LinkedUserId { get; set; }
        public long RequesterId { get; set; }
        public DateTime RequestTime { get; set; }
        public IEnumerable<PermissionCode> RequestedPermissions { get; set; }
    }

    public class PermissionsRequest
    {
        public long UserId { get; set; }
        public long LinkedUserId { get; set; }
        public long RequesterUserId { get; set; }
        /// <summary>
        /// Starts empty, so a request naming no permissions gives an empty list rather than null.
        /// </summary>
        public IEnumerable<PermissionCode> RequestedPermissions { get; set; } = new List<PermissionCode>();
    }

    public class PermissionsResponse
    {
        public long ResponderUserId { get; set; }
        public long LinkedUserId { get; set; }
        public long RequesterUserId { get; set; }
        /// <summary>
        /// One status per requested permission, rather than the bare codes sent in the request.
        /// </summary>
        public IEnumerable<PermissionStatus> RequestedPermissions { get; set; }
    }
}
