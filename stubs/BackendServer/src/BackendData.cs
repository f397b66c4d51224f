// Stand-in for the product backend (which can't be had): the data it keeps, in memory only, and the work behind each route.
using System.IO.Compression;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.DTO.Feedback;
using Welsarex.Asgard.Backend.Models.DTO.Goals;
using N = Welsarex.Asgard.Backend.Models.Notifications;
using static Welsarex.Asgard.Backend.Models.Common.BackEndErrorCode;

namespace Finetuner.BackendReplacement
{
    public class ApiError : Exception
    {
        public ApiError(BackEndErrorCode code, string message) : base(message) { Code = code; }
        public BackEndErrorCode Code { get; }
        public int Status => Code switch
        {
            NotFound => 404, UserWithEmailExists => 409, ServerError => 500,
            Unauthorized or MissingMandatoryUserData or MissingMandatoryUserPolicies => 403,
            InvalidUserkey or MissingApiKey or InvalidApikey => 401,
            _ => 400
        };
    }

    class Link { public long Manager, Managed; public List<PermissionCode> Permissions; }
    class PendingRequest { public long Recipient, Linked, Requester; public DateTime Time; public List<PermissionCode> Permissions; }

    public class BackendData
    {
        public const long AppId = 1, AppVersionId = 3;
        public const string AppName = "AudioKey";
        // What the app reads as its Administrator role (FinetunerUser.RoleToPermissionCodes) and the device-control codes: a user's own, and a creator's.
        static readonly PermissionCode[] OwnPermissions = { PermissionCode.IsUserAdministrator, PermissionCode.IsDataAdministrator, PermissionCode.UpdateMasterdata,
            PermissionCode.CreateAssignment, PermissionCode.UpdateAssignment, PermissionCode.DeleteAssignment, PermissionCode.TriggerAssignment, PermissionCode.ReadAssignment,
            PermissionCode.UpdateMasterdataTerm, PermissionCode.CreateAssignmentTerm, PermissionCode.DeleteAssignmentTerm, PermissionCode.TriggerAssignmentTerm,
            PermissionCode.CanChangeVolume, PermissionCode.CanChangeSensitivity, PermissionCode.CanChangeProgram, PermissionCode.CanChangeMicMonitorMode,
            PermissionCode.CanChangeInput, PermissionCode.CanUseAudioStreaming };
        static readonly PermissionCode[] CreatorPermissions = new[] { PermissionCode.Creator, PermissionCode.ManageUserPermissions, PermissionCode.EditUserData,
            PermissionCode.ReadUserData, PermissionCode.AllowView, PermissionCode.AllowModify, PermissionCode.RemoteProcessorControl }.Concat(OwnPermissions).ToArray();
        // The catalogue: policies (resource id = policy id) and links. Texts are kept in English only.
        static readonly Policy[] Policies =
        {
            new Policy { Id = 1, Name = "Terms and Conditions", IsMandatory = true },
            new Policy { Id = 2, Name = "General Privacy Policy", IsMandatory = true },
            new Policy { Id = 3, Name = "Application Usage Data" },
            new Policy { Id = 4, Name = "Audio Processor Usage Data" },
        };
        static readonly string[] Links = { "General Website", "General Information Website", "Support Website", "Support Website Rehabilitation",
            "FAQs Website", "Community Page Website", "Clinic Finder Website", "Facebook Website", "Youtube Website", "Twitter Website", "Blog Website", "HearPeers Website" };

        long lastId = 100;
        readonly Dictionary<long, User> users = new();
        readonly HashSet<long> accounts = new();
        readonly List<Link> links = new();
        readonly List<PendingRequest> requests = new();
        readonly Dictionary<long, string> pictures = new();
        readonly Dictionary<long, long> devicePictures = new();
        readonly Dictionary<long, MedicalDevice> medicalDevices = new();
        readonly List<(long User, string Data)> medicalData = new();
        readonly List<FeedbackItem> feedback = new();
        readonly Dictionary<long, Device> devices = new();
        readonly List<(long User, long Device)> userDevices = new();
        readonly Dictionary<long, DeviceLocation> locations = new();
        readonly Dictionary<long, DataLoggingGoal> goals = new();
        readonly Dictionary<long, Notification> notifications = new();
        readonly Dictionary<(long User, long Policy), PolicyAcceptanceState> policyStates = new();
        readonly Dictionary<long, UserApplicationConfiguration> userApps = new();
        readonly Dictionary<long, Installation> installations = new();

        long NewId() => ++lastId;
        static ApiError Missing(string what) => new ApiError(NotFound, what + " not found");
        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        static T Find<T>(Dictionary<long, T> set, long id, string what) => set.TryGetValue(id, out var v) ? v : throw Missing($"{what} {id}");

        // ---- users, access and state
        public bool HasUser(long id) => users.ContainsKey(id);
        User FindUser(long id) => Find(users, id, "User");
        string Name(long id) => users.TryGetValue(id, out var u) ? $"{u.FirstName} {u.LastName}".Trim() : "";
        bool Manages(long manager, long managed) => links.Any(l => l.Manager == manager && l.Managed == managed);
        IEnumerable<long> Managers(long userId) => links.Where(l => l.Managed == userId).Select(l => l.Manager);

        public User Access(long me, long userId)
        {
            var user = FindUser(userId);
            if (me != userId && !Manages(me, userId))
                throw new ApiError(Unauthorized, $"User {me} may not act for user {userId}");
            return user;
        }

        PolicyAcceptanceState PolicyState(long user, long policy) => policyStates.GetValueOrDefault((user, policy), PolicyAcceptanceState.Unaccepted);

        // Account holders accept the mandatory policies first, then give a first name and a country (the app's missing-data page leaves the last name optional).
        void Restate(User u) => u.UserStatus =
            accounts.Contains(u.Id) && Policies.Any(p => p.IsMandatory && PolicyState(u.Id, p.Id) != PolicyAcceptanceState.Accepted) ? UserState.MissingPolicies
            : string.IsNullOrWhiteSpace(u.FirstName) || accounts.Contains(u.Id) && string.IsNullOrWhiteSpace(u.Country) ? UserState.MissingData
            : UserState.Enabled;

        // The access token the sign-in stand-in hands out is the user's e-mail address.
        public (User User, Device Device) SignIn(LoginRequest r)
        {
            var email = r.AccessToken?.Trim();
            if (string.IsNullOrEmpty(email) || email.Count(ch => ch == '@') != 1 || email.Any(char.IsWhiteSpace))
                throw new ApiError(Unauthorized, "Access token not accepted");
            if (string.IsNullOrEmpty(r.Udid)) throw new ApiError(InvalidArgument, "Udid missing");
            var user = users.Values.FirstOrDefault(u => Same(u.Email, email));
            if (user == null) users.Add((user = new User { Id = NewId(), Email = email, FirstName = "", LastName = "", DataRevision = 1 }).Id, user);
            accounts.Add(user.Id);
            Restate(user);
            var device = devices.Values.FirstOrDefault(d => d.Udid == r.Udid);
            if (device == null) devices.Add((device = new Device { Id = NewId(), Udid = r.Udid, Name = r.Udid }).Id, device);
            device.PushNotificationToken = r.PushNotificationToken;
            if (!userDevices.Contains((user.Id, device.Id))) userDevices.Add((user.Id, device.Id));
            UserApp(user.Id, AppId);
            return (user, device);
        }

        public LoginResult LoginResult(User user, string accessKey, string publicKey) => new LoginResult
        {
            AccessKey = accessKey, PublicSigningKey = publicKey,
            AppUser = new AppUser { User = user, ManagedUsers = ManagedUsers(user.Id) },
            PolicyStates = PolicyStates(user.Id), Resources = Resources(null, true)
        };

        public bool SignOut(long me, LogoutRequest r)
        {
            var user = r.UserId > 0 ? FindUser(r.UserId) : users.Values.FirstOrDefault(u => Same(u.Email, r.Email)) ?? throw Missing("User " + r.Email);
            if (user.Id != me) throw new ApiError(Unauthorized, "Only the signed-in user can sign out");
            var device = devices.Values.FirstOrDefault(d => d.Udid == r.Udid);
            if (device == null) return false;
            device.PushNotificationToken = null;
            return userDevices.Remove((user.Id, device.Id));
        }

        public bool PasswordReset(string email) => users.Values.Any(u => accounts.Contains(u.Id) && Same(u.Email, email));

        public User UpdateUser(long me, long id, User body)
        {
            var u = Access(me, id);
            if (!string.IsNullOrEmpty(body.Email) && !Same(body.Email, u.Email))
            {
                if (users.Values.Any(o => Same(o.Email, body.Email))) throw new ApiError(UserWithEmailExists, body.Email + " is taken");
                u.Email = body.Email;
            }
            (u.FirstName, u.LastName, u.DateOfBirth, u.Street, u.City) = (body.FirstName, body.LastName, body.DateOfBirth, body.Street, body.City);
            (u.Region, u.PostalCode, u.Country, u.PhoneNumber) = (body.Region, body.PostalCode, body.Country, body.PhoneNumber);
            u.DataRevision++;
            Restate(u);
            return u;
        }

        public bool DeleteUser(long me, long id)
        {
            Access(me, id);
            users.Remove(id);
            accounts.Remove(id);
            links.RemoveAll(l => l.Manager == id || l.Managed == id);
            requests.RemoveAll(q => q.Recipient == id || q.Linked == id || q.Requester == id);
            foreach (var md in medicalDevices.Values.Where(d => d.DeviceUserId == id).ToList()) medicalDevices.Remove(md.Id);
            foreach (var g in goals.Values.Where(g => g.UserId == id).ToList()) goals.Remove(g.Id);
            foreach (var a in userApps.Values.Where(a => a.UserId == id).ToList()) userApps.Remove(a.Id);
            foreach (var k in policyStates.Keys.Where(k => k.User == id).ToList()) policyStates.Remove(k);
            userDevices.RemoveAll(d => d.User == id);
            return true;
        }

        public long SetPicture(long me, long userId, string image)
        {
            var u = Access(me, userId);
            pictures[u.ActivePictureID = NewId()] = image;
            u.DataRevision++;
            return u.ActivePictureID;
        }

        public string GetPicture(long me, long userId) => pictures.GetValueOrDefault(Access(me, userId).ActivePictureID);

        public IEnumerable<UserSummary> Summaries(int perPage, int page, bool withEmail) => users.Values.OrderBy(u => u.Id).Skip(perPage * page).Take(perPage)
            .Select(u => new UserSummary { Id = u.Id, FirstName = u.FirstName, LastName = u.LastName, Email = withEmail ? u.Email : null });

        public bool AddMedicalData(long me, long userId, string data) { Access(me, userId); medicalData.Add((userId, data)); return true; }

        public bool AddFeedback(long me, long userId, FeedbackItem item) { Access(me, userId); item.UserId = userId; feedback.Add(item); return true; }

        public IEnumerable<Device> MobileDevices(long me, long userId) { Access(me, userId); return userDevices.Where(d => d.User == userId).Select(d => devices[d.Device]); }

        public IEnumerable<App> Apps(long me, long userId) { Access(me, userId); return userApps.Values.Where(a => a.UserId == userId).Select(a => new App { Id = a.AppId, Name = AppName }); }

        // ---- managed users, guardians and permission requests
        // The list starts with the user's own entry (own permissions, guardians), as the app builds its user from it.
        public List<ManagedUser> ManagedUsers(long managerId) => links.Where(l => l.Manager == managerId).Prepend(new Link { Managed = managerId, Permissions = OwnPermissions.ToList() })
            .Select(l => new ManagedUser
        {
            User = users[l.Managed], Permissions = l.Permissions.ToList(),
            Managers = links.Where(m => m.Managed == l.Managed).Select(m => new LinkedUser { User = users[m.Manager], Permissions = m.Permissions.ToList() }).ToList()
        }).ToList();

        static bool Administers(Link l) => l.Permissions.Contains(PermissionCode.ManageUserPermissions) || l.Permissions.Contains(PermissionCode.IsUserAdministrator);

        public LinkToNewUserResponse CreateLinkedUser(long me, long managerId, LinkToNewUserRequest r)
        {
            Access(me, managerId);
            var u = r.LinkedUser ?? throw new ApiError(InvalidArgument, "LinkedUser missing");
            if (!string.IsNullOrEmpty(u.Email) && users.Values.Any(o => Same(o.Email, u.Email))) throw new ApiError(UserWithEmailExists, u.Email + " is taken");
            (u.Id, u.DataRevision, u.ActivePictureID) = (NewId(), 1, 0);
            users.Add(u.Id, u);
            Restate(u);
            links.Add(new Link { Manager = managerId, Managed = u.Id, Permissions = CreatorPermissions.ToList() });
            return new LinkToNewUserResponse { User = u };
        }

        public bool RemoveLink(long me, long userId, long linkedId)
        {
            // Either side of the link (or who acts for it) may end it: a manager leaves, or a guardian is removed.
            if (me != userId && !Manages(me, userId)) Access(me, linkedId);
            if (links.RemoveAll(l => l.Manager == userId && l.Managed == linkedId || l.Manager == linkedId && l.Managed == userId) == 0) throw Missing($"Link {userId}-{linkedId}");
            requests.RemoveAll(q => q.Linked == linkedId && q.Requester == userId);
            // A profile that only its managers kept (no account of its own) goes with its last manager.
            if (!accounts.Contains(linkedId) && !Managers(linkedId).Any()) DeleteUser(linkedId, linkedId);
            return true;
        }

        public LinkToExistingUserResponse LinkExisting(long me, long requesterId, LinkToExistingUserRequest r)
        {
            Access(me, requesterId);
            var linked = r.LinkedUserId > 0 ? FindUser(r.LinkedUserId)
                : users.Values.FirstOrDefault(u => !string.IsNullOrEmpty(r.ManagedEmail) && Same(u.Email, r.ManagedEmail)) ?? throw Missing("User " + r.ManagedEmail);
            if (linked.Id == requesterId) throw new ApiError(InvalidArgument, "A user can't manage himself");
            if (r.Permissions == null || r.Permissions.Length == 0) throw new ApiError(InvalidArgument, "Some permissions must be requested");
            // The guardian is who manages the linked user's permissions, else the linked user.
            var guardian = links.FirstOrDefault(l => l.Managed == linked.Id && Administers(l))?.Manager ?? linked.Id;
            var q = AddRequest(guardian, linked.Id, requesterId, r.Permissions);
            return new LinkToExistingUserResponse { UserId = requesterId, LinkedUserId = linked.Id, GuardianId = guardian, RequesterId = requesterId, RequestTime = q.Time, RequestedPermissions = q.Permissions };
        }

        PendingRequest AddRequest(long recipient, long linked, long requester, IEnumerable<PermissionCode> permissions)
        {
            FindUser(recipient); FindUser(linked);
            var q = requests.FirstOrDefault(x => x.Recipient == recipient && x.Linked == linked && x.Requester == requester);
            if (q == null)
            {
                requests.Add(q = new PendingRequest { Recipient = recipient, Linked = linked, Requester = requester, Time = DateTime.UtcNow });
                Notify(new N.PermissionRequestNotification(recipient, linked, Name(linked), requester, Name(requester), permissions.ToList()));
            }
            q.Permissions = permissions.Distinct().ToList();
            return q;
        }

        public PermissionRequestResult SendRequest(long me, PermissionRequestResult r)
        {
            if (r.RequesterId != me) throw new ApiError(Unauthorized, "Requests are sent by their requester");
            var q = AddRequest(r.UserId, r.LinkedUserId, r.RequesterId, r.RequestedPermissions ?? Enumerable.Empty<PermissionCode>());
            r.RequestTime = q.Time;
            return r;
        }

        PendingRequest FindRequest(long recipient, long linked, long requester) =>
            requests.FirstOrDefault(q => q.Recipient == recipient && q.Linked == linked && q.Requester == requester);

        public PermissionsRequest GetRequest(long me, long userId, long linked, long requester)
        {
            if (me != userId && me != requester) throw new ApiError(Unauthorized, "Not a party to this request");
            return new PermissionsRequest { UserId = userId, LinkedUserId = linked, RequesterUserId = requester,
                RequestedPermissions = FindRequest(userId, linked, requester)?.Permissions ?? new List<PermissionCode>() };
        }

        public bool RejectRequest(long me, long userId, long linked, long requester)
        {
            if (me != userId) throw new ApiError(Unauthorized, "Only the recipient answers a request");
            var q = FindRequest(userId, linked, requester);
            if (q == null) return false;
            requests.Remove(q);
            Notify(new N.PermissionsRejectedNotification(requester, linked, Name(linked), requester, Name(requester),
                q.Permissions.Select(p => new PermissionStatus(p, UserPermissionStatus.Rejected)).ToList()));
            return true;
        }

        public PermissionsResponse Answer(long me, long responderId, PermissionsResponse r)
        {
            if (me != responderId || r.ResponderUserId != responderId) throw new ApiError(Unauthorized, "Only the responder answers");
            FindUser(r.LinkedUserId); FindUser(r.RequesterUserId);
            if (responderId != r.LinkedUserId && !links.Any(l => l.Manager == responderId && l.Managed == r.LinkedUserId && Administers(l)))
                throw new ApiError(Unauthorized, "The responder can't grant permissions for this user");
            var statuses = (r.RequestedPermissions ?? Enumerable.Empty<PermissionStatus>()).ToList();
            var link = links.FirstOrDefault(l => l.Manager == r.RequesterUserId && l.Managed == r.LinkedUserId);
            if (link == null) links.Add(link = new Link { Manager = r.RequesterUserId, Managed = r.LinkedUserId, Permissions = new List<PermissionCode>() });
            foreach (var s in statuses)
            {
                link.Permissions.Remove(s.PermissionCode);
                if (s.Status == UserPermissionStatus.Granted) link.Permissions.Add(s.PermissionCode);
            }
            if (link.Permissions.Count == 0) links.Remove(link);
            var q = FindRequest(responderId, r.LinkedUserId, r.RequesterUserId);
            requests.Remove(q);
            var (to, linked, name, requesterName) = (r.RequesterUserId, r.LinkedUserId, Name(r.LinkedUserId), Name(r.RequesterUserId));
            Notify(q == null ? new N.PermissionsChangedNotification(to, linked, name, to, requesterName, statuses)
                : statuses.Any(s => s.Status == UserPermissionStatus.Granted) ? new N.PermissionsAcceptedNotification(to, linked, name, to, requesterName, statuses)
                : new N.PermissionsRejectedNotification(to, linked, name, to, requesterName, statuses));
            return r;
        }

        // ---- notifications (only those meant to be kept; the others would only be pushed)
        void Notify(N.Notification n)
        {
            if (!n.PersistToDb) return;
            (n.Id, n.Timestamp) = (NewId(), DateTime.UtcNow);
            notifications[n.Id] = new Notification { Id = n.Id, UserId = n.RecipientUserId, Properties = new Dictionary<string, string>(n.GetProperties()) };
        }

        public IEnumerable<Notification> Notifications(long me, long userId) { Access(me, userId); return notifications.Values.Where(n => n.UserId == userId).OrderBy(n => n.Id); }

        public Notification GetNotification(long me, long id) { var n = Find(notifications, id, "Notification"); Access(me, n.UserId); return n; }

        public Notification SetReceived(long me, long id, bool received) { var n = GetNotification(me, id); n.Received = received; return n; }

        public bool DeleteNotification(long me, long id) => notifications.Remove(GetNotification(me, id).Id);

        // ---- policies and resources
        public List<Policy> PolicyStates(long userId) => Policies.Select(p => new Policy { Id = p.Id, Name = p.Name, IsMandatory = p.IsMandatory, AcceptanceState = PolicyState(userId, p.Id) }).ToList();

        public UserState SetPolicies(long me, long userId, IEnumerable<Policy> states)
        {
            var u = Access(me, userId);
            foreach (var s in states)
                policyStates[(userId, Policies.FirstOrDefault(p => p.Id == s.Id)?.Id ?? throw Missing("Policy " + s.Id))] = s.AcceptanceState;
            Restate(u);
            return u.UserStatus;
        }

        public static void CheckApp(long appId, long versionId)
        {
            if (appId != AppId || versionId != AppVersionId) throw new ApiError(AppIdorVersionIdInv, $"Unknown app {appId} version {versionId}");
        }

        public AppVersionData AppVersion(string name, string version) => Same(name, AppName) && !string.IsNullOrEmpty(version)
            ? new AppVersionData { AppId = AppId, AppVersionId = AppVersionId, AppName = AppName, AppVersion = version } : throw Missing($"App {name} {version}");

        public List<BackendResource> Resources(ICollection<long> ids, bool includeContent) =>
            Policies.Select(p => Resource(p.Id, p.Name, ResourceType.Policy, $"<html><body><h1>{p.Name}</h1><p>The {p.Name} of the Finetuner app.</p></body></html>"))
            .Concat(Links.Select((name, i) => Resource(11 + i, name, ResourceType.Link, "https://www.example.com/" + name.Replace(' ', '-').ToLowerInvariant())))
            .Where(r => ids == null || ids.Contains(r.Id))
            .Select(r => { if (!includeContent) r.LocalizedResources.ForEach(l => l.Content = null); return r; }).ToList();

        static BackendResource Resource(long id, string name, ResourceType type, string content) => new BackendResource
        {
            Id = id, Name = name, ResourceType = type, DataRevision = 1,
            LocalizedResources = { new LocalizedResource { Id = id, LanguageCode = "en", DataRevision = 1, Content = content } }
        };

        // The user manual archive: one folder per version and language holding the landing page.
        public static byte[] Manual(string langCode, string version)
        {
            if (string.IsNullOrEmpty(langCode) || string.IsNullOrEmpty(version)) throw new ApiError(InvalidArgument, "langCode and version are needed");
            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            using (var page = new StreamWriter(zip.CreateEntry($"audiokey_{version}_usermanual_{langCode}/index.html").Open()))
                page.Write($"<html><body><h1>User manual</h1><p>Finetuner {version} ({langCode})</p></body></html>");
            return stream.ToArray();
        }

        // ---- medical devices and their locations
        MedicalDevice FindMedicalDevice(long me, long id)
        {
            var md = Find(medicalDevices, id, "Medical device");
            if (md.DeviceUserId != 0) Access(me, md.DeviceUserId);
            return md;
        }

        MedicalDevice Store(MedicalDevice md, long id, long owner)
        {
            (md.Id, md.DeviceUserId) = (id, owner);
            return medicalDevices[id] = md;
        }

        public MedicalDevice AddDeviceToUser(long me, long userId, MedicalDevice md)
        {
            Access(me, userId);
            if (string.IsNullOrEmpty(md.SerialNumber)) throw new ApiError(InvalidArgument, "SerialNumber missing");
            var old = medicalDevices.Values.FirstOrDefault(d => d.SerialNumber == md.SerialNumber && d.DeviceType == md.DeviceType);
            if (old != null && old.DeviceUserId != 0 && old.DeviceUserId != userId) Access(me, old.DeviceUserId);
            return Store(md, old?.Id ?? NewId(), userId);
        }

        public bool RemoveDeviceFromUser(long me, long userId, long id)
        {
            Access(me, userId);
            var md = FindMedicalDevice(me, id);
            if (md.DeviceUserId != userId) throw Missing($"Medical device {id} of user {userId}");
            DeleteMedicalDevice(me, id);
            foreach (var recipient in Managers(userId).Append(userId).Where(x => x != me && accounts.Contains(x)).Distinct())
                Notify(new N.MedicalDeviceRemovedNotification(recipient, userId, id, true));
            return true;
        }

        public IEnumerable<MedicalDevice> DevicesOf(long me, long userId) { Access(me, userId); return medicalDevices.Values.Where(d => d.DeviceUserId == userId); }

        public MedicalDevice CreateMedicalDevice(long me, MedicalDevice md)
        {
            if (md.DeviceUserId != 0) Access(me, md.DeviceUserId);
            return Store(md, NewId(), md.DeviceUserId);
        }

        public MedicalDevice GetMedicalDevice(long me, long id) => FindMedicalDevice(me, id);

        public MedicalDevice GetMedicalDevice(long me, string serial) =>
            FindMedicalDevice(me, medicalDevices.Values.FirstOrDefault(d => d.SerialNumber == serial)?.Id ?? throw Missing("Medical device " + serial));

        public List<MedicalDevice> UpdateMedicalDevices(long me, IEnumerable<MedicalDevice> list) => list.Select(md =>
        {
            var old = FindMedicalDevice(me, md.Id);
            if (md.DeviceUserId != old.DeviceUserId && md.DeviceUserId != 0) Access(me, md.DeviceUserId);
            return Store(md, old.Id, md.DeviceUserId);
        }).ToList();

        public bool DeleteMedicalDevice(long me, long id)
        {
            FindMedicalDevice(me, id);
            locations.Remove(id);
            devicePictures.Remove(id);
            return medicalDevices.Remove(id);
        }

        public long SetDevicePicture(long me, long id, string image)
        {
            FindMedicalDevice(me, id);
            pictures[devicePictures[id] = NewId()] = image;
            return devicePictures[id];
        }

        public string GetDevicePicture(long me, long id) { FindMedicalDevice(me, id); return pictures.GetValueOrDefault(devicePictures.GetValueOrDefault(id)); }

        public MedicalDeviceOwnerResponse OwnerOf(string serial, MedicalDeviceType type, Guid? patientId)
        {
            var md = medicalDevices.Values.FirstOrDefault(d => d.SerialNumber == serial && d.DeviceType == type
                && (patientId == null || d.ProcessorPatientId == Guid.Empty || d.ProcessorPatientId == patientId)) ?? throw Missing($"Medical device {type} {serial}");
            return new MedicalDeviceOwnerResponse { Owner = users.GetValueOrDefault(md.DeviceUserId), MedicalDevice = md };
        }

        public bool SetLocations(long me, long managerId, IEnumerable<DeviceLocation> list)
        {
            Access(me, managerId);
            foreach (var l in list)
            {
                Access(managerId, l.DeviceOwnerUserId);
                if (Find(medicalDevices, l.DeviceId, "Medical device").DeviceUserId != l.DeviceOwnerUserId) throw Missing($"Medical device {l.DeviceId} of user {l.DeviceOwnerUserId}");
                if (!locations.TryGetValue(l.DeviceId, out var old) || old.Timestamp <= l.Timestamp) locations[l.DeviceId] = l;
            }
            return true;
        }

        public IEnumerable<DeviceLocation> Locations(long me, long userId)
        {
            Access(me, userId);
            return locations.Values.Where(l => l.DeviceOwnerUserId == userId || Manages(userId, l.DeviceOwnerUserId));
        }

        // ---- goals and achievements
        DataLoggingGoal FindGoal(long me, long id) { var g = Find(goals, id, "Goal"); Access(me, g.UserId); return g; }

        public IEnumerable<DataLoggingGoal> ActiveGoals(long me, long userId) { Access(me, userId); return goals.Values.Where(g => g.UserId == userId && g.IsActive); }

        public IEnumerable<DataLoggingGoal> GoalHistory(long me, long userId, bool? achieved, DateTime from, DateTime to, int count, int offset)
        {
            Access(me, userId);
            // The query carries whole seconds: "to" takes in the whole of its second.
            return goals.Values.Where(g => g.UserId == userId && !g.IsActive && g.CreationDate >= from && g.CreationDate < to.AddSeconds(1)
                    && (achieved == null || achieved == g.Achievements.Any(a => a.AchievementLevel > LevelOfAchivement.ZeroStar)))
                .OrderByDescending(g => g.CreationDate).Skip(offset).Take(count);
        }

        public DataLoggingGoal SetGoal(long me, long userId, DataLoggingGoal g)
        {
            Access(me, userId);
            (g.Id, g.UserId, g.IsActive) = (NewId(), userId, true);
            if (g.CreationDate == default) g.CreationDate = DateTime.UtcNow;
            if (g.InitialValueUpdatedDate == default) g.InitialValueUpdatedDate = g.CreationDate;
            g.Achievements ??= new List<Achievement>();
            // A goal starts with its zero-star achievement at its creation (the app reads a goal's start from it).
            if (g.Achievements.Count == 0) g.Achievements.Add(new Achievement { AchievementLevel = LevelOfAchivement.ZeroStar, AchievementDate = g.CreationDate });
            return goals[g.Id] = g;
        }

        public bool UpdateAchievements(long me, Dictionary<long, LevelOfAchivement> levels)
        {
            foreach (var (id, level) in levels)
            {
                var g = FindGoal(me, id);
                if (!g.Achievements.Any(a => a.AchievementLevel >= level)) g.Achievements.Add(new Achievement { AchievementLevel = level, AchievementDate = DateTime.UtcNow });
            }
            return true;
        }

        public bool UpdateInitialValues(long me, IEnumerable<(long goalId, int trailing, DateTime start)> values)
        {
            foreach (var (id, trailing, start) in values)
            {
                var g = FindGoal(me, id);
                (g.InitialValueInMinutes, g.InitialValueUpdatedDate) = (trailing, start);
            }
            return true;
        }

        public bool DeactivateGoals(long me, IEnumerable<long> ids)
        {
            foreach (var id in ids) FindGoal(me, id).IsActive = false;
            return true;
        }

        // ---- app configurations (widget order) and installations on mobile devices
        UserApplicationConfiguration UserApp(long userId, long appId) =>
            userApps.Values.FirstOrDefault(a => a.UserId == userId && a.AppId == appId)
            ?? (userApps[++lastId] = new UserApplicationConfiguration { Id = lastId, UserId = userId, AppId = appId, Configuration = "" });

        public UserApplicationConfiguration GetUserApp(long me, long userId, long appId)
        {
            Access(me, userId);
            if (appId != AppId) throw new ApiError(AppIdorVersionIdInv, "Unknown app " + appId);
            return UserApp(userId, appId);
        }

        public UserApplicationConfiguration UpdateUserApp(long me, long id, UserApplicationConfiguration body)
        {
            var a = userApps.GetValueOrDefault(id) ?? GetUserApp(me, body.UserId, body.AppId);
            Access(me, a.UserId);
            a.Configuration = body.Configuration;
            return a;
        }

        UserApplicationConfiguration FindUserApp(long me, long id) { var a = Find(userApps, id, "User app"); Access(me, a.UserId); return a; }

        Installation InstallationOf(long userAppId, long deviceId) =>
            installations.Values.FirstOrDefault(i => i.UserAppId == userAppId && i.DeviceId == deviceId)
            ?? (installations[++lastId] = new Installation { Id = lastId, UserAppId = userAppId, DeviceId = deviceId, Configuration = "" });

        public Installation GetInstallation(long me, long userAppId, string udid) =>
            InstallationOf(FindUserApp(me, userAppId).Id, devices.Values.FirstOrDefault(d => d.Udid == udid)?.Id ?? throw Missing("Device " + udid));

        public Installation GetInstallation(long me, long userAppId, long deviceId) => InstallationOf(FindUserApp(me, userAppId).Id, Find(devices, deviceId, "Device").Id);

        public IEnumerable<Installation> Installations(long me, long userAppId) { FindUserApp(me, userAppId); return installations.Values.Where(i => i.UserAppId == userAppId); }

        public Installation UpdateInstallation(long me, long userAppId, Installation body)
        {
            var i = GetInstallation(me, userAppId, body.DeviceId);
            i.Configuration = body.Configuration;
            return i;
        }

        // ---- mobile devices
        public Device GetDevice(long me, long id)
        {
            var d = Find(devices, id, "Device");
            if (!userDevices.Any(x => x.Device == id && (x.User == me || Manages(me, x.User)))) throw new ApiError(Unauthorized, $"Device {id} is not used by user {me}");
            return d;
        }

        public Device GetDevice(long me, string udid) => GetDevice(me, devices.Values.FirstOrDefault(d => d.Udid == udid)?.Id ?? throw Missing("Device " + udid));

        public Device UpdateDevice(long me, long id, Device body)
        {
            var d = GetDevice(me, id);
            (d.Name, d.PushNotificationToken) = (body.Name, body.PushNotificationToken);
            return d;
        }

        public bool DeleteDevice(long me, long id)
        {
            GetDevice(me, id);
            userDevices.RemoveAll(x => x.Device == id);
            foreach (var i in installations.Values.Where(i => i.DeviceId == id).ToList()) installations.Remove(i.Id);
            return devices.Remove(id);
        }
    }
}
