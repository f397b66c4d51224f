using System;
using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.Common;

namespace Welsarex.Asgard.Backend.Models.DTO
{
    public class User
    {
        public long Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public long ActivePictureID { get; set; }
        /// <summary>
        /// Nullable: a user may have no date of birth on record.
        /// </summary>
        public DateTime? DateOfBirth { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Unsigned, unlike the long ids and revisions elsewhere; keep the type when copying it.
        /// </summary>
        public ulong DataRevision { get; set; }
        public UserState UserStatus { get; set; }
    }

    /// <summary>
    /// A user together with the permissions one side of a link holds.
    /// </summary>
    public class LinkedUser
    {
        public User User { get; set; }
        /// <summary>
        /// Starts empty, so a link holding no permissions gives an empty list.
        /// </summary>
        public List<PermissionCode> Permissions { get; set; } = new List<PermissionCode>();
    }

    /// <summary>
    /// A user the requester manages (Permissions: the requester's on it) and its managers.
    /// </summary>
    public class ManagedUser : LinkedUser
    {
        /// <summary>
        /// Starts empty; each manager is a LinkedUser with its own permission list.
        /// </summary>
        public List<LinkedUser> Managers { get; set; } = new List<LinkedUser>();
    }

    public class AppUser
    {
        public User User { get; set; }
        public List<ManagedUser> ManagedUsers { get; set; } = new List<ManagedUser>();
    }

    /// <summary>
    /// Only identity and name; address, phone and state are left out.
    /// </summary>
    public class UserSummary
    {
        public long Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
