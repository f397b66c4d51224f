using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.ViewModels;
using Finetuner.ViewModels.ConnectivityOptions;
using Finetuner.ViewModels.ConnectivityOptions.AudioLinkConfiguration;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.BondDeletion;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.FirmwareUpdate;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover.MixSettings;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views;
using Finetuner.Views.AudioLinkConfiguration;
using Finetuner.Views.ConnectivityOptions;
using Finetuner.Views.ConnectivityOptions.MfiCover;
using Finetuner.Views.ConnectivityOptions.MfiCover.BondingDeletion;
using Finetuner.Views.ConnectivityOptions.MfiCover.ConfigurationWizard;
using Finetuner.Views.ConnectivityOptions.MfiCover.FirmwareUpdates;
using Finetuner.Views.ConnectivityOptions.MfiCover.MixSettings;
using Finetuner.Views.Wizard;
using Welsarex.Asgard.Backend.Models.Common;
using Xamarin.Forms;
using Xunit;

/// <summary>AudioLink and AudioStream from the drawer's connectivity options, with no device answering.</summary>
public class ConnectivityTests : IDisposable
{
    /// <summary>
    /// A new folder for each test process, so runs never share firmware images. The path is fixed
    /// when the class loads.
    /// </summary>
    private static readonly string FirmwareDir = Path.Combine(Path.GetTempPath(), "finetuner-firmware-" + Guid.NewGuid().ToString("N"));

    // Before any test starts the backend replacement, which reads its firmware folder once.
    [ModuleInitializer]
    internal static void PointTheBackendAtTheFirmware() => Environment.SetEnvironmentVariable("FINETUNER_BACKEND_FIRMWARE_DIR", FirmwareDir);

    // Signed out and no image left, whatever test runs next.
    public void Dispose()
    {
        // xUnit creates and disposes one instance per test, so this reset runs after every test,
        // whichever order they run in.
        Settings.IsLoggedIn = false;
        // Removes the image written by the signed-in test. Otherwise a later test would still find
        // it.
        if (Directory.Exists(FirmwareDir)) Directory.Delete(FirmwareDir, true);
    }

    /// <summary>
    /// Queued like AppRun.Run, but for calls that need an argument. The action runs during the next
    /// Until or WaitFor.
    /// </summary>
    private static void OnMain(Action action) => Device.BeginInvokeOnMainThread(action);

    [Fact]
    public void AudioLinkAndAudioStreamPages_ShowTheirNoDeviceStates()
    {
        // Demo mode, wizard cancelled: the drawer's detail is the user page.
        var run = AppRun.Start();
        run.Run(((WelcomeViewModel)run.WaitFor<WelcomePage>().BindingContext).OpenDemoModeCommand);
        run.Confirm();
        // Cancelling instead of pairing leaves no processor paired. The next Confirm accepts the
        // cancel dialog.
        run.Run(((ProcessorsViewModel)run.WaitFor<ProcessorsPage>().BindingContext).CancelCommand);
        run.Confirm();
        run.WaitFor<UserPage>();
        // The cast holds only once the drawer is the main page, which is why this comes after
        // UserPage is shown.
        var drawer = (DrawerViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;
        // Single throws unless exactly one drawer entry leads to ConnectivityOptionsPage.
        OnMain(() => drawer.TappedCommand.Execute(drawer.MenuItems.Single(i => i.TargetPageType == typeof(ConnectivityOptionsPage))));
        var options = (ConnectivityOptionsViewModel)run.WaitFor<ConnectivityOptionsPage>().BindingContext;

        // AudioLink: the classic Bluetooth radio has no relay paired.
        OnMain(() => options.TapCommand.Execute(options.Entries[0]));
        // This relies on Entries[0] being AudioLink. With another order, a different page opens
        // and this wait times out.
        var scanning = (AudioLinkScanningViewModel)run.WaitFor<AudioLinkScanningPage>().BindingContext;
        // The scan ends asynchronously, so wait for its message before asserting.
        run.Until(() => scanning.IsSystemTroubleshootVisible, "the troubleshoot message");
        // Exactly one troubleshoot message is expected. Assert.Single fails on none or several.
        Assert.Equal(AppResource.General_NoAudioLinkPaired_error, Assert.Single(scanning.SystemTroubleshootMessages).MessageTitle);
        Assert.True(scanning.IsRescanVisible && scanning.RescanCommand.CanExecute(null));
        Assert.Empty(scanning.SelectableAudioLinks);

        // The options page was pushed on the detail's stack, so popping there goes back to it.
        OnMain(() => ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopAsync());
        run.WaitFor<ConnectivityOptionsPage>();
        // This relies on Entries[1] being AudioStream, which opens MfiCoverPage.
        OnMain(() => options.TapCommand.Execute(options.Entries[1]));
        var cover = (MfiCoverViewModel)run.WaitFor<MfiCoverPage>().BindingContext;
        // This same title is the no-device state for the configuration, firmware and mix branches
        // below.
        var noDevices = AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title;

        // Configuration: left side chosen, the scan finds no accessory.
        OnMain(() => cover.TapCommand.Execute(cover.Entries[0]));
        var selection = (MfiCoverSelectionViewModel)run.WaitFor<MfiCoverSelectionPage>().BindingContext;
        // Next stays disabled until a side is chosen.
        Assert.False(selection.NextCommand.CanExecute(null));
        run.Run(selection.LeftCommand);
        run.Run(selection.NextCommand);
        var reading = (MfiCoverReadingViewModel)run.WaitFor<MfiCoverReadingPage>().BindingContext;
        // Next starts the scan. The error shows once the scan has found nothing.
        run.Run(reading.NextCommand);
        run.Until(() => reading.ShowLeftError, "the left accessory's error");
        // After the error, the primary button reads Try again instead of Next.
        Assert.Equal((noDevices, AppResource.General_TryAgain_btn), (reading.MessageTitle, reading.NextButtonText));
        // Cancelling here opens a confirmation dialog, which Confirm accepts.
        run.Run(reading.CancelCommand);
        run.Confirm();
        run.WaitFor<MfiCoverPage>();

        // Firmware update: the image is asked of the backend first; in demo mode no signed-in user gets it, so
        // the page stays at its download error and Next only asks again.
        OnMain(() => cover.TapCommand.Execute(cover.Entries[1]));
        var firmware = (FirmwareUpdateViewModel)run.WaitFor<FirmwareUpdatePage>().BindingContext;
        // Next is enabled again once the download attempt has ended. The Try again text shows it
        // failed.
        run.Until(() => firmware.NextCommand.CanExecute(null), "the firmware download");
        Assert.Equal(AppResource.General_TryAgain_btn, firmware.NextButtonText);
        // No dialog here: the cancel goes straight back to the cover page.
        run.Run(firmware.CancelCommand);
        run.WaitFor<MfiCoverPage>();

        // Reset: no bonded accessory.
        OnMain(() => cover.TapCommand.Execute(cover.Entries[2]));
        var bonds = (BondingDeletionViewModel)run.WaitFor<BondingDeletionPage>().BindingContext;
        // ErrorOccured is set only after the attempt to find a bonded accessory has failed.
        run.Until(() => bonds.ErrorOccured, "the reset's error");
        Assert.Equal((noDevices, AppResource.ConnectivityOptions_AudioStream_Reset_Error_dialog), (bonds.ErrorTitle, bonds.ErrorMessage));
        // The secondary button of the error closes the reset page.
        run.Run(bonds.SecondaryCommand);
        run.WaitFor<MfiCoverPage>();

        // Mix settings (a branch no menu entry lists): no connected accessory.
        OnMain(() => cover.TapCommand.Execute(new MenuEntry("Mix", typeof(MixSettingsPage), "Mix")));
        // The entry is built by hand because no menu entry lists this page.
        var mix = (MixSettingsViewModel)run.WaitFor<MixSettingsPage>().BindingContext;
        run.Until(() => mix.ErrorOccured, "the mix settings' error");
        Assert.Equal(noDevices, mix.ErrorTitle);
    }

    [Fact]
    public void FirmwareUpdate_SignedIn_DownloadsTheImage_ThenFindsNoAccessory()
    {
        // Created here because no test leaves the folder behind. Dispose deletes it again.
        Directory.CreateDirectory(FirmwareDir);
        // The image is named after the device type. Its contents only need to be non-empty for
        // this test.
        File.WriteAllBytes(Path.Combine(FirmwareDir, MedicalDeviceType.MfiCover + ".bin"), new byte[] { 1, 2, 3 });
        var run = SignedIn.Start();
        var drawer = (DrawerViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;
        OnMain(() => drawer.TappedCommand.Execute(drawer.MenuItems.Single(i => i.TargetPageType == typeof(ConnectivityOptionsPage))));
        var options = (ConnectivityOptionsViewModel)run.WaitFor<ConnectivityOptionsPage>().BindingContext;
        OnMain(() => options.TapCommand.Execute(options.Entries[1]));
        var cover = (MfiCoverViewModel)run.WaitFor<MfiCoverPage>().BindingContext;
        OnMain(() => cover.TapCommand.Execute(cover.Entries[1]));
        var firmware = (FirmwareUpdateViewModel)run.WaitFor<FirmwareUpdatePage>().BindingContext;

        // Downloaded: the instructions and Next; Next then scans for an accessory in update mode.
        run.Until(() => firmware.NextCommand.CanExecute(null), "the firmware download");
        // A successful download shows an empty title and Next, unlike the demo-mode test's Try
        // again.
        Assert.Equal((string.Empty, AppResource.General_Next_btn), (firmware.MessageTitle, firmware.NextButtonText));
        run.Run(firmware.NextCommand);
        // Next then scans for an accessory in update mode. None answers, so the no-device title
        // appears.
        run.Until(() => firmware.MessageTitle == AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title, "the no-accessory error");
        // Wait for Next to be enabled again before reading its text, since the title alone does
        // not show the scan has finished.
        run.Until(() => firmware.NextCommand.CanExecute(null), "Next again");
        Assert.Equal(AppResource.General_TryAgain_btn, firmware.NextButtonText);
    }
}
