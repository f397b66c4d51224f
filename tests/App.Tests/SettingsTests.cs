using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Finetuner.BackendReplacement;
using Finetuner.Controls.FeedbackControls;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.Services.Feedback.FeedbackLocalStorage;
using Finetuner.Services.Feedback.Models;
using Finetuner.Services.LocalStorage;
using Finetuner.Services.UserManual;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Dialogs.Feedback;
using Finetuner.Services.Feedback;
using Finetuner.ViewModels.SettingsVM;
using Finetuner.ViewModels.SettingsVM.Preferences;
using Finetuner.Views;
using Finetuner.Views.Dialogs.Feedback;
using Finetuner.Views.Settings;
using Finetuner.Views.Settings.Preferences;
using Newtonsoft.Json;
using FeedbackItem = Welsarex.Asgard.Backend.Models.DTO.Feedback.FeedbackItem;
using Welsarex.Core;
using Xamarin.Forms;
using Xunit;
using Finetuner;

/// <summary>Feedback, preferences, information, links, user manual and logout, from the drawer of a signed-in user.</summary>
public class SettingsTests : IDisposable
{
    public void Dispose()
    {
        // A popup left open by a failed test would otherwise sit over the pages of the next test.
        if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0) Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        // Every test starts signed out, so that AppRun.Start lands on the welcome page again.
        Settings.IsLoggedIn = false;
    }

    /// <summary>
    /// This holds only once the main page is a MasterDetailPage, after sign-in or in demo mode.
    /// Before that the cast throws.
    /// </summary>
    static DrawerViewModel Drawer => (DrawerViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;

    /// <summary>
    /// Taps the single drawer entry, among menu and settings items, whose target is T. Single
    /// throws if there are none or several. The command navigates, so it runs on the main thread.
    /// </summary>
    static T Open<T>(AppRun run) where T : Page
    {
        var drawer = Drawer;
        Device.BeginInvokeOnMainThread(() => drawer.TappedCommand.Execute(drawer.MenuItems.Concat(drawer.SettingsItems).Single(i => i.TargetPageType == typeof(T))));
        return run.WaitFor<T>();
    }

    /// <summary>
    /// The popup appears before its form is loaded, so Feedback is awaited separately before it is
    /// used.
    /// </summary>
    static FeedbackViewModel OpenFeedback(AppRun run)
    {
        run.Run(((PreferencesViewModel)Open<PreferencesPage>(run).BindingContext).OpenFeedbackCommand);
        run.Until(() => run.Popup is FeedbackPopupPage, "the feedback popup");
        var feedback = (FeedbackViewModel)run.Popup.BindingContext;
        run.Until(() => feedback.Feedback != null, "the feedback form");
        return feedback;
    }

    /// <summary>
    /// A rating plus text is what lets SendCommand execute. The wait covers the main thread
    /// applying the three changes.
    /// </summary>
    static void Fill(AppRun run, FeedbackViewModel feedback, string text, bool reply)
    {
        var editor = (BorderedEditor)run.Popup.FindByName("editor");
        Device.BeginInvokeOnMainThread(() =>
        {
            feedback.FeedbackTappedCommand.Execute(FeedbackStatus.Positive);
            editor.Text = text;
            feedback.Feedback.ReceiveReply = reply;
        });
        run.Until(() => feedback.SendCommand.CanExecute(null), "the form valid");
    }

    /// <summary>The replacement's feedback store (it serves no route to read it).</summary>
    static List<FeedbackItem> FeedbackOnTheReplacement() =>
        (List<FeedbackItem>)typeof(BackendData).GetField("feedback", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SignedIn.Data());

    /// <summary>
    /// The remote control page asks FeedbackService on loading; it can't load for a signed-in user here (the replacement
    /// gives no permission entry of the user for itself), so the test asks as the page does.
    /// </summary>
    [Fact]
    public void FeedbackPopup_ShownAtTheTwentiethStartAfterSevenDays_NotBefore()
    {
        SignedIn.Start();
        var storage = App.Services.FindService<ILocalStorageService>();
        var user = Settings.MainUser.Id;
        // First opening eight days back, so the seven-day condition already holds.
        storage.AddOrUpdateValue($"{user}_DateAppFirstOpened_key", JsonConvert.SerializeObject(DateTime.UtcNow.AddDays(-8)));
        // Each start in the loop counts once: the first makes 19 with no popup, the second makes
        // 20 with the popup.
        storage.AddOrUpdateValue($"{user}_AppOpenedCounter_key", 18);

        foreach (var shown in new[] { false, true })
        {
            var run = SignedIn.PastTheWizard(AppRun.Start());
            Device.BeginInvokeOnMainThread(() => App.Services.FindService<IFeedbackService>().ShowFeedbackDialogIfConditionsAreMet());
            // A popup gets up to 500 ms to appear. If none does, it counts as not shown.
            var end = DateTime.UtcNow.AddMilliseconds(500);
            run.Until(() => run.Popup != null || DateTime.UtcNow > end, "a moment");
            Assert.Equal(shown, run.Popup is FeedbackPopupPage);
        }
        // Two starts moved the counter from 18 to exactly 20.
        Assert.Equal(20, storage.GetValueOrDefault($"{user}_AppOpenedCounter_key", 0));
    }

    [Fact]
    public void Feedback_FromPreferences_IsSentToTheReplacement()
    {
        var run = SignedIn.Start();
        var feedback = OpenFeedback(run);
        Fill(run, feedback, "Clear sound", false);
        run.Run(feedback.SendCommand);
        // The success dialog replaces the feedback popup and must be confirmed before the store is
        // read.
        run.Until(() => run.Popup != null && !(run.Popup is FeedbackPopupPage), "the success dialog");
        run.Confirm();
        run.Until(() => run.Popup == null, "the popup closed");

        // The backend runs once per process and keeps every test's feedback. Each test signs in a
        // new user, so filtering by user finds only this one.
        var sent = FeedbackOnTheReplacement().Single(f => f.UserId == Settings.MainUser.Id);
        // The app's FeedbackStatus and the backend DTO's are distinct types.
        Assert.Equal(("Clear sound", Welsarex.Asgard.Backend.Models.DTO.Feedback.FeedbackStatus.Positive), (sent.FeedbackText, sent.FeedbackStatus));
    }

    [Fact]
    public void Feedback_WithReplyWhileOffline_TellsWhy_AndIsKeptForTheNextOpening()
    {
        var run = SignedIn.Start();
        // Stopped after sign-in, so only the send meets an unreachable backend.
        SignedIn.StopBackend();
        var feedback = OpenFeedback(run);
        Fill(run, feedback, "Call me", true);
        run.Run(feedback.SendCommand);
        run.Until(() => run.Popup != null && !(run.Popup is FeedbackPopupPage), "the error");
        Assert.Equal(AppResource.General_NoInternet_error, ((Label)run.Popup.FindByName("DialogTitle")).Text);
        run.Confirm();
        run.Until(() => run.Popup == null, "the dialogs closed");

        // The reopened form holds the unsent draft: text, reply flag and rating.
        var again = OpenFeedback(run);
        Assert.Equal(("Call me", true, FeedbackStatus.Positive), (again.Feedback.Text, again.Feedback.ReceiveReply, again.Feedback.SelectedFeedbackStatus));
    }

    [Fact]
    public void UserManual_UnpackedAtSignIn_AndAgainWhenMissing_ShownFromItsFile()
    {
        var run = SignedIn.Start();
        var manual = App.Services.FindService<IUserManualManagementService>();
        var page = manual.GetPathToUserManualLandingPage();
        Assert.Contains("Finetuner 1-0 (en)", File.ReadAllText(page));

        // The whole folder goes, so opening the manual page must unpack it again.
        Directory.Delete(Path.GetDirectoryName(page), true);
        var vm = (UserManualViewModel)Open<UserManualPage>(run).BindingContext;
        run.Until(() => vm.IndexPagePath != null, "the manual shown");
        Assert.Equal("file:///" + page, vm.IndexPagePath);
        Assert.True(File.Exists(page));
        Assert.False(vm.IsErrorCardVisible);
    }

    [Fact]
    public void PreferencesInformationAndLinks_ShowTheAppAndOpenTheLinks()
    {
        var run = SignedIn.Start();
        var preferences = (PreferencesViewModel)Open<PreferencesPage>(run).BindingContext;
        // Opening preferences records this analytics event.
        Assert.Contains(Microsoft.AppCenter.Analytics.Analytics.TrackedEvents, e => e.Key == "SettingsPageOpened");
        run.Run(preferences.OpenAppInformationCommand);
        var info = (AppInformationViewModel)run.WaitFor<AppInformationPage>().BindingContext;
        Assert.Equal(new[] { "AudioKey", "1.0", "0.0" }, info.AppInformation.Select(i => i.Description));

        var links = (LinksKnowledgeViewModel)Open<LinksKnowledgePage>(run).BindingContext;
        // Links load asynchronously. The horizontal count is checked once the six vertical ones
        // are in.
        run.Until(() => links.VerticalItems.Count == 6, "the links");
        Assert.Equal(5, links.HorizontalItems.Count);
        Device.BeginInvokeOnMainThread(() => links.TappedCommand.Execute(links.VerticalItems[0]));
        // The platform records the last URI it was asked to open.
        run.Until(() => run.Platform.LastOpenedUri?.ToString() == "https://www.example.com/general-website", "the link opened");
    }

    [Fact]
    public void Demo_TheDrawerShowsTheDemoLogoutText_AndLogoutEndsDemoMode()
    {
        var run = AppRun.Start();
        run.EnterDemoAndPairBoth();
        run.WaitFor<RemoteControlPage>();
        // In demo mode the drawer's logout label carries the demo text.
        Assert.Equal(AppResource.DemoMode_Logout_btn, ((Label)((MasterDetailPage)Application.Current.MainPage).Master.FindByName("LogoutLbl")).Text);

        run.Run(Drawer.LogoutCommand);
        run.WaitFor<WelcomePage>();
        // Demo mode ends after the navigation, hence the wait.
        run.Until(() => !Settings.IsDemoMode, "demo mode ended");
    }

    [Fact]
    public void Logout_FromTheDrawer_EmptiesTheStore_AndReturnsToTheWelcomePage()
    {
        var run = SignedIn.Start();
        // A stored feedback draft, to show that logout removes it.
        App.Services.FindService<IFeedbackLocalStorageService>().WriteAsync(new FeedbackModel(FeedbackStatus.Negative, "draft", false));

        run.Run(Drawer.LogoutCommand);
        run.WaitFor<WelcomePage>();
        run.Until(() => !Settings.IsLoggedIn, "the store emptied");
        Assert.False(App.Services.FindService<IFeedbackLocalStorageService>().ReadAsync().Result.HasValue);
        // A new start after logout shows the welcome page again.
        AppRun.Start().WaitFor<WelcomePage>();
    }

    [Fact]
    public void Logout_BackendUnreachable_TellsWhy_AndStaysSignedIn()
    {
        var run = SignedIn.Start();
        // Stopped after sign-in, so only the logout meets an unreachable backend.
        SignedIn.StopBackend();
        run.Run(Drawer.LogoutCommand);
        run.Until(() => run.Popup != null, "the error");
        run.Confirm();
        // The logout command becomes executable again only after the failed attempt.
        run.Until(() => run.Popup == null && Drawer.LogoutCommand.CanExecute(null), "logout possible again");
        Assert.True(Settings.IsLoggedIn);
        Assert.IsNotType<WelcomePage>(run.Top);
    }
}
