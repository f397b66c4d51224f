/*
 * Edits a medical device's display name and icon. The constructor deep-clones the passed device
 * into TempDevice, so the page edits that copy, and SelectedDevice is changed only after a save
 * gets past validation and, outside demo mode, a successful server update. Saving resizes and
 * stores any picked image and sends the change to the server unless in demo mode. It then copies
 * the name and icon onto SelectedDevice, puts it into the cached main user (the user's own devices
 * first, otherwise managed users) and pops the view. All four commands share one
 * commandsCanExecute flag, which is cleared during each async handler so the user cannot start
 * another one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Abstractions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Hardware
{
    class EditHardwareViewModel : BaseViewModel
    {
        readonly IAnalyticsService analyticsService;

        /// <summary>
        /// Raw bytes of the newly picked image; while null, saving leaves the device icon
        /// unchanged.
        /// </summary>
        byte[] imageData;
        bool isDeviceNameValid;
        ImageSource imageSource;
        MedicalDevice tempDevice;
        MedicalDevice selecteDevice;

        /// <summary>
        /// Shared CanExecute gate for all four commands; it starts enabled.
        /// </summary>
        bool commandsCanExecute = true;

        public EditHardwareViewModel(IAnalyticsService analyticsService, MedicalDevice md)
        {
            this.analyticsService = analyticsService;
            Title = AppResource.UserPage_Hardware_PersonalizeProcessor_txt;
            ChooseFromGalleryCommand = new Command(async () => await OnChooseFromGalleryCommand(), () => commandsCanExecute);
            SaveChangesCommand = new Command(async () => await OnSaveChangesCommand(), () => commandsCanExecute);
            CancelChangesCommand = new Command(async () => await OnCancelChangesCommand(), () => commandsCanExecute);
            DeviceNameChangedCommand = new Command(async () => await OnDeviceNameChangedCommand(), () => commandsCanExecute);

            SelectedDevice = md;
            // Edits are bound to this deep copy, so cancelling just pops the view and leaves
            // SelectedDevice untouched.
            TempDevice = SelectedDevice.Clone(Welsarex.Core.CloneType.Deep);
            ImageSource = TempDevice.Icon;
            // Only emptiness is checked here; the 20-character upper bound is applied when
            // DeviceNameChangedCommand runs.
            IsDeviceNameValid = 0 < TempDevice.Name.Trim().Length;

            analyticsService.TrackEvent("EditHardwarePageOpened");
        }

        /// <summary>
        /// Raises CanExecuteChanged on every command so bound controls re-query the shared flag;
        /// the casts hold because the constructor creates each command as a Command.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)ChooseFromGalleryCommand).ChangeCanExecute();
            ((Command)SaveChangesCommand).ChangeCanExecute();
            ((Command)CancelChangesCommand).ChangeCanExecute();
            ((Command)DeviceNameChangedCommand).ChangeCanExecute();
        }

        public ICommand ChooseFromGalleryCommand { get; }
        private async Task OnChooseFromGalleryCommand()
        {
            // Disabled while awaiting the picker so a second picker or a save cannot start
            // meanwhile.
            ChangeCommandsCanExecute(false);

            var image = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();

            // A null or zero-length result keeps the previous image and imageData.
            if (image != null && image.Length != 0)
            {
                imageData = image;
                // The factory opens a new MemoryStream over imageData each time the source is
                // read, because a stream can only be consumed once.
                ImageSource = ImageSource.FromStream(() => new MemoryStream(imageData));
            }
            ChangeCommandsCanExecute(true);
        }

        public ICommand SaveChangesCommand { get; }
        private async Task OnSaveChangesCommand()
        {
            ChangeCommandsCanExecute(false);
            IsBusy = true;

            if (IsDeviceNameValid)
            {
                var base64string = string.Empty;
                var imagePath = string.Empty;

                // The image is resized once; the same bytes are saved locally under the serial
                // number and base64-encoded for the server. With no new image, both strings stay
                // empty.
                if (imageData != null)
                {
                    var imageService = DependencyService.Get<ISaveImage>();
                    var resizedImage = imageService.ResizeImage(imageData);
                    imagePath = imageService.SavePicture(TempDevice.SerialNumber, resizedImage);
                    base64string = Convert.ToBase64String(resizedImage);
                }

                // In demo mode the server call is skipped and the changes are applied only
                // locally.
                if (!Settings.IsDemoMode)
                {
                    var success = await UpdateOnServer(base64string);
                    // UpdateOnServer has already shown the error dialog; returning here leaves
                    // SelectedDevice unchanged and keeps the page open.
                    if (!success)
                    {
                        ChangeCommandsCanExecute(true);
                        IsBusy = false;

                        return;
                    }
                }

                if (!string.IsNullOrEmpty(imagePath))
                {
                    // Clearing Icon first makes the next assignment a change even when the saved
                    // path equals the old one, since the file is named by the serial number.
                    SelectedDevice.Icon = "";
                    SelectedDevice.Icon = imagePath;
                }

                // Stores the trimmed name, for example "  Left  " becomes "Left"; an empty trimmed
                // name falls back to CommercialName.
                SelectedDevice.Name = string.IsNullOrEmpty(TempDevice.Name.Trim()) ? TempDevice.CommercialName : TempDevice.Name.Trim();
                // Runs after SelectedDevice is updated, because the cache helpers insert the
                // SelectedDevice object itself.
                UpdateCache();

                await DisplayDialog("success.png", AppResource.General_Success_dialog, AppResource.UserPage_Hardware_ProcessorPersonalized_dialog, AppResource.General_OK_btn, null);
                analyticsService.TrackEvent("EditHardwarePageSaved");

                await PopView(new ViewTransitionArgs(false, true));
            }
            else
            {
                // An invalid name is either empty after trimming or longer than 20 characters; the
                // second dialog covers the length case.
                if (TempDevice.Name.Trim() == string.Empty)
                    await DisplayDialog("", AppResource.General_InvalidInformation_error, AppResource.UserPage_Hardware_MissingProcessorName_error, AppResource.General_OK_btn, null);
                else
                    await DisplayDialog("", AppResource.General_InvalidInformation_error, AppResource.General_CharacterLimit20_txt, AppResource.General_OK_btn, null);
            }
            // Also runs after a successful save and pop, restoring the commands.
            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        public ICommand CancelChangesCommand { get; }
        private async Task OnCancelChangesCommand()
        {
            ChangeCommandsCanExecute(false);

            // Only a true result pops the view; the edits to TempDevice are simply dropped.
            var result = await DisplayDialog("", AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);
            if (result)
                await PopView(new ViewTransitionArgs(false, true));

            ChangeCommandsCanExecute(true);
        }

        public bool IsDeviceNameValid
        {
            get => isDeviceNameValid;
            set => SetProperty(ref isDeviceNameValid, value);
        }
        public ICommand DeviceNameChangedCommand { get; }
        private Task OnDeviceNameChangedCommand()
        {
            var length = TempDevice.Name.Trim().Length;
            // Example: "  abc  " trims to length 3 and is valid; whitespace only gives 0 and 21
            // characters exceed the limit, both invalid.
            IsDeviceNameValid = 0 < length && length <= 20;
            return Task.CompletedTask;
        }

        public override void RestoreCommands()
        {
            // Re-enables every command through the shared flag.
            ChangeCommandsCanExecute(true);
        }

        #region Properties

        public ImageSource ImageSource
        {
            get => imageSource;
            set => SetObservableProperty(ref imageSource, value);
        }

        public MedicalDevice TempDevice
        {
            get => tempDevice;
            set => SetObservableProperty(ref tempDevice, value);
        }

        public MedicalDevice SelectedDevice
        {
            get => selecteDevice;
            set => SetObservableProperty(ref selecteDevice, value);
        }

        #endregion

        #region Helper Methods

        private async Task<bool> UpdateOnServer(string base64String)
        {
            // When the request fails, content comes back null and error carries the title and
            // description shown to the user.
            var (content, error) = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.UpdateMedicalDevice(TempDevice, base64String));

            if (content == null)
            {
                await DisplayDialog("error.png", error.Title, error.Description, AppResource.General_OK_btn, null);
            }
            // Succeeds only for a boxed true; a non-null, non-bool content yields false without
            // any dialog.
            return content is bool && (bool)content;
        }

        /// <summary>
        /// Managed users are searched only when the main user has no devices or none of them
        /// matches SelectedDevice.
        /// </summary>
        private void UpdateCache()
        {
            var updated = false;

            if (Settings.MainUser.MedicalDevices.Any())
                updated = UpdateLoggedInUserDevice();

            if (!updated)
                UpdateManagedUserDevice();
        }

        private void UpdateManagedUserDevice()
        {
            // Changes are made through newUser and written back by assigning Settings.MainUser
            // after the loop.
            var newUser = Settings.MainUser;

            foreach (var managedUser in Settings.MainUser.ManagedUsers)
            {
                if (!managedUser.MedicalDevices.Any())
                    continue;

                var managedUserDevices = Settings.MainUser.ManagedUsers.FirstOrDefault((x) => x.Id == managedUser.Id)?.MedicalDevices;

                if (managedUserDevices == null) continue;

                foreach (var managedUserDevice in managedUserDevices)
                {
                    // Devices are matched by IsIdentityEqual, not by reference.
                    if (!managedUserDevice.IsIdentityEqual(SelectedDevice)) continue;
                    var uuu = newUser.ManagedUsers.FirstOrDefault((x) => x.Id == managedUser.Id);
                    // The managed user is removed and re-added around the device swap, so it ends
                    // up in the list holding SelectedDevice.
                    if (uuu != null) newUser.ManagedUsers.Remove(uuu);

                    var mmm = managedUser.MedicalDevices.FirstOrDefault((x) => x.IsIdentityEqual(managedUserDevice));

                    if (mmm != null) managedUser.MedicalDevices.Remove(mmm);

                    managedUser.MedicalDevices.Add(SelectedDevice);
                    newUser.ManagedUsers.Add(managedUser);
                }
            }

            Settings.MainUser = newUser;
        }

        private bool UpdateLoggedInUserDevice()
        {
            // Replaces the first own device matching SelectedDevice and stores the user; false
            // tells UpdateCache to try managed users instead.
            var newUser = Settings.MainUser;

            foreach (var mainUserMedicalDevice in Settings.MainUser.MedicalDevices)
            {
                if (!mainUserMedicalDevice.IsIdentityEqual(SelectedDevice))
                    continue;

                var md = newUser.MedicalDevices.FirstOrDefault((x) => x.IsIdentityEqual(mainUserMedicalDevice));
                if (md != null) newUser.MedicalDevices.Remove(md);

                newUser.MedicalDevices.Add(SelectedDevice);
                Settings.MainUser = newUser;
                return true;
            }
            return false;
        }

        #endregion
    }
}
