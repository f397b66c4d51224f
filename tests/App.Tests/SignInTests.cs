using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Finetuner.BackendReplacement;
using Finetuner.Controls.Entries;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Dialogs;
using Finetuner.ViewModels.EULA;
using Finetuner.ViewModels.User;
using Finetuner.Views;
using Finetuner.Views.EULA;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Xamarin.Forms;
using Welsarex.Asgard.Backend.Models.Common;
using Xunit;

/// <summary>
/// The backend replacement in this process on a free loopback port (the app is pointed at it as the
/// assembly loads, before RestService reads the address), and a user signed in through the welcome page.
/// </summary>
public static class SignedIn
{
    /// <summary>
    /// One loopback port for the whole process, chosen before any app code reads the address.
    /// </summary>
    public static readonly string Url;
    private static WebApplication server;

    static SignedIn()
    {
        // Port 0 makes the system pick a free port. The listener is stopped so the backend can
        // bind that port.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}";
        tcp.Stop();
        // The app reads its backend address from this variable.
        Environment.SetEnvironmentVariable("FINETUNER_BACKEND_URL", Url);
    }

    /// <summary>
    /// Calling into SignedIn at module load runs its static constructor, so the variable is set
    /// before anything else runs.
    /// </summary>
    [ModuleInitializer]
    internal static void PointTheAppAtTheBackend() { }

    public static void StartBackend()
    {
        // Started once per process. Later calls reuse the same server and its data, which is why
        // every sign-in uses its own email.
        if (server != null) return;
        server = BackendServer.Build(new[] { "--urls", Url, "--Logging:LogLevel:Default=Warning" });
        server.StartAsync().GetAwaiter().GetResult();
    }

    /// <summary>The running replacement's store.</summary>
    public static BackendData Data()
    {
        // Needs the backend running. The first endpoint's delegate is taken to capture the
        // BackendServer, whose private data field holds the store.
        var route = ((IEndpointRouteBuilder)server).DataSources.SelectMany(d => d.Endpoints).First().RequestDelegate.Target;
        var backend = route.GetType().GetFields().Select(f => f.GetValue(route)).OfType<BackendServer>().First();
        return (BackendData)typeof(BackendServer).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(backend);
    }

    public static void StopBackend()
    {
        server?.DisposeAsync().AsTask().GetAwaiter().GetResult();
        // Cleared so a later StartBackend builds a new server.
        server = null;
    }

    /// <summary>A first start (nothing stored) on the welcome page, Start tapped, signing in as email.</summary>
    public static AppRun TapStart(string email)
    {
        // Runs AppRun's static initialisation before Settings is written.
        RuntimeHelpers.RunClassConstructor(typeof(AppRun).TypeHandle);
        Settings.IsLoggedIn = false;
        // The sign-in takes its email from this variable.
        Environment.SetEnvironmentVariable("FINETUNER_LOGIN_EMAIL", email);
        var run = AppRun.Start();
        run.Run(((WelcomeViewModel)run.WaitFor<WelcomePage>().BindingContext).StartCommand);
        return run;
    }

    /// <summary>Signs a new user in and accepts every policy: the missing-data page comes next.</summary>
    public static AppRun ToMissingData(string email = null)
    {
        StartBackend();
        // A fresh address per call, since users stay on the backend across tests.
        var run = TapStart(email ?? $"user-{Guid.NewGuid():N}@example.com");
        var terms = (EditPolicyViewModel)run.WaitFor<EditPolicyPage>().BindingContext;
        run.Until(() => terms.PolicyHtml != null, "the terms text");
        run.Run(terms.AgreeCommand);
        var policies = (PoliciesViewModel)run.WaitFor<PoliciesPage>().BindingContext;
        run.Until(() => policies.SelectablePolicies?.Count > 0, "the policies");
        foreach (var policy in policies.SelectablePolicies) policy.IsAccepted = true;
        run.Run(policies.SaveCommand);
        // Dismisses the dialog that follows saving the policies.
        run.Confirm();
        return run;
    }

    /// <summary>Signs a new user in and through onboarding (every policy accepted, name and country given).</summary>
    public static AppRun Start(string email = null, string lastName = "Lee")
    {
        var run = ToMissingData(email);
        var missingData = run.WaitFor<MissingDataPage>();
        ((EntryControl)missingData.FindByName("firstNameEntry")).Text = "Ann";
        // With null, the last name is left untouched.
        if (lastName != null) ((EntryControl)missingData.FindByName("lastNameEntry")).Text = lastName;
        var vm = (MissingDataViewModel)missingData.BindingContext;
        vm.CountryButtonCommand.Execute(vm.CountriesSource.First());
        run.Run(vm.NextCommand);
        run.Confirm();
        return PastTheWizard(run);
    }

    /// <summary>A user who may link devices and has none (nor managed users) gets the pairing wizard over the user page: cancelled at its first question.</summary>
    public static AppRun PastTheWizard(AppRun run)
    {
        // A new user with no devices gets the pairing wizard; it is cancelled at the
        // communication-type question.
        run.WaitFor<Finetuner.Views.Wizard.ScanningPage>();
        run.Until(() => run.Popup?.BindingContext is CommunicationTypeSelectionViewModel, "the communication type");
        run.Run(((CommunicationTypeSelectionViewModel)run.Popup.BindingContext).SecondaryCommand);
        run.WaitFor<UserPage>();
        return run;
    }
}

public class SignInTests : IDisposable
{
    public void Dispose() => Settings.IsLoggedIn = false;

    [Fact]
    public void SignIn_PoliciesAndMissingData_ThenUserPage_AndANewStartGoesPastTheWelcomePage()
    {
        var run = SignedIn.Start("ann@example.com");

        Assert.Equal(UserState.Enabled, Settings.UserStatus);
        Assert.True(Settings.PolicyStates.All(p => p.AcceptanceState == PolicyAcceptanceState.Accepted));
        Assert.Equal(("Ann", "Lee"), (Settings.MainUser.FirstName, Settings.MainUser.LastName));

        // A second start with the stored sign-in must skip the welcome page, the EULA and missing
        // data.
        var again = SignedIn.PastTheWizard(AppRun.Start());
        Assert.DoesNotContain(again.Log, l => l.Contains(nameof(WelcomePage)) || l.Contains("EULA") || l.Contains(nameof(MissingDataPage)));
    }

    [Fact]
    public void MissingData_SaveBeforeAnythingIsTyped_AsksForTheFirstName()
    {
        var run = SignedIn.ToMissingData();
        run.Run(((MissingDataViewModel)run.WaitFor<MissingDataPage>().BindingContext).NextCommand);
        run.Until(() => run.Popup != null, "a dialog");
        Assert.Equal(AppResource.UserPage_MissingFirstName_error, ((Label)run.Popup.FindByName("Text")).Text);
        run.Confirm();
        run.Until(() => run.Popup == null, "the dialog closed");
    }

    [Fact]
    public void MissingData_LastNameLeftUntouched_ReachesTheUserPage_AndTheBackendHoldsAnEmptyLastName()
    {
        SignedIn.Start(lastName: null);

        var id = Settings.MainUser.Id;
        var user = SignedIn.Data().Access(id, id);
        // An untouched last name reaches the backend as an empty string.
        Assert.Equal(("Ann", "", UserState.Enabled), (user.FirstName, user.LastName, user.UserStatus));
        Assert.Equal(UserState.Enabled, Settings.UserStatus);
    }

    [Theory]
    [InlineData(false, "cid@example.com")]
    [InlineData(true, "not an address")]
    public void SignIn_BackendUnreachableOrTokenRefused_TellsWhy_AndStaysOnTheWelcomePage(bool backendUp, string email)
    {
        // Backend down gives the no-internet messages. Backend up with an invalid address gives
        // the refused-request messages.
        if (backendUp) SignedIn.StartBackend(); else SignedIn.StopBackend();

        var run = SignedIn.TapStart(email);

        run.Until(() => run.Popup != null, "a dialog");
        var expected = backendUp ? (AppResource.General_Error_error, AppResource.General_RequestToServerFailed_error)
            : (AppResource.General_NoInternet_error, AppResource.General_ConnectInternet_error);
        Assert.Equal(expected, (((Label)run.Popup.FindByName("DialogTitle")).Text, ((Label)run.Popup.FindByName("Text")).Text));
        run.Confirm();
        run.Until(() => run.Popup == null, "the dialog closed");
        Assert.IsType<WelcomePage>(run.Top);
        Assert.False(Settings.IsLoggedIn);
    }
}
