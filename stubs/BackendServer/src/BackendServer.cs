// Stand-in for the product backend (which can't be had): a web server on 127.0.0.1 serving the routes part 005's clients
// call, with access keys made by part 006's JwtBuilder. Settings (command line --NAME=value or environment):
// --urls / FINETUNER_BACKEND_URL (default http://127.0.0.1:5080), FINETUNER_BACKEND_PATH_BASE (default /api/Finetuner/2.0.4;
// routes answer with and without it), FINETUNER_BACKEND_ISSUER, FINETUNER_BACKEND_AUDIENCE, FINETUNER_BACKEND_API_KEY
// (when set, X-Api-Key must equal it), FINETUNER_BACKEND_HARDWARE_SECRET, FINETUNER_BACKEND_DESCRIPTIVE_KEY (hex P-256
// private key), FINETUNER_BACKEND_FIRMWARE_DIR (<MedicalDeviceType>.bin files).
using System.IdentityModel.Tokens.Jwt;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Welsarex.Asgard.Backend.Jwt;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.DTO.DataDecryption;
using Welsarex.Asgard.Backend.Models.DTO.DeviceEncryptionKeys;
using Welsarex.Asgard.Backend.Models.DTO.Feedback;
using Welsarex.Asgard.Backend.Models.DTO.Goals;
using static Welsarex.Asgard.Backend.Models.Common.BackEndErrorCode;

namespace Finetuner.BackendReplacement
{
    public class BackendServer
    {
        static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
        readonly BackendData data = new BackendData();
        readonly RsaSecurityKey signingKey = new RsaSecurityKey(RSA.Create(2048));
        readonly string publicKeyXml, issuer, audience, apiKey, firmwareDir;
        readonly byte[] hardwareSecret, descriptiveDataPublicKey;

        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var cfg = builder.Configuration;
            builder.WebHost.UseUrls(cfg["urls"] ?? cfg["FINETUNER_BACKEND_URL"] ?? "http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            app.UsePathBase(cfg["FINETUNER_BACKEND_PATH_BASE"] ?? "/api/Finetuner/2.0.4");
            app.UseRouting();
            new BackendServer(cfg).MapRoutes(app);
            return app;
        }

        BackendServer(IConfiguration cfg)
        {
            var rsa = signingKey.Rsa.ExportParameters(false);
            publicKeyXml = RsaKeyHelpers.ToXmlString(new RSAParameters { Modulus = rsa.Modulus, Exponent = rsa.Exponent });
            issuer = cfg["FINETUNER_BACKEND_ISSUER"] ?? "https://api-backend.example/api";
            audience = cfg["FINETUNER_BACKEND_AUDIENCE"] ?? "Finetuner.Client";
            apiKey = cfg["FINETUNER_BACKEND_API_KEY"];
            firmwareDir = cfg["FINETUNER_BACKEND_FIRMWARE_DIR"];
            hardwareSecret = Encoding.UTF8.GetBytes(cfg["FINETUNER_BACKEND_HARDWARE_SECRET"] ?? "finetuner-backend-replacement");
            var descriptive = cfg["FINETUNER_BACKEND_DESCRIPTIVE_KEY"];
            using var ecdsa = descriptive == null ? ECDsa.Create(ECCurve.NamedCurves.nistP256)
                : ECDsa.Create(new ECParameters { Curve = ECCurve.NamedCurves.nistP256, D = Convert.FromHexString(descriptive) });
            var q = ecdsa.ExportParameters(false).Q;
            descriptiveDataPublicKey = q.X.Concat(q.Y).ToArray();
        }

        class Call
        {
            public HttpContext Http;
            public string Body;
            public long Me;
            public long R(string name) => Convert.ToInt64(Http.Request.RouteValues[name]);
            public string Q(string name) => Http.Request.Query.TryGetValue(name, out var v) ? v.ToString() : null;
            public long QL(string name) => long.Parse(Q(name) ?? throw new ApiError(InvalidArgument, name + " missing"));
            public T Read<T>()
            {
                var json = Body.Length == 0 ? null : Plain(JToken.ReadFrom(new JsonTextReader(new StringReader(Body)) { DateParseHandling = DateParseHandling.None }), new());
                var value = json == null || json.Type == JTokenType.Null ? default : json.ToObject<T>(Json);
                return value ?? throw new ApiError(InvalidArgument, "Body missing");
            }

            // The client keeps references ($id, $ref, $values): resolved here to plain JSON.
            static JToken Plain(JToken t, Dictionary<string, JToken> ids)
            {
                if (t is JArray a) return new JArray(a.Select(x => Plain(x, ids)));
                if (t is not JObject o) return t;
                if (o["$ref"] != null) return ids[(string)o["$ref"]].DeepClone();
                var plain = o["$values"] is JToken values ? Plain(values, ids) : new JObject(o.Properties().Where(p => p.Name != "$id").Select(p => new JProperty(p.Name, Plain(p.Value, ids))));
                if (o["$id"] != null) ids[(string)o["$id"]] = plain;
                return plain;
            }
        }

        void Map(WebApplication app, string verb, string pattern, Func<Call, object> handler, bool anonymous = false) =>
            app.MapMethods(pattern, new[] { verb }, (RequestDelegate)(async http =>
            {
                var call = new Call { Http = http, Body = await new StreamReader(http.Request.Body).ReadToEndAsync() };
                object result;
                try
                {
                    string key = http.Request.Headers["X-Api-Key"];
                    if (string.IsNullOrEmpty(key)) throw new ApiError(MissingApiKey, "X-Api-Key missing");
                    if (apiKey != null && key != apiKey) throw new ApiError(InvalidApikey, "X-Api-Key not valid");
                    lock (data)
                    {
                        call.Me = anonymous ? 0 : Caller(http.Request.Headers["X-User-Key"]);
                        result = handler(call);
                    }
                }
                catch (Exception e)
                {
                    var error = e as ApiError ?? new ApiError(e is FormatException or JsonException or ArgumentException or OverflowException ? InvalidArgument : ServerError, e.Message);
                    http.Response.StatusCode = error.Status;
                    result = new BackEndError { BackEndErrorCode = error.Code, ErrorMessage = error.Message };
                }
                if (result is byte[] bytes)
                {
                    http.Response.ContentType = "application/octet-stream";
                    await http.Response.Body.WriteAsync(bytes);
                    return;
                }
                var text = new StringWriter();
                Json.Serialize(text, result);
                http.Response.ContentType = "application/json";
                await http.Response.WriteAsync(text.ToString());
            }));

        // The user key is the access key Login issued: checked as the app checks it (006's JwtValidator, the public key).
        long Caller(string userKey)
        {
            bool valid;
            try { valid = new JwtValidator().ValidateJwt(userKey).WithKey(RsaKeyHelpers.LoadKey(publicKeyXml)).FromIssuer(issuer).ForAudience(audience); }
            catch (Exception) { valid = false; }
            var userId = valid ? new JwtSecurityTokenHandler().ReadJwtToken(userKey).Claims.FirstOrDefault(c => c.Type == DradedorClaims.UserId)?.Value : null;
            return long.TryParse(userId, out var me) && data.HasUser(me) ? me : throw new ApiError(InvalidUserkey, "X-User-Key not valid");
        }

        LoginResult Login(LoginRequest request)
        {
            var (user, device) = data.SignIn(request);
            string accessKey = new JwtBuilder().CreateJwt(signingKey).FromIssuer(issuer).ForAudience(audience).WithUserIdentity(user.Email)
                .WithClaim(DradedorClaims.UserId, user.Id.ToString()).WithClaim(DradedorClaims.UserStatus, user.UserStatus.ToString())
                .WithClaim(DradedorClaims.Device, device.Udid);
            return data.LoginResult(user, accessKey, publicKeyXml);
        }

        // A per-device key derived from the server's secret, as hex.
        string HardwareKey(string type, string deviceId) =>
            Convert.ToHexString(HMACSHA256.HashData(hardwareSecret, Encoding.UTF8.GetBytes($"{Enum.Parse<MedicalDeviceType>(type, true)}:{deviceId.ToUpperInvariant()}")), 0, 16);

        byte[] Firmware(string type)
        {
            var path = firmwareDir == null ? null : Path.Combine(firmwareDir, Enum.Parse<MedicalDeviceType>(type, true) + ".bin");
            return path != null && File.Exists(path) ? File.ReadAllBytes(path) : throw new ApiError(NotFound, "No firmware for " + type);
        }

        // The product's processor-data encryption is not known here: the replacement reads the data as plain JSON.
        static ProcessorPatientInformation DecryptPatientData(DecryptPatientDataRequest r)
        {
            try { return JsonConvert.DeserializeObject<ProcessorPatientInformation>(Encoding.UTF8.GetString(r.EncryptedPatientData ?? new byte[0])) ?? throw new JsonException(); }
            catch (JsonException) { throw new ApiError(InvalidArgument, "Patient data could not be decrypted"); }
        }

        static List<long> Ids(Call c, string name) => c.Http.Request.Query[name].Select(long.Parse).ToList();

        void MapRoutes(WebApplication app)
        {
            void Get(string p, Func<Call, object> h, bool anonymous = false) => Map(app, "GET", p, h, anonymous);
            void Post(string p, Func<Call, object> h, bool anonymous = false) => Map(app, "POST", p, h, anonymous);
            void Put(string p, Func<Call, object> h) => Map(app, "PUT", p, h);
            void Delete(string p, Func<Call, object> h) => Map(app, "DELETE", p, h);
            const string U = "Users/{id:long}";

            Post("Login", c => Login(c.Read<LoginRequest>()), true);
            Post("Logout", c => data.SignOut(c.Me, c.Read<LogoutRequest>()));
            Post("PasswordReset", c => data.PasswordReset(c.Q("email") ?? c.Read<string>()), true);

            Get("Users", c => c.Q("serialNumber") is string serial
                ? data.OwnerOf(serial, Enum.Parse<MedicalDeviceType>(c.Q("deviceType"), true), c.Q("processorPatientId") is string g ? Guid.Parse(g) : null)
                : data.Summaries(int.Parse(c.Q("resultsPerPage") ?? "10"), int.Parse(c.Q("pageIndex") ?? "0"), c.Q("isWithEmail") == "true"));
            Get(U, c => data.Access(c.Me, c.R("id")));
            Put(U, c => data.UpdateUser(c.Me, c.R("id"), c.Read<User>()));
            Delete(U, c => data.DeleteUser(c.Me, c.R("id")));
            Get(U + "/ActivePicture", c => data.GetPicture(c.Me, c.R("id")));
            Post(U + "/ActivePicture", c => data.SetPicture(c.Me, c.R("id"), c.Read<string>()));
            Get(U + "/LinkedUsers", c => { data.Access(c.Me, c.R("id")); BackendData.CheckApp(c.QL("appId"), BackendData.AppVersionId); return data.ManagedUsers(c.R("id")); });
            Post(U + "/LinkedUsers/New", c => data.CreateLinkedUser(c.Me, c.R("id"), c.Read<LinkToNewUserRequest>()));
            Post(U + "/LinkedUsers/Existing", c => data.LinkExisting(c.Me, c.R("id"), c.Read<LinkToExistingUserRequest>()));
            Delete(U + "/LinkedUsers/{linkedId:long}", c => data.RemoveLink(c.Me, c.R("id"), c.R("linkedId")));
            Get(U + "/LinkedUsers/DeviceLocations", c => data.Locations(c.Me, c.R("id")));
            Post(U + "/LinkedUsers/DeviceLocations", c => data.SetLocations(c.Me, c.R("id"), c.Read<List<DeviceLocation>>()));
            Get(U + "/PermissionRequests", c => data.GetRequest(c.Me, c.R("id"), c.QL("linkedUserId"), c.QL("requesterId")));
            Delete(U + "/PermissionRequests", c => data.RejectRequest(c.Me, c.R("id"), c.QL("linkedUserId"), c.QL("requesterId")));
            Post(U + "/PermissionRequests", c => data.SendRequest(c.Me, c.Read<PermissionRequestResult>()));
            Put(U + "/PermissionRequests", c => data.Answer(c.Me, c.R("id"), c.Read<PermissionsResponse>()));
            Get(U + "/MedicalDevices", c => data.DevicesOf(c.Me, c.R("id")));
            Post(U + "/MedicalDevices", c => data.AddDeviceToUser(c.Me, c.R("id"), c.Read<MedicalDevice>()));
            Delete(U + "/MedicalDevices/{deviceId:long}", c => data.RemoveDeviceFromUser(c.Me, c.R("id"), c.R("deviceId")));
            Post(U + "/MedicalData", c => data.AddMedicalData(c.Me, c.R("id"), c.Read<string>()));
            Post(U + "/Feedback", c => data.AddFeedback(c.Me, c.R("id"), c.Read<FeedbackItem>()));
            Get(U + "/MobileDevices", c => data.MobileDevices(c.Me, c.R("id")));
            Get(U + "/Apps", c => data.Apps(c.Me, c.R("id")));
            Get(U + "/Policies", c => { data.Access(c.Me, c.R("id")); return data.PolicyStates(c.R("id")); });
            Post(U + "/Policies", c => data.SetPolicies(c.Me, c.R("id"), c.Read<List<Policy>>()));

            Get("Apps", c => data.AppVersion(c.Q("appName"), c.Q("appVersion")), true);
            Get("Apps/Manual", c => BackendData.Manual(c.Q("langCode"), c.Q("version")), true);
            Get("Apps/{id:long}/AppVersions/{versionId:long}/Resources", c =>
            {
                BackendData.CheckApp(c.R("id"), c.R("versionId"));
                return data.Resources(null, c.Q("includeContent") == "True");
            }, true);
            Get("Resources", c =>
            {
                if (c.Q("appVersionId") != null) BackendData.CheckApp(BackendData.AppId, c.QL("appVersionId"));
                return data.Resources(c.Q("appVersionId") != null ? null : Ids(c, "resourceId"), c.Q("includeContent") == "True");
            }, true);

            Get("Devices", c => data.GetDevice(c.Me, c.Q("udid")));
            Get("Devices/{id:long}", c => data.GetDevice(c.Me, c.R("id")));
            Put("Devices/{id:long}", c => data.UpdateDevice(c.Me, c.R("id"), c.Read<Device>()));
            Delete("Devices/{id:long}", c => data.DeleteDevice(c.Me, c.R("id")));

            Post("MedicalDevices", c => data.CreateMedicalDevice(c.Me, c.Read<MedicalDevice>()));
            Get("MedicalDevices", c => data.GetMedicalDevice(c.Me, c.Q("serialNumber")));
            Put("MedicalDevices", c => data.UpdateMedicalDevices(c.Me, c.Read<List<MedicalDevice>>()));
            Get("MedicalDevices/{id:long}", c => data.GetMedicalDevice(c.Me, c.R("id")));
            Delete("MedicalDevices/{id:long}", c => data.DeleteMedicalDevice(c.Me, c.R("id")));
            Get("MedicalDevices/{id:long}/ActivePicture", c => data.GetDevicePicture(c.Me, c.R("id")));
            Post("MedicalDevices/{id:long}/ActivePicture", c => data.SetDevicePicture(c.Me, c.R("id"), c.Read<string>()));

            Get("Notifications", c => data.Notifications(c.Me, c.QL("userId")));
            Get("Notifications/{id:long}", c => data.GetNotification(c.Me, c.R("id")));
            Put("Notifications/{id:long}", c => data.SetReceived(c.Me, c.R("id"), c.Read<bool>()));
            Delete("Notifications/{id:long}", c => data.DeleteNotification(c.Me, c.R("id")));

            Get("UserApps", c => data.GetUserApp(c.Me, c.QL("userId"), c.QL("appId")));
            Put("UserApps/{id:long}", c => data.UpdateUserApp(c.Me, c.R("id"), c.Read<UserApplicationConfiguration>()));
            Get("UserApps/{id:long}/DeviceConfigurations", c => c.Q("udid") is string udid ? data.GetInstallation(c.Me, c.R("id"), udid) : data.Installations(c.Me, c.R("id")));
            Get("UserApps/{id:long}/DeviceConfigurations/{deviceId:long}", c => data.GetInstallation(c.Me, c.R("id"), c.R("deviceId")));
            Put("UserApps/{id:long}/DeviceConfigurations", c => data.UpdateInstallation(c.Me, c.R("id"), c.Read<Installation>()));

            Get("Goals/Users/{id:long}/Active", c => data.ActiveGoals(c.Me, c.R("id")));
            Get("Goals/Users/{id:long}/History", c => data.GoalHistory(c.Me, c.R("id"), string.IsNullOrEmpty(c.Q("isAchieved")) ? null : bool.Parse(c.Q("isAchieved")),
                c.Q("from") is string from ? DateTime.Parse(from, System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue,
                c.Q("to") is string to ? DateTime.Parse(to, System.Globalization.CultureInfo.InvariantCulture) : DateTime.UtcNow,
                int.Parse(c.Q("count") ?? "50"), int.Parse(c.Q("offset") ?? "0")));
            Post("Goals/Users/{id:long}", c => data.SetGoal(c.Me, c.R("id"), c.Read<DataLoggingGoal>()));
            Put("Goals/Achievements", c => data.UpdateAchievements(c.Me, c.Read<UpdateAchievementsRequest>().AchievementLevels ?? new()));
            Put("Goals/InitialValues", c => data.UpdateInitialValues(c.Me, c.Read<UpdateInitialValuesRequest>().UpdatedValues ?? new()));
            Delete("Goals", c => data.DeactivateGoals(c.Me, Ids(c, "ids")));

            Get("HardwareKeys", c => HardwareKey(c.Q("deviceType"), c.Q("deviceId") ?? throw new ApiError(InvalidArgument, "deviceId missing")));
            Get("DeviceEncryptionKeys", c => new DeviceEncryptionKeySet { DescriptiveDataVerification = new DeviceEncryptionKey { PublicKey = descriptiveDataPublicKey } });
            Get("Firmware", c => Firmware(c.Q("medicalDeviceType")));
            Post("DataDecryption/PatientData", c => DecryptPatientData(c.Read<DecryptPatientDataRequest>()));
            app.MapFallback(http => { http.Response.StatusCode = 404; return http.Response.WriteAsync($"{{\"BackEndErrorCode\":{(int)NotFound},\"ErrorMessage\":\"No route\"}}"); });
        }
    }
}
