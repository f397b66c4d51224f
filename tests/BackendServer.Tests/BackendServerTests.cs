using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Finetuner.BackendReplacement;
using Microsoft.AspNetCore.Builder;
using Microsoft.IdentityModel.Tokens;
using Welsarex.Asgard.Backend.ApiClient;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.ApiClient.HttpApiClient;
using Welsarex.Asgard.Backend.ApiClient.Utils;
using Welsarex.Asgard.Backend.Jwt;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.DTO.Goals;
using Xunit;

// The backend replacement on a free loopback port, driven through part 005's client as RestService builds it.
public sealed class BackendServerTests : IAsyncLifetime
{
    /// <summary>
    /// The issuer and audience must match the values the server signs with, or validating the
    /// access key fails.
    /// </summary>
    private const string Issuer = "https://api-backend.example/api", Audience = "Finetuner.Client";
    private WebApplication server;
    private string apiUri;

    public async Task InitializeAsync()
    {
        // Port 0 lets the OS choose a free port, which is released for the server to bind. xUnit
        // makes a new instance for each test, so each test starts a fresh server.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        server = BackendServer.Build(new[] { "--urls", $"http://127.0.0.1:{port}" });
        await server.StartAsync();
        // The API base path includes the app name and version segments.
        apiUri = $"http://127.0.0.1:{port}/api/Finetuner/2.0.4";
    }

    public async Task DisposeAsync() => await server.DisposeAsync();

    private async Task<(IClient Client, LoginResult Login)> SignIn(string email)
    {
        var client = new HttpClientFactory(apiUri, new HttpClientHandler(), true).GetClient();
        client.ApiKey = "YOUR_API_KEY";
        // Each email gets its own Udid, so every user signs in from a separate device.
        client.Udid = "phone-" + email;
        // The email is passed as the login token. The returned AccessKey then authenticates every
        // later call from this client.
        var login = await client.User.Login(email, 3);
        client.UserKey = login.AccessKey;
        return (client, login);
    }

    [Fact]
    public async Task Login_IssuesAccessKeyThatValidatesWithTheReturnedPublicKey()
    {
        var (_, login) = await SignIn("ann@example.com");

        // The access key is checked against the PublicSigningKey returned by the same login.
        var jwt = Util.ValidateAndReadJwt(login.AccessKey, login.PublicSigningKey, Issuer, Audience);

        Assert.Equal(login.AppUser.User.Id.ToString(), jwt.Claims.First(c => c.Type == DradedorClaims.UserId).Value);
        // A new user starts in MissingPolicies, and each policy state has a matching Policy
        // resource.
        Assert.Equal(UserState.MissingPolicies, login.AppUser.User.UserStatus);
        Assert.Contains(login.Resources, r => r.ResourceType == ResourceType.Policy && r.Id == login.PolicyStates[0].Id);
    }

    [Theory]
    [InlineData("not-a-jwt")]
    [InlineData("other-signer")]
    public async Task UserCall_WithAKeyNotIssuedByTheServer_IsRefusedAsInvalidUserKey(string key)
    {
        var (client, login) = await SignIn("bob@example.com");
        // The second key has the right issuer, audience and claims and differs only in its signer.
        // Both kinds of key must be refused with BackendTokenInvalid.
        client.UserKey = key == "not-a-jwt" ? key : new JwtBuilder().CreateJwt(new RsaSecurityKey(RSA.Create(2048))).FromIssuer(Issuer)
            .ForAudience(Audience).WithUserIdentity("bob@example.com").WithClaim(DradedorClaims.UserId, login.AppUser.User.Id.ToString());

        var e = await Assert.ThrowsAsync<HttpResponseException>(() => client.User.Read(login.AppUser.User.Id));

        Assert.Equal(HttpStatusCode.Unauthorized, e.StatusCode);
        Assert.Equal(BackEndErrorCode.BackendTokenInvalid, e.BackEndError.BackEndErrorCode);
    }

    [Fact]
    public async Task Login_WithATokenNotAccepted_IsRefused()
    {
        // A token that is not an email address is refused with the Unauthorized code instead of
        // BackendTokenInvalid.
        var e = await Assert.ThrowsAsync<HttpResponseException>(() => SignIn("no address"));

        Assert.Equal(BackEndErrorCode.Unauthorized, e.BackEndError.BackEndErrorCode);
    }

    [Fact]
    public async Task Onboarding_MandatoryPoliciesThenMissingData_ThenEnabled()
    {
        var (client, login) = await SignIn("cid@example.com");
        var user = login.AppUser.User;
        var mandatory = login.PolicyStates.Where(p => p.IsMandatory).Select(p => p.Id).ToList();

        // Accepting only the mandatory policies moves the user to MissingData. Adding names and a
        // country then makes the user Enabled.
        Assert.Equal(UserState.MissingData, await client.User.SetPolicyState(user.Id, mandatory, PolicyAcceptanceState.Accepted));
        (user.FirstName, user.LastName, user.Country) = ("Cid", "Moe", "AT");
        Assert.Equal(UserState.Enabled, (await client.User.Update(user)).UserStatus);
        // A fresh login must still see Enabled, so the server keeps the state.
        Assert.Equal(UserState.Enabled, (await SignIn("cid@example.com")).Login.AppUser.User.UserStatus);
    }

    [Fact]
    public async Task Goal_SetIsActive_DeactivatedIsInHistory()
    {
        var (client, login) = await SignIn("dee@example.com");
        var userId = login.AppUser.User.Id;

        var goal = await client.Goals.SetGoal(new DataLoggingGoal { UserId = userId, TargetDataType = DataLoggingType.AverageUsagePerDayInHours, TargetAverageValueHoursPerDay = 8 });
        Assert.Equal(goal.Id, Assert.Single(await client.Goals.GetActiveGoals(userId)).Id);

        // Deactivating a goal removes it from the active goals but keeps it in the history.
        await client.Goals.DeactivateGoals(new[] { goal.Id });

        Assert.Empty(await client.Goals.GetActiveGoals(userId));
        Assert.Equal(8, Assert.Single(await client.Goals.GetGoalHistory(userId, offset: 0)).TargetAverageValueHoursPerDay);
    }

    [Fact]
    public async Task PermissionRequest_AcceptedByGuardian_LinksRequesterToTheManagedUser()
    {
        var (mum, mumLogin) = await SignIn("mum@example.com");
        // Mum creates the kid, which makes her its guardian.
        var kid = await mum.User.CreateLinkedUser(new LinkToNewUserRequest { UserId = mumLogin.AppUser.User.Id, LinkedUser = new User { FirstName = "Kid", LastName = "Moe" } });
        var (dad, dadLogin) = await SignIn("dad@example.com");
        var dadId = dadLogin.AppUser.User.Id;

        // The link names mum as guardian, and Dad cannot read the kid until she answers.
        var link = await dad.User.LinkToUser(dadId, kid.Id, new[] { PermissionCode.AllowView });
        Assert.Equal(mumLogin.AppUser.User.Id, link.GuardianId);
        await Assert.ThrowsAsync<HttpResponseException>(() => dad.User.Read(kid.Id));
        // The request reaches mum as her only notification.
        var request = Assert.Single(await mum.Notifications.GetNotifications(link.GuardianId));
        Assert.Equal("PermissionRequest", request.Properties["Type"]);

        // Once mum grants the permission, Dad can read the kid, sees AllowView on it, and gets a
        // single PermissionsAccepted notification.
        await mum.User.AnswerPermissionsRequest(new PermissionsResponse { ResponderUserId = link.GuardianId, LinkedUserId = kid.Id, RequesterUserId = dadId,
            RequestedPermissions = new[] { new PermissionStatus(PermissionCode.AllowView, UserPermissionStatus.Granted) } });

        Assert.Equal("Kid", (await dad.User.Read(kid.Id)).FirstName);
        Assert.Equal(new[] { PermissionCode.AllowView }, Assert.Single(await dad.User.GetManagedUsers(dadId, 1), m => m.User.Id == kid.Id).Permissions);
        Assert.Equal("PermissionsAccepted", Assert.Single(await dad.Notifications.GetNotifications(dadId)).Properties["Type"]);
    }
}
