using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Welsarex.Asgard.Backend.ApiClient;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.ApiClient.HttpApiClient;
using Welsarex.Asgard.Backend.Models.Common;
using Xunit;

public sealed class ApiClientTests : IDisposable
{
    // A one-route backend on 127.0.0.1: records each request and answers with Status and Reply.
    private readonly HttpListener listener = new HttpListener();
    /// <summary>
    /// Serve adds entries from a background task, so additions are taken under a lock on the list.
    /// </summary>
    private readonly List<(string Method, string Url, string ApiKey, string UserKey, string Body)> requests = new();
    /// <summary>
    /// Serve reads status and reply for every request, so a test sets them before it makes its
    /// call.
    /// </summary>
    private int status = 200;
    private string reply = "true";
    private readonly IClient client;

    public ApiClientTests()
    {
        // Binding to port 0 lets the OS choose a free port. The port is released again so that
        // HttpListener can take it.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // The loop runs in the background until Dispose closes the listener.
        Task.Run(Serve);
        // The base address includes /api, so every route asserted below starts with /api/.
        client = new HttpClientFactory($"http://127.0.0.1:{port}/api").GetClient();
        client.ApiKey = "api-key";
        client.UserKey = "user-key";
        client.Udid = "phone-1";
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            // GetContextAsync throws once the listener is closed, and that ends the loop.
            try { ctx = await listener.GetContextAsync(); } catch { return; }
            var body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            lock (requests) requests.Add((ctx.Request.HttpMethod, ctx.Request.RawUrl, ctx.Request.Headers["X-Api-Key"], ctx.Request.Headers["X-User-Key"], body));
            ctx.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            // Closing the response is what sends it to the client.
            ctx.Response.Close();
        }
    }

    public void Dispose() => listener.Close();

    [Fact]
    public async Task Login_PostsRequestWithKeysAndReadsResult()
    {
        // A UserStatus of 1 must map to UserState.Active.
        reply = "{\"AccessKey\":\"ak\",\"AppUser\":{\"User\":{\"Id\":7,\"UserStatus\":1}}}";
        var result = await client.User.Login("token", 3, "push", "de");

        var r = requests.Single();
        Assert.Equal(("POST", "/api/Login", "api-key", "user-key"), (r.Method, r.Url, r.ApiKey, r.UserKey));
        var body = JObject.Parse(r.Body);
        Assert.Equal("token", (string)body["AccessToken"]);
        Assert.Equal("phone-1", (string)body["Udid"]);
        Assert.Equal("de", (string)body["Language"]);
        Assert.Equal("ak", result.AccessKey);
        Assert.Equal(7, result.AppUser.User.Id);
        Assert.Equal(UserState.Active, result.AppUser.User.UserStatus);
    }

    /// <summary>
    /// Array arguments repeat their query key, as in ids=4&amp;ids=9, and the bool is sent as
    /// "True". Each reply is a body that the call's result type can parse.
    /// </summary>
    public static IEnumerable<object[]> Routes() => new[]
    {
        new object[] { (Func<IClient, Task>)(c => c.Goals.DeactivateGoals(new long[] { 4, 9 })), "DELETE", "/api/Goals?ids=4&ids=9", "true" },
        new object[] { (Func<IClient, Task>)(c => c.Resources.GetResources(new long[] { 3, 7 }, "de", "AT", true)), "GET", "/api/Resources?resourceId=3&resourceId=7&languageCode=de&region=AT&includeContent=True", "null" },
        new object[] { (Func<IClient, Task>)(c => c.User.GetUserForMedicalDevice("SN1", MedicalDeviceType.Sonnet)), "GET", "/api/Users?serialNumber=SN1&deviceType=Sonnet", "null" },
        new object[] { (Func<IClient, Task>)(c => c.User.SendPermissionRequest(new Welsarex.Asgard.Backend.Models.DTO.PermissionRequestResult { UserId = 5 })), "POST", "/api/Users/5/PermissionRequests", "null" },
    };

    [Theory, MemberData(nameof(Routes))]
    public async Task Calls_BuildTheirRoutes(Func<IClient, Task> call, string method, string url, string answer)
    {
        reply = answer;
        await call(client);
        Assert.Equal((method, url), (requests.Single().Method, requests.Single().Url));
    }

    [Fact]
    public async Task SetPolicyState_PostsOnePolicyPerEntry()
    {
        // A reply of "1" must be read as UserState.Enabled.
        reply = "1";
        var state = await client.User.SetPolicyState(3, new Dictionary<long, PolicyAcceptanceState> { [5] = PolicyAcceptanceState.Accepted });

        // The policy list is sent wrapped in an object under "$values".
        var policies = (JArray)JToken.Parse(requests.Single().Body)["$values"];
        Assert.Equal(5, (long)policies.Single()["Id"]);
        Assert.Equal((int)PolicyAcceptanceState.Accepted, (int)policies.Single()["AcceptanceState"]);
        Assert.Equal(UserState.Enabled, state);
    }

    /// <summary>
    /// A 401 always throws. BackEndError is filled only when the body is JSON with a numeric code,
    /// here 5, which means BackendTokenInvalid. The raw body is kept in every case.
    /// </summary>
    [Theory]
    [InlineData("{\"BackEndErrorCode\":5,\"ErrorMessage\":\"bad key\"}", true)]
    [InlineData("{\"BackEndErrorCode\":[1]}", false)]
    [InlineData("<html>Bad gateway</html>", false)]
    public async Task ErrorStatus_ThrowsHttpResponseExceptionWithBackEndError(string body, bool parsed)
    {
        status = 401;
        reply = body;
        var ex = await Assert.ThrowsAsync<HttpResponseException>(() => client.User.Read(5));

        Assert.Equal(("GET", "/api/Users/5"), (requests.Single().Method, requests.Single().Url));
        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        Assert.Equal(body, ex.Content);
        Assert.Equal(parsed, ex.BackEndError != null);
        if (parsed)
            Assert.Equal((BackEndErrorCode.BackendTokenInvalid, "bad key"), (ex.BackEndError.BackEndErrorCode, ex.BackEndError.ErrorMessage));
    }
}
