using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Dialogs.MoreOptions;
using Finetuner.ViewModels.SettingsVM;
using Finetuner.ViewModels.User;
using Finetuner.Views;
using Finetuner.Views.Dialogs;
using Finetuner.Views.Hardware;
using Finetuner.Views.User;
using Welsarex.Asgard.Backend.Models.Notifications;
using Xamarin.Forms;
using Xunit;

/// <summary>Profile, managed users, guardians, delete profile; hardware list and edit; notifications: signed in against the backend replacement.</summary>
public class ProfileTests : IDisposable
{
    /// <summary>
    /// Signing out and closing leftover popups gives the next test a clean start. PopAllAsync is
    /// waited for before returning.
    /// </summary>
    public void Dispose() { Settings.IsLoggedIn = false; if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0) Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync().Wait(); }

    static void Run<T>(ICommand command, T parameter) => Device.BeginInvokeOnMainThread(() => command.Execute(parameter));

    static T Await<T>(AppRun run, Func<Task<T>> call)
    {
        Task<T> task = null;
        // The task stays null until the main thread runs the call, hence the null check in the
        // wait. GetResult rethrows the call's failure to the caller.
        Device.BeginInvokeOnMainThread(() => task = call());
        run.Until(() => task?.IsCompleted == true, "the backend");
        return task.GetAwaiter().GetResult();
    }

    /// <summary>Opens the more-options menu of the view model on top and taps the entry.</summary>
    static void Menu(AppRun run, string automationId)
    {
        // The view models on top differ in type, so the command is read dynamically.
        run.Run(((dynamic)run.Top.BindingContext).OpenMoreOptionsCommand);
        run.Until(() => run.Popup?.BindingContext is MoreOptionsViewModel, "more options");
        var more = (MoreOptionsViewModel)run.Popup.BindingContext;
        Run(more.TappedCommand, more.Entries.Single(e => e.AutomationId == automationId));
        // The wait for the menu to close keeps a later popup wait from matching the menu itself.
        run.Until(() => !(run.Popup?.BindingContext is MoreOptionsViewModel), "the menu closed");
    }

    /// <summary>Waits for the dialog with the text and taps its primary button.</summary>
    static void Tap(AppRun run, string text)
    {
        // Matching on the dialog's text keeps a different dialog still on screen from being
        // confirmed.
        run.Until(() => (run.Popup?.FindByName("Text") as Label)?.Text == text, "the dialog: " + text);
        run.Confirm();
    }

    static void Answer(AppRun run, string text)
    {
        Tap(run, text);
        // Answer also waits until no popup is left.
        run.Until(() => run.Popup == null, "the dialog closed");
    }

    [Fact]
    public void EditProfile_NameBirthDateCountry_NoPictureFromThePicker_ShownOnTheUserPage_EmptyNameRefused()
    {
        var run = SignedIn.Start();
        Menu(run, "OpenPresonalizeUserDataPageButton");
        var edit = (EditUserViewModel)run.WaitFor<EditUserPage>().BindingContext;
        // The gallery is opened but returns no picture, so the picture must stay "iconUser.png".
        run.Run(edit.ChooseFromGalleryCommand);
        // A name of only whitespace must be refused as missing.
        edit.TempUser.FirstName = " ";
        run.Run(edit.SaveChangesCommand);
        Answer(run, AppResource.UserPage_MissingFirstName_error);

        edit.TempUser.FirstName = "Bea";
        edit.DateOfBirth = new DateTime(1990, 5, 17);
        Run(edit.CountryChangedCommand, edit.CountriesSource.Last());
        run.Run(edit.SaveChangesCommand);
        Answer(run, AppResource.UserPage_ProfilePersonalized_dialog);
        var user = (UserViewModel)run.WaitFor<UserPage>().BindingContext;
        run.Until(() => user.NameAndSurname == "Bea Lee", "the new name");
        Assert.Contains(user.UserInformation, i => i.Subtitle.EndsWith(edit.CountriesSource.Last()));
        // The birth date is shown in the current culture's long date pattern.
        Assert.Contains(user.UserInformation, i => i.Subtitle == new DateTime(1990, 5, 17).ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern));
        Assert.Equal("iconUser.png", Settings.MainUser.Picture);
        // The backend's copy must hold the new name and birth date too.
        var stored = Await(run, () => RestService.Instance.Client.User.Read(Settings.MainUser.Id));
        Assert.Equal(("Bea", new DateTime(1990, 5, 17)), (stored.FirstName, stored.DateOfBirth));
    }

    static DrawerViewModel Drawer => (DrawerViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;

    /// <summary>
    /// The page is pushed onto the detail page's navigation, as the wizard pushes it.
    /// </summary>
    static void Push(AppRun run, Page page) => Device.BeginInvokeOnMainThread(async () => await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(page));

    [Fact]
    public void ManagedUser_CreatedOnTheNewUserPage_ListedWithItsGuardian_ThenItsProfileDeleted()
    {
        var run = SignedIn.Start();
        var mum = Settings.MainUser;
        // The pairing wizard's owners page opens this page (a processor is needed there: BLE finds none here).
        Push(run, new NewUserPage(AppResource.ConnectionWizard_OwnersPage_CreateUser_txt));
        var page = run.WaitFor<NewUserPage>();
        var vm = (NewUserViewModel)page.BindingContext;
        run.Run(vm.NextCommand);
        // Next with no first name must be refused.
        Answer(run, AppResource.UserPage_MissingFirstName_error);
        ((Finetuner.Controls.Entries.EntryControl)page.FindByName("firstNameEntry")).Text = "Kid";
        // The name is typed into the page's entry control, not set on the view model.
        run.Run(vm.NextCommand);
        Answer(run, AppResource.ConnectionWizard_OwnersPage_NewUserCreated_txt);
        var user = (UserViewModel)run.WaitFor<UserPage>().BindingContext;
        run.Until(() => user.ManagedUsers.Any(u => u.FullName == "Kid"), "the managed user on the user page");
        // The new user is the only managed user.
        var kidId = user.ManagedUsers.Single().Id;
        Assert.Contains(Await(run, () => RestService.Instance.GetManagedUsers(mum.Id)), m => m.User.Id == kidId && m.User.FirstName == "Kid");

        Run(user.ManagedUserTappedCommand, user.ManagedUsers.Single());
        run.Until(() => (run.Top.BindingContext as UserViewModel)?.CurrentUser.Id == kidId, "the managed user's page");
        Menu(run, "OpenGuardiansPageButton");
        var guardians = (GuardiansViewModel)run.WaitFor<GuardiansPage>().BindingContext;
        Assert.Equal(mum.Id, Assert.Single(guardians.Guardians).User.Id);
        Assert.True(guardians.Guardians[0].IsAdmin);
        // Leaving the guardians page must return to the managed user's page.
        run.Run(new Command(async () => await guardians.PopView(new ViewTransitionArgs(false, true))));

        run.Until(() => run.Top is UserPage, "the managed user's page");
        Menu(run, "StartDeleteProfileFlowButton");
        // The dialog text must match exactly: the formatted text, a new line, the user's name, a
        // new line.
        Tap(run, string.Format(AppResource.UserPage_DeleteProfile_dialog, 2) + Environment.NewLine + "Kid" + Environment.NewLine);
        Tap(run, AppResource.UserPage_ConfirmDeleteProfile_title);
        Answer(run, AppResource.UserPage_DeleteProfileSuccess_dialog);
        user = (UserViewModel)run.WaitFor<UserPage>().BindingContext;
        Assert.Equal(mum.Id, user.CurrentUser.Id);
        Assert.Empty(user.ManagedUsers);
        Assert.DoesNotContain(Await(run, () => RestService.Instance.GetManagedUsers(mum.Id)), m => m.User.Id == kidId);
    }

    [Fact]
    public void DeleteOwnProfile_GoesToTheWelcomePage_AndTheBackendForgetsTheUser()
    {
        var run = SignedIn.Start();
        var id = Settings.MainUser.Id;
        Menu(run, "StartDeleteProfileFlowButton");
        // The self-deletion dialog's text ends in a single new line and holds no name.
        Tap(run, string.Format(AppResource.UserPage_DeleteMyProfile_dialog, 2) + Environment.NewLine);
        Tap(run, AppResource.UserPage_ConfirmDeleteMyProfile_title);
        run.WaitFor<WelcomePage>();
        Assert.False(Settings.IsLoggedIn);
        // The old access key names a user the backend no longer has.
        Assert.ThrowsAny<Exception>(() => Await(run, () => RestService.Instance.Client.User.Read(id)));
    }

    /// <summary>Mum and Dad have accounts; Dad asks to manage Mum (as the pairing wizard does for a processor Mum owns); Mum signs in again.</summary>
    static (AppRun Run, long Mum, long Dad, string DadEmail) RequestFromDad()
    {
        // Fresh GUIDs make both accounts new on every run.
        var (mumEmail, dadEmail) = ($"mum-{Guid.NewGuid():N}@example.com", $"dad-{Guid.NewGuid():N}@example.com");
        SignedIn.Start(mumEmail);
        // Dad signs in last, so he is the main user while the request is sent.
        var run = SignedIn.Start(dadEmail);
        var dad = Settings.MainUser.Id;
        Assert.True(Await(run, () => RestService.Instance.SendRequestToManageToAllGuardians(Settings.MainUser, new FinetunerUser { Email = mumEmail })));
        // Mum signs in again and gets past the wizard, so the request waits in her notifications.
        run = SignedIn.PastTheWizard(SignedIn.TapStart(mumEmail));
        return (run, Settings.MainUser.Id, dad, dadEmail);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Notifications_PermissionRequestApprovedOrRejected_ChangesTheGuardiansTheBackendHolds(bool approve)
    {
        var (run, mum, dad, dadEmail) = RequestFromDad();
        Run(Drawer.TappedCommand, Drawer.SettingsItems.Single(i => i.TargetPageType == typeof(NotificationsPage)));
        var list = (NotificationsViewModel)run.WaitFor<NotificationsPage>().BindingContext;
        run.Until(() => !list.IsBusy, "the notifications");
        var request = Assert.Single(list.UserNotifications);
        Assert.Equal(typeof(PermissionRequestNotification), request.Type);
        Run(list.TappedNotificationCommand, request);
        run.Until(() => run.Popup?.BindingContext is Finetuner.ViewModels.Dialogs.DecisionDialogViewModel, "approve or reject");
        if (approve)
        {
            run.Confirm();
            run.Until(() => run.Popup?.BindingContext is RadioButtonsViewModel, "the role");
            var role = (RadioButtonsViewModel)run.Popup.BindingContext;
            // Choosing control must give Dad the Controller role, as checked below.
            role.IsControl = true;
            run.Run(role.PrimaryCommand);
        }
        else run.Run(((Finetuner.ViewModels.Dialogs.DecisionDialogViewModel)run.Popup.BindingContext).SecondaryCommand);
        // The answer counts as sent once no popup is left and the notification can be tapped
        // again.
        run.Until(() => run.Popup == null && list.TappedNotificationCommand.CanExecute(request), "the answer sent");

        var own = Await(run, () => RestService.Instance.GetManagedUsers(mum)).Single(m => m.User.Id == mum);
        Assert.Equal(approve, own.Managers.Any(m => m.User.Id == dad));
        // Dad is then Mum's only manager.
        if (approve) Assert.Equal(Role.Controller, FinetunerUser.PermissionsToRole(own.Managers.Single().Permissions));

        // Dad signs in again: the answer is in his notifications, and Mum on his user page when approved.
        run = SignedIn.TapStart(dadEmail);
        // When approved, Dad's sign-in lands on the user page; otherwise it goes through the
        // wizard first.
        var user = (UserViewModel)(approve ? run.WaitFor<UserPage>() : SignedIn.PastTheWizard(run).Top).BindingContext;
        Assert.Equal(approve, user.ManagedUsers.Any(u => u.Id == mum));
        Run(Drawer.TappedCommand, Drawer.SettingsItems.Single(i => i.TargetPageType == typeof(NotificationsPage)));
        list = (NotificationsViewModel)run.WaitFor<NotificationsPage>().BindingContext;
        run.Until(() => !list.IsBusy, "the notifications");
        Assert.Equal(approve ? typeof(PermissionsAcceptedNotification) : typeof(PermissionsRejectedNotification), Assert.Single(list.UserNotifications).Type);
    }

    [Fact]
    public void Hardware_ListedFromTheBackend_RenamedOnTheEditPage_EmptyNameRefused_ThenRemoved()
    {
        var run = SignedIn.Start();
        var me = Settings.MainUser;
        // Pairing is another job: the processor is stored as the wizard stores it, then the app syncs its user as after a push.
        var md = new MedicalDevice { OwnerId = me.Id, SerialNumber = "H-1", Name = "", CommercialName = "SONNET 2", Side = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common.Side.Left,
            Type = Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.Processor, ProcessorType = Finetuner.Models.ProcessorType.Opus4, MedicalDeviceSettings = new MedicalDeviceSettings() };
        // The device is stored with an empty name, yet the user page must show it as "SONNET 2".
        Assert.True(Await(run, () => RestService.Instance.StoreMedicalDevice(me, md)));
        // Await needs a result, so the sync returns a dummy 0.
        Await(run, async () => { await ((UserViewModel)run.Top.BindingContext).UpdateData(); return 0; });
        run.Until(() => (run.Top.BindingContext as UserViewModel)?.CurrentUser.MedicalDevices.Count == 1, "the processor on the user page");
        var user = (UserViewModel)run.Top.BindingContext;
        Assert.Equal("SONNET 2", user.CurrentUser.MedicalDevices.Single().Name);

        Run(user.ProcessorSelectedCommand, user.CurrentUser.MedicalDevices.Single());
        run.WaitFor<HardwarePage>();
        Menu(run, "OpenPersonalizeAudioProcessorsPageButton");
        // EditHardwareViewModel is internal: read through its page's binding context.
        var edit = run.WaitFor<EditHardwarePage>().BindingContext;
        // Reflection reads the page's public properties.
        T Get<T>(string name) => (T)edit.GetType().GetProperty(name).GetValue(edit);
        run.Run(Get<ICommand>("ChooseFromGalleryCommand"));
        Get<MedicalDevice>("TempDevice").Name = " ";
        // The name-changed command follows each name change, before saving.
        run.Run(Get<ICommand>("DeviceNameChangedCommand"));
        run.Run(Get<ICommand>("SaveChangesCommand"));
        // A name of only whitespace must be refused.
        Answer(run, AppResource.UserPage_Hardware_MissingProcessorName_error);
        Get<MedicalDevice>("TempDevice").Name = "My left";
        run.Run(Get<ICommand>("DeviceNameChangedCommand"));
        run.Run(Get<ICommand>("SaveChangesCommand"));
        Answer(run, AppResource.UserPage_Hardware_ProcessorPersonalized_dialog);
        run.WaitFor<HardwarePage>();
        Assert.Equal("My left", Settings.MainUser.MedicalDevices.Single().Name);
        // The new name is carried inside the device's configuration on the backend.
        Assert.Contains("My left", Await(run, () => RestService.Instance.GetMedicalDevices(me.Id)).Single().Configuration);

        Menu(run, "RemoveProcessorFromUserButton");
        Tap(run, AppResource.UserPage_Hardware_RemoveProcessor_dialog);
        user = (UserViewModel)run.WaitFor<UserPage>().BindingContext;
        run.Until(() => user.NoDevicesAvailable, "no processor on the user page");
        Assert.Empty(Settings.MainUser.MedicalDevices);
        Assert.Empty(Await(run, () => RestService.Instance.GetMedicalDevices(me.Id)));
    }

    [Fact]
    public void RemoveGuardian_DadApprovedAsController_RemovedFromMumsGuardians()
    {
        var (run, mum, dad, _) = RequestFromDad();
        // Approval is the notifications job: sent as it sends it, then the app syncs its user as after a push.
        Assert.True(Await(run, () => RestService.Instance.UpdateUserPermissions(dad, mum, mum, FinetunerUser.RoleToPermissions(Role.Controller))));
        // The user is synced again, so the new guardian reaches the app.
        Await(run, async () => { await ((UserViewModel)run.Top.BindingContext).UpdateData(); return 0; });
        run.Until(() => (run.Top.BindingContext as UserViewModel)?.HasManagers == true, "Dad as Mum's guardian");
        Menu(run, "OpenGuardiansPageButton");
        var guardians = (GuardiansViewModel)run.WaitFor<GuardiansPage>().BindingContext;
        Assert.True(Assert.Single(guardians.Guardians).IsController);
        Menu(run, "OpenRemoveGuardianPageButton");
        var remove = (RemoveGuardianViewModel)run.WaitFor<RemoveGuardianPage>().BindingContext;
        // Dad, the only guardian, is already selected for removal.
        Assert.Equal(dad, remove.SelectedGuardian.User.Id);
        run.Run(remove.SaveCommand);
        Tap(run, AppResource.Guardian_RemoveGuardian_dialog);
        Answer(run, AppResource.Guardian_ChangedPermissions_title);
        Assert.DoesNotContain(Await(run, () => RestService.Instance.GetManagedUsers(mum)).Single(m => m.User.Id == mum).Managers, m => m.User.Id == dad);
        // The local user must have no managers left either.
        Assert.Empty(Settings.MainUser.Managers);
    }
}
