/*
 * Client-side model of a user and of the users they manage or are managed by, built from backend
 * DTOs and converted back. The graph constructor walks ManagedUser records and links each pair
 * through Managers and ManagedUsers. It records a Permission on each side whose UserId names the
 * other user. Static helpers translate between permission code lists, PermissionStatus tables and
 * Role values. AddManaged and AddManager extend the graph later with the same two-sided
 * bookkeeping, and Update, Clone and ToBackendUser copy state between instances.
 */
using System;
using System.Linq;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Finetuner.Configuration.CommunicationInterface;
using Newtonsoft.Json;

namespace Finetuner.Models
{
    public class FinetunerUser : BaseDataObject, ICloneable
    {
        private string picture = "iconUser.png";
        private long activePictureId;

        private string email;
        private long id;
        private string firstName = string.Empty;
        private string lastName = string.Empty;
        private DateTime? dateOfBirth;
        /// <summary>
        /// Keyed by user id, so every id looked up through GetFinetunerUser gets one shared object
        /// within a construction; this instance itself is never stored in it.
        /// </summary>
        private readonly Dictionary<long, FinetunerUser> FinetunerUsers = new Dictionary<long, FinetunerUser>();

        private string street = "";

        private string city = string.Empty;
        private string postalCode = string.Empty;
        private string region = string.Empty;
        private string country = string.Empty;
        private string phoneNumber = string.Empty;

        public HashSet<Permission> Permissions { get; set; } = new HashSet<Permission>();

        public FinetunerUser()
        {
        }

        /// <summary>
        /// Null address and phone strings become empty strings, while Email, names and DateOfBirth
        /// are copied as given.
        /// </summary>
        public FinetunerUser(User usr)
        {
            Id = usr.Id;
            Email = usr.Email;
            FirstName = usr.FirstName;
            LastName = usr.LastName;
            ActivePictureId = usr.ActivePictureID;
            DateOfBirth = usr.DateOfBirth;
            Street = usr.Street ?? string.Empty;
            City = usr.City ?? string.Empty;
            Region = usr.Region ?? string.Empty;
            PostalCode = usr.PostalCode ?? string.Empty;
            Country = usr.Country ?? string.Empty;
            PhoneNumber = usr.PhoneNumber ?? string.Empty;
            DataRevision = usr.DataRevision;
            UserStatus = usr.UserStatus;
        }

        private FinetunerUser GetFinetunerUser(User user)
        {
            // Lookup-or-create: the first DTO seen for an id builds the object, and later calls
            // for that id return it even if their DTO differs.
            if (!FinetunerUsers.TryGetValue(user.Id, out var fuser))
            {
                fuser = new FinetunerUser(user);
                FinetunerUsers.Add(user.Id, fuser);
            }

            return fuser;
        }

        /// <summary>
        /// The this(user) call runs first, so Id is set before the loops compare against it; a null
        /// managedUsers leaves a plain copy. Example: a record for user 2 with manager 3 holding
        /// ManageAssignments. Users 2 and 3 come from the cache, and 2 gets 3 in Managers plus a
        /// Managed permission for 3. User 3 gets 2 in ManagedUsers plus a Controller permission for
        /// 2, and this instance then lists 2 and gets a permission for it.
        /// </summary>
        public FinetunerUser(IEnumerable<ManagedUser> managedUsers, User user) : this(user)
        {
            if (managedUsers != null)
                foreach (var m in managedUsers)
                {
                    // A record about this user itself updates this instance; any other user comes
                    // from the cache.
                    var managed = m.User.Id == user.Id ? this : GetFinetunerUser(m.User);
                    foreach (var manager in m.Managers)
                    {
                        // Only this user listed as its own manager is skipped; every other pairing
                        // is linked.
                        if (manager.User.Id == Id && managed.id == Id)
                        {
                        }
                        else
                        {
                            var mg = GetFinetunerUser(manager.User);
                            managed.Managers.Add(mg);

                            managed.Permissions.Add(new Permission
                            {
                                Role = Role.Managed,
                                UserId = mg.Id,
                                PermissionCodes = new List<PermissionCode>(manager.Permissions)
                            });

                            // Keeps a manager from listing the same managed user twice or listing
                            // itself; the Managers and permission adds around it carry no such
                            // check.
                            if (!mg.ManagedUsers.Contains(managed) && mg.Id != managed.id)
                            {
                                mg.ManagedUsers.Add(managed);
                            }

                            // The manager's side stores the role derived from the codes, e.g.
                            // IsUserAdministrator gives Administrator, while the managed side
                            // always records Role.Managed.
                            mg.Permissions.Add(new Permission
                            {
                                Role = PermissionsToRole(manager.Permissions),
                                UserId = managed.Id,
                                PermissionCodes = new List<PermissionCode>(manager.Permissions)
                            });
                        }
                    }

                    // This user's own record is not added to its ManagedUsers, yet the permission
                    // below is still recorded with its own id as UserId.
                    if (managed.Id != Id)
                        ManagedUsers.Add(managed);

                    Permissions.Add(new Permission
                    {
                        Role = PermissionsToRole(m.Permissions),
                        UserId = managed.Id,
                        PermissionCodes = new List<PermissionCode>(m.Permissions)
                    });
                }
        }

        public long ActivePictureId
        {
            get => activePictureId;
            set => SetObservableProperty(ref activePictureId, value, nameof(ActivePictureId));
        }

        public string Picture
        {
            get => picture;
            set => SetObservableProperty(ref picture, value, nameof(Picture));
        }

        public string Email
        {
            get => email;
            set => SetObservableProperty(ref email, value, nameof(Email));
        }

        public long Id
        {
            get => id;
            set
            {
                // The old id is captured first so that permissions pointing at it can be
                // retargeted. Example: an instance from the parameterless constructor has id 0,
                // and setting Id to 42 rewrites each of its own Permissions whose UserId is 0 to
                // 42. Other users' entries are untouched.
                var oldvalue = id;
                SetObservableProperty(ref id, value, nameof(Id));
                var linqResult = Permissions?.Where(perm => perm.UserId == oldvalue);
                if (linqResult != null)
                    if (linqResult.Any())
                        foreach (var perm in linqResult)
                            perm.UserId = value;
            }
        }

        public string FirstName
        {
            get => firstName;
            set => SetObservableProperty(ref firstName, value, nameof(FirstName));
        }

        public string LastName
        {
            get => lastName;
            set => SetObservableProperty(ref lastName, value, nameof(LastName));
        }

        /// <summary>
        /// Nulls count as empty and Trim drops the joining space, so a first name alone gives just
        /// that name, and two nulls give an empty string.
        /// </summary>
        public string FullName => $"{FirstName ?? ""} {LastName ?? ""}".Trim();

        public DateTime? DateOfBirth
        {
            get => dateOfBirth;
            set => SetObservableProperty(ref dateOfBirth, value, nameof(DateOfBirth));
        }

        public string Street
        {
            get => street;
            set => SetObservableProperty(ref street, value, nameof(Street));
        }

        public string City
        {
            get => city;
            set => SetObservableProperty(ref city, value, nameof(City));
        }

        public string PostalCode
        {
            get => postalCode;
            set => SetObservableProperty(ref postalCode, value, nameof(PostalCode));
        }

        public string Region
        {
            get => region;
            set => SetObservableProperty(ref region, value, nameof(Region));
        }

        public string Country
        {
            get => country;
            set => SetObservableProperty(ref country, value, nameof(Country));
        }

        public string PhoneNumber
        {
            get => phoneNumber;
            set => SetObservableProperty(ref phoneNumber, value, nameof(PhoneNumber));
        }

        public ulong DataRevision { get; set; }
        public UserState UserStatus { get; set; }

        private string accessToken = string.Empty;

        public string AccessToken
        {
            get => accessToken;
            set => SetObservableProperty(ref accessToken, value, nameof(AccessToken));
        }

        private MedicalDevice audioLink;

        public MedicalDevice AudioLink
        {
            get => audioLink;
            set => SetObservableProperty(ref audioLink, value, nameof(AudioLink));
        }

        private ObservableCollection<MedicalDevice> medicalDevices = new ObservableCollection<MedicalDevice>();

        public ObservableCollection<MedicalDevice> MedicalDevices
        {
            get => medicalDevices;
            set => SetObservableProperty(ref medicalDevices, value, nameof(MedicalDevices));
        }

        private ObservableCollection<FinetunerUser> managedUsers = new ObservableCollection<FinetunerUser>();

        public ObservableCollection<FinetunerUser> ManagedUsers
        {
            get => managedUsers;
            set => SetObservableProperty(ref managedUsers, value, nameof(ManagedUsers));
        }

        private ObservableCollection<FinetunerUser> managers = new ObservableCollection<FinetunerUser>();

        public ObservableCollection<FinetunerUser> Managers
        {
            get => managers;
            set => SetObservableProperty(ref managers, value, nameof(Managers));
        }

        /// <summary>
        /// ToList snapshots the collection at call time, and the filter runs lazily over that
        /// snapshot when enumerated. A null MedicalDevices yields an empty list.
        /// </summary>
        public IEnumerable<MedicalDevice> GetProcessors(CommunicationInterface communicationInterface)
            => MedicalDevices?.ToList().Where(d => d.Type == Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.Processor && d.CommunicationInterfaces.HasFlag(communicationInterface)) ?? new List<MedicalDevice>();

        /// <summary>
        /// The managed side's Managers entry and Managed permission are added on every call. The
        /// ManagedUsers entry and this user's permission are added only when no user with that id
        /// is listed yet. The stored role round-trips through the codes, so Controller and
        /// Administrator stay as given and any other role becomes Observer.
        /// </summary>
        public void AddManaged(FinetunerUser managed, Role role)
        {
            managed.Managers.Add(this);

            managed.Permissions.Add(new Permission
            {
                Role = Role.Managed,
                UserId = Id,
                PermissionCodes = new List<PermissionCode>(RoleToPermissionCodes(role))
            });

            var user = ManagedUsers.FirstOrDefault(man => man.Id == managed.Id);
            if (user == null)
            {
                ManagedUsers.Add(managed);

                Permissions.Add(new Permission
                {
                    Role = PermissionsToRole(RoleToPermissionCodes(role)),
                    UserId = managed.Id,
                    PermissionCodes = new List<PermissionCode>(RoleToPermissionCodes(role))
                });
            }
        }

        /// <summary>
        /// Mirror of AddManaged from the managed user's side; here the manager's permission keeps
        /// role exactly as passed instead of round-tripping it through permission codes.
        /// </summary>
        public void AddManager(FinetunerUser manager, Role role)
        {
            Managers.Add(manager);

            Permissions.Add(new Permission
            {
                Role = Role.Managed,
                UserId = manager.Id,
                PermissionCodes = new List<PermissionCode>(RoleToPermissionCodes(role))
            });

            var user = manager.ManagedUsers.FirstOrDefault(man => man.Id == this.Id);
            if (user == null)
            {
                manager.ManagedUsers.Add(this);

                manager.Permissions.Add(new Permission
                {
                    Role = role,
                    UserId = Id,
                    PermissionCodes = new List<PermissionCode>(RoleToPermissionCodes(role))
                });
            }
        }

        /// <summary>
        /// Either administrator code wins, then ManageAssignments, else Observer. Example:
        /// ManageAssignments with IsDataAdministrator gives Administrator, and an empty list gives
        /// Observer. The sequence must be non-null for ToList.
        /// </summary>
        public static Role PermissionsToRole(IEnumerable<PermissionCode> backendPermissions)
        {
            var codes = backendPermissions.ToList();
            if (codes.Contains(PermissionCode.IsUserAdministrator) || codes.Contains(PermissionCode.IsDataAdministrator))
                return Role.Administrator;

            if (codes.Contains(PermissionCode.ManageAssignments))
                return Role.Controller;

            return Role.Observer;
        }

        /// <summary>
        /// Every role gets the same thirteen codes in fixed order, each Granted or NotGranted.
        /// Administrator grants all but ManageAssignments, and Controller grants all but the two
        /// administrator codes. Any other role grants only the four Term codes, which every role
        /// receives.
        /// </summary>
        public static IEnumerable<PermissionStatus> RoleToPermissions(Role role)
        {
            var perms = new List<PermissionStatus>();
            var adminPerms = role == Role.Administrator ? UserPermissionStatus.Granted : UserPermissionStatus.NotGranted;

            perms.Add(new PermissionStatus(PermissionCode.IsUserAdministrator, adminPerms));
            perms.Add(new PermissionStatus(PermissionCode.IsDataAdministrator, adminPerms));

            var managePerms = role == Role.Controller ? UserPermissionStatus.Granted : UserPermissionStatus.NotGranted;
            perms.Add(new PermissionStatus(PermissionCode.ManageAssignments, managePerms));

            var itemPerms = role == Role.Administrator || role == Role.Controller ? UserPermissionStatus.Granted : UserPermissionStatus.NotGranted;

            perms.Add(new PermissionStatus(PermissionCode.UpdateMasterdata, itemPerms));
            perms.Add(new PermissionStatus(PermissionCode.CreateAssignment, itemPerms));
            perms.Add(new PermissionStatus(PermissionCode.UpdateAssignment, itemPerms));
            perms.Add(new PermissionStatus(PermissionCode.DeleteAssignment, itemPerms));
            perms.Add(new PermissionStatus(PermissionCode.TriggerAssignment, itemPerms));
            perms.Add(new PermissionStatus(PermissionCode.ReadAssignment, itemPerms));

            perms.Add(new PermissionStatus(PermissionCode.UpdateMasterdataTerm, UserPermissionStatus.Granted));
            perms.Add(new PermissionStatus(PermissionCode.CreateAssignmentTerm, UserPermissionStatus.Granted));
            perms.Add(new PermissionStatus(PermissionCode.DeleteAssignmentTerm, UserPermissionStatus.Granted));
            perms.Add(new PermissionStatus(PermissionCode.TriggerAssignmentTerm, UserPermissionStatus.Granted));

            return perms;
        }

        /// <summary>
        /// Lists only granted codes, consistent with RoleToPermissions: twelve for Administrator,
        /// eleven for Controller, the four Term codes otherwise.
        /// </summary>
        public static IEnumerable<PermissionCode> RoleToPermissionCodes(Role role)
        {
            var perms = new List<PermissionCode>();

            if (role == Role.Administrator)
            {
                perms.Add(PermissionCode.IsUserAdministrator);
                perms.Add(PermissionCode.IsDataAdministrator);
            }

            if (role == Role.Administrator || role == Role.Controller)
            {
                perms.Add(PermissionCode.UpdateMasterdata);
                perms.Add(PermissionCode.CreateAssignment);
                perms.Add(PermissionCode.UpdateAssignment);
                perms.Add(PermissionCode.DeleteAssignment);
                perms.Add(PermissionCode.TriggerAssignment);
                perms.Add(PermissionCode.ReadAssignment);
            }

            if (role == Role.Controller)
            {
                perms.Add(PermissionCode.ManageAssignments);
            }

            perms.Add(PermissionCode.UpdateMasterdataTerm);
            perms.Add(PermissionCode.CreateAssignmentTerm);
            perms.Add(PermissionCode.DeleteAssignmentTerm);
            perms.Add(PermissionCode.TriggerAssignmentTerm);

            return perms;
        }

        /// <summary>
        /// Copies only scalar profile fields; Picture, AccessToken, devices, relations and
        /// permissions are not sent.
        /// </summary>
        public Welsarex.Asgard.Backend.Models.DTO.User ToBackendUser()
        {
            var user = new Welsarex.Asgard.Backend.Models.DTO.User
            {
                Id = id,
                Email = Email,
                FirstName = FirstName,
                LastName = LastName,
                ActivePictureID = ActivePictureId,
                DateOfBirth = DateOfBirth,
                Street = Street,
                City = City,
                Region = Region,
                PostalCode = PostalCode,
                Country = Country,
                PhoneNumber = PhoneNumber,
                UserStatus = UserStatus,
                DataRevision = DataRevision
            };
            return user;
        }

        /// <summary>
        /// Id goes first through its setter, so permissions pointing at the old id are retargeted.
        /// The three collections are taken by reference and then shared with user. Picture,
        /// ActivePictureId, AccessToken, AudioLink and Permissions keep their current values.
        /// </summary>
        public void Update(FinetunerUser user)
        {
            Id = user.Id;
            Email = user.Email;
            FirstName = user.FirstName;
            LastName = user.LastName;
            DateOfBirth = user.DateOfBirth;
            Street = user.Street;
            City = user.City;
            Region = user.Region;
            PostalCode = user.PostalCode;
            Country = user.Country;
            PhoneNumber = user.PhoneNumber;
            UserStatus = user.UserStatus;
            DataRevision = user.DataRevision;
            MedicalDevices = user.MedicalDevices;
            ManagedUsers = user.ManagedUsers;
            Managers = user.Managers;
        }

        public override string ToString()
        {
            return $"[{AccessToken}][{FirstName}][{LastName}]";
        }

        /// <summary>
        /// Email, AccessToken and Id must all match, so the same user with a different token
        /// compares unequal; this overload does not override object.Equals.
        /// </summary>
        public bool Equals(FinetunerUser other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return Email == other.Email &&
                   AccessToken == other.AccessToken &&
                   Id == other.Id;
        }

        /// <summary>
        /// The three collections are replaced with new ones holding the same elements, so list
        /// changes on the clone leave the original's lists alone; Permissions and the cache stay
        /// shared.
        /// </summary>
        public object Clone()
        {
            var clonedObject = (FinetunerUser)MemberwiseClone();
            clonedObject.ManagedUsers = new ObservableCollection<FinetunerUser>(ManagedUsers);
            clonedObject.Managers = new ObservableCollection<FinetunerUser>(Managers);
            clonedObject.MedicalDevices = new ObservableCollection<MedicalDevice>(MedicalDevices);
            return clonedObject;
        }
    }
}
