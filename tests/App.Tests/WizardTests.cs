using System;
using System.Collections.Generic;
using System.Linq;
using Finetuner;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.ViewModels;
using Finetuner.ViewModels.ChangeActiveProcessor;
using Finetuner.ViewModels.Dialogs.MoreOptions;
using Finetuner.ViewModels.RefreshProcessors;
using Finetuner.ViewModels.Remote_Control;
using Finetuner.ViewModels.User;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views;
using Finetuner.Views.Base;
using Finetuner.Views.ChangeActiveProcessor;
using Finetuner.Views.RefreshProcessors;
using Finetuner.Views.Wizard;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using ProcessorType = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;
using Xunit;
using Role = Finetuner.Models.Role;

public class WizardTests
{
    /// <summary>Demo mode from the welcome page, then both demo processors through the wizard; ends on the remote control.</summary>
    private static RemoteControlViewModel LinkDemoProcessors(AppRun run)
    {
        run.Run(((WelcomeViewModel)run.WaitFor<WelcomePage>().BindingContext).OpenDemoModeCommand);
        run.Confirm();
        // One pass per demo processor. The known count before each pass is 0, then 1.
        for (int linked = 0; linked < 2; linked++)
        {
            var processors = (ProcessorsViewModel)run.WaitFor<ProcessorsPage>().BindingContext;
            run.Until(() => processors.SelectedProcessor != null && !processors.IsBusy, "a processor to link");
            Assert.Equal(linked, processors.KnownProcessors.Count);
            run.Run(processors.NextCommand);
            run.Run(((OwnersViewModel)run.WaitFor<OwnersPage>().BindingContext).NextCommand);
            run.Confirm(); // "pair another?" yes, then "paired": continue
        }
        var remote = (RemoteControlViewModel)run.WaitFor<RemoteControlPage>().BindingContext;
        // The two sides arrive on the remote control separately.
        run.Until(() => remote.ProcessorLeft != null && remote.ProcessorRight != null, "both processors on the remote control");
        return remote;
    }

    /// <summary>
    /// Unlike the settings tests, this navigates by setting SelectedMenuItem, and only searches the
    /// menu items.
    /// </summary>
    private static void Open<TPage>(AppRun run) where TPage : Page
    {
        var drawer = (DrawerViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;
        Device.BeginInvokeOnMainThread(() => drawer.SelectedMenuItem = drawer.MenuItems.First(item => item.TargetPageType == typeof(TPage)));
        run.WaitFor<TPage>();
    }

    [Fact]
    public void DemoWizardLinksBothProcessorsToTheDemoUser()
    {
        var run = AppRun.Start();
        var remote = LinkDemoProcessors(run);
        var devices = Settings.MainUser.MedicalDevices;
        // Sorted, so the check does not depend on the order of linking.
        Assert.Equal(new[] { Side.Left, Side.Right }, devices.Select(d => d.Side).OrderBy(s => s));
        Assert.All(devices, d => Assert.Equal(new[] { "1", "2", "3", "4" }, d.Programs.Select(p => p.Label)));
        Assert.Equal(devices.Single(d => d.Side == Side.Left).Id, remote.ProcessorLeft.Id);
    }

    [Fact]
    public void ChangingTheActiveProcessorChangesWhatTheRemoteControlDrives()
    {
        var run = AppRun.Start();
        var remote = LinkDemoProcessors(run);
        // A second left processor of the user, not active (the active one is the last of its side).
        var user = Settings.MainUser;
        var active = user.MedicalDevices.Single(d => d.Side == Side.Left);
        // A deep copy with the next id, inserted first, so the active one stays last of its side.
        var other = active.Clone(Welsarex.Core.CloneType.Deep);
        other.Id = active.Id + 1;
        user.MedicalDevices.Insert(0, other);
        // Writing the user back is what stores the change.
        Settings.MainUser = user;
        // Adding the copy alone does not change what the remote control drives.
        Assert.Equal(active.Id, remote.ProcessorLeft.Id);

        Open<UserPage>(run);
        run.Run(((UserViewModel)run.Top.BindingContext).OpenMoreOptionsCommand);
        run.Until(() => run.Popup?.BindingContext is MoreOptionsViewModel, "more options");
        var more = (MoreOptionsViewModel)run.Popup.BindingContext;
        Device.BeginInvokeOnMainThread(() => more.TappedCommand.Execute(more.Entries.Single(e => e.AutomationId == "OpenChangeActiveProcessorPageButton")));
        var change = (ChangeActiveProcessorViewModel)run.WaitFor<ChangeActiveProcessorPage>().BindingContext;
        Assert.Equal(new[] { active.Id, other.Id }, change.LeftProcessors.Select(p => p.Id));
        // Index 1 is the inserted copy, as the previous assertion shows.
        Device.BeginInvokeOnMainThread(() => change.TappedCommand.Execute(change.LeftProcessors[1]));
        run.Run(change.SaveCommand);
        run.Confirm();
        run.WaitFor<UserPage>();

        Open<RemoteControlPage>(run);
        remote = (RemoteControlViewModel)run.Top.BindingContext;
        run.Until(() => remote.ProcessorLeft?.Id == other.Id, "the other left processor on the remote control");
        Assert.Equal(Settings.MainUser.MedicalDevices.Single(d => d.Side == Side.Right).Id, remote.ProcessorRight.Id);
    }

    /// <summary>Signed in as the code leaves a user after sign-in (settings), then the start's transition: the scan runs for real over the BLE stand-in.</summary>
    [Fact]
    public void ScanOutsideDemoEndsWithNoProcessorFound()
    {
        SignedIn.StartBackend();
        var run = AppRun.Start();
        var welcome = (WelcomeViewModel)run.WaitFor<WelcomePage>().BindingContext;
        // Set after the welcome page is up, so only the transition below reads them.
        Settings.IsDemoMode = false;
        Settings.UserStatus = UserState.Active;
        var descriptor = new BluetoothProcessorDescriptor(4711, Side.Left, ProcessorType.Opus4Variant0).Get().Serialize();
        // An administrator with no devices, so the transition leads to the pairing wizard.
        welcome.MainUser = new FinetunerUser
        {
            Id = 7, Email = "user@example.com", FirstName = "A",
            Permissions = new HashSet<Permission> { new Permission { UserId = 7, Role = Role.Administrator } }
        };
        Device.BeginInvokeOnMainThread(async () => await welcome.TransitionToPageDependingOfUserStatus());
        var scanning = (ScanningViewModel)run.WaitFor<ScanningPage>().BindingContext;
        run.Until(() => run.Popup?.BindingContext is Finetuner.ViewModels.Dialogs.CommunicationTypeSelectionViewModel, "the communication type");
        run.Run(((Finetuner.ViewModels.Dialogs.CommunicationTypeSelectionViewModel)run.Popup.BindingContext).SecondOptionTappedCommand);
        // Confirms the second option, Bluetooth LE.
        run.Confirm(); // Bluetooth LE
        // The longer limit leaves time for a real scan.
        run.Until(() => scanning.SystemTroubleshootMessages.Any() && !scanning.IsBusy, "the end of the scan", 40);
        // Exactly one troubleshooting message.
        var message = scanning.SystemTroubleshootMessages.Single();
        Assert.Equal((AppResource.General_NoProcessorFound_error, AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFoundLocation_error),
            (message.MessageTitle, message.MessageDescription));
        Assert.True(scanning.IsRescanVisible);
        Assert.Empty(scanning.ScannedMedicalDevices);

        // Re-scan of a processor the user has: not found by the BLE stand-in either.
        var user = Settings.MainUser;
        user.MedicalDevices.Add(new MedicalDevice { Id = 1, Type = Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.Processor, Side = Side.Left, ProcessorType = Finetuner.Models.ProcessorType.Opus4, Descriptor = descriptor });
        Settings.MainUser = user;
        // Opened directly as a modal, with the user that now holds the device.
        Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PushModalAsync(new BaseNavigationPage(new RefreshProcessorsPage(user))));
        var refresh = (RefreshProcessorsViewModel)run.WaitFor<RefreshProcessorsPage>().BindingContext;
        run.Run(refresh.PrimaryCommand);
        run.Until(() => refresh.ErrorOccurred, "the end of the re-scan", 40);
        Assert.Equal((AppResource.General_Error_error, AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFound_error),
            (refresh.ErrorTitle, refresh.ErrorSubtitle));
    }
}
