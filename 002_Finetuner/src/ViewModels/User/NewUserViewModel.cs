/*
 * Creates a new user managed by the signed-in main user. The constructor starts a blank user that
 * already carries a Managed permission pointing at the main user, shows a default icon, and wires
 * five commands that share one enable flag. Saving first validates the names. It then creates the
 * user remotely, uploads an optional resized picture, links both users locally with permissions,
 * and pops the view. When the parent is an OwnersViewModel, that view model selects the new user
 * and links it to a processor.
 */
using System;
using System.Threading.Tasks;
using Finetuner.Controls.Entries;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Xamarin.Forms;
using Finetuner.Abstractions;
using System.IO;
using System.Windows.Input;
using Finetuner.ViewModels.Wizard;
using Finetuner.Resource;

namespace Finetuner.ViewModels.User
{
    public class NewUserViewModel : BaseViewModel
    {
        /// <summary>
        /// Picked gallery bytes. This stays null until a non-empty image is chosen, and SaveImage
        /// uses it only when it is set.
        /// </summary>
        private byte[] imageData;
        private ImageSource imageSource;
        private FinetunerUser newUser;
        private string proceedButtonText;

        /// <summary>
        /// Filled by SaveImage, and a picture is uploaded only when this is non-empty.
        /// </summary>
        private string imageBase64 = string.Empty;
        private bool commandsCanExecute = true;

        public string Message { get; set; } = "";

        /// <summary>
        /// The first name starts invalid because it is required. The last name starts valid because
        /// an empty one is accepted.
        /// </summary>
        private bool isFirstNameValid = false;
        private bool isLastNameValid = true;

        public NewUserViewModel(string title)
        {
            Title = title;

            NewUser = new FinetunerUser();
            // The new user is marked as Managed by the main user from the start.
            NewUser.Permissions.Add(new Permission() { Role = Role.Managed, UserId = MainUser.Id });
            // Only the displayed image is set here. StoreNewUser treats a Picture equal to
            // "iconUser.png" as "no picture".
            ImageSource = (ImageSource)"iconUser.png";

            NextCommand = new Command(async () => await OnSaveCommand(), () => commandsCanExecute);
            CancelCommand = new Command(async () => await OnCancelCommand(), () => commandsCanExecute);
            ChooseFromGalleryCommand = new Command(async () => await OnChooseFromGalleryCommand(), () => commandsCanExecute);
            LastNameCommand = new Command<object>(async (object obj) => await OnLastNameChanged(obj), _ => commandsCanExecute);
            FirstNameCommand = new Command<object>(async (object obj) => await OnFirstNameChanged(obj), _ => commandsCanExecute); ProceedButtonText = Resource.AppResource.General_Create_btn;
        }

        /// <summary>
        /// Sets the shared flag and tells every command to re-query it, so all controls are enabled
        /// or disabled together.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)NextCommand).ChangeCanExecute();
            ((Command)CancelCommand).ChangeCanExecute();
            ((Command)ChooseFromGalleryCommand).ChangeCanExecute();
            ((Command)FirstNameCommand).ChangeCanExecute();
            ((Command)LastNameCommand).ChangeCanExecute();
        }

        #region CMD_SAVE

        public System.Windows.Input.ICommand NextCommand { get; }

        /// <summary>
        /// Method triggered when the user clicks on the save button to create the new user.
        /// </summary>
        /// <returns>Task</returns>
        private async Task OnSaveCommand()
        {
            // Commands stay disabled through validation, remote creation and linking, so repeated
            // taps cannot start a second creation.
            ChangeCommandsCanExecute(false);
            if (!CheckFields())
            {
                // A blank first name gets the missing-name dialog. Any other invalid name, such as
                // a 25-character last name, gets the 20-character limit dialog.
                if (NewUser.FirstName.Trim() == string.Empty)
                    await DisplayDialog.Invoke("", Resource.AppResource.General_InvalidInformation_error,
                        Resource.AppResource.UserPage_MissingFirstName_error, Resource.AppResource.General_OK_btn);
                else if (!IsFirstNameValid || !IsLastNameValid)
                    await DisplayDialog.Invoke("", Resource.AppResource.General_InvalidInformation_error,
                        Resource.AppResource.General_CharacterLimit20_txt, Resource.AppResource.General_OK_btn);
                ChangeCommandsCanExecute(true);
                return;
            }

            // StoreNewUser has already popped the view when it returns true.
            var storingSuccessful = await StoreNewUser();

            // Linking to a processor happens only after a successful store and only when the
            // parent is an OwnersViewModel.
            if (Parent is OwnersViewModel ownersVm && storingSuccessful)
            {
                ownersVm.SelectedOwner = new OwnersViewModel.OwnerToLink(NewUser);
                await ownersVm.LinkProcessorToUserAsync();
            }
            ChangeCommandsCanExecute(true);
        }


        /// <summary>
        /// Method to storage a new user locally and using the service to store it remotly.
        /// </summary>
        /// <returns>Task</returns>
        private async Task<bool> StoreNewUser()
        {
            IsBusy = true;

            // The local Id is the main user's managed-user count plus one. For example, 3 managed
            // users give Id 4. It names the saved picture file and is used for the picture upload.
            NewUser.Id = MainUser.ManagedUsers.Count + 1;
            NewUser.FirstName = NewUser.FirstName.Trim();
            NewUser.LastName = NewUser.LastName.Trim();

            // The picture is saved before the create request, so Picture holds the saved path when
            // the user is sent.
            SaveImage();

            // The default icon is sent as an empty picture. It is restored after the request for
            // local display.
            if (NewUser.Picture == "iconUser.png")
                NewUser.Picture = "";

            var (result, errorInformation) =
                    await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                        await RestService.Instance.CreateManagedUser(MainUser, NewUser));

            if (result == null)
            {
                // On failure nothing is linked, the view stays open, and false tells OnSaveCommand
                // to skip processor linking.
                await DisplayDialog.Invoke("error.png", errorInformation.Title, errorInformation.Description, Resource.AppResource.General_OK_btn);
                IsBusy = false;
                return false;
            }

            // The user has already been created remotely, so a failed picture upload is reported
            // and the links are still made.
            if (!string.IsNullOrEmpty(imageBase64))
            {
                var (imageResult, imageErrorInformation) = await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                    await RestService.Instance.SetUserPicture(NewUser.Id, imageBase64));

                if (imageResult != null)
                {
                    // Parses the returned picture id. For example, "42" gives 42, while text that
                    // does not parse gives 0.
                    long.TryParse(imageResult.ToString(), out long activePictureId);
                    NewUser.ActivePictureId = activePictureId;
                }
                else
                {
                    await DisplayDialog.Invoke("error.png", imageErrorInformation.Title, imageErrorInformation.Description, Resource.AppResource.General_OK_btn);
                }
            }

            // Brings back the default icon when no picture was saved or the placeholder was
            // cleared.
            if (NewUser.Picture == "")
                NewUser.Picture = "iconUser.png";

            IsBusy = false;
            // The main user gets an Administrator permission for the new user's Id, with the
            // listed permission codes.
            MainUser.Permissions.Add(new Permission() { Role = Role.Administrator, UserId = NewUser.Id, PermissionCodes = new System.Collections.Generic.List<Welsarex.Asgard.Backend.Models.Common.PermissionCode>() { Welsarex.Asgard.Backend.Models.Common.PermissionCode.ReadProcessorInformation, Welsarex.Asgard.Backend.Models.Common.PermissionCode.ModifyProcessorInformation, Welsarex.Asgard.Backend.Models.Common.PermissionCode.CancelCompletedAndInProgressJobs, Welsarex.Asgard.Backend.Models.Common.PermissionCode.InitiateBasicDataDigests, Welsarex.Asgard.Backend.Models.Common.PermissionCode.FetchBasicDataDigests, Welsarex.Asgard.Backend.Models.Common.PermissionCode.ModifyBasicDataDigests, Welsarex.Asgard.Backend.Models.Common.PermissionCode.InitiateHiprecDataDigests, Welsarex.Asgard.Backend.Models.Common.PermissionCode.ModifyHiprecDataDigests, Welsarex.Asgard.Backend.Models.Common.PermissionCode.RequestRemoteAssistance, Welsarex.Asgard.Backend.Models.Common.PermissionCode.ModifyIsobusDeviceDescriptions, Welsarex.Asgard.Backend.Models.Common.PermissionCode.PerformFirmwareUpdates, Welsarex.Asgard.Backend.Models.Common.PermissionCode.ReadLogFiles, Welsarex.Asgard.Backend.Models.Common.PermissionCode.ReadUserInformation } });
            NewUser.Managers.Add(MainUser);
            NewUser.Permissions.Add(new Permission() { Role = Role.Managed, UserId = MainUser.Id });
            // Local links are only added after the user was created remotely, so a failure there
            // leaves the main user's lists unchanged.
            MainUser.ManagedUsers.Add(NewUser);
            // Called once all links have been added to MainUser.
            MainUserUpdate(MainUser);
            await DisplayDialog.Invoke("success.png", Resource.AppResource.General_Success_dialog,
                Resource.AppResource.ConnectionWizard_OwnersPage_NewUserCreated_txt, Resource.AppResource.General_OK_btn);

            // Pops before returning true, so processor linking in OnSaveCommand runs after this
            // view has closed.
            await PopView(new ViewTransitionArgs(false, true));

            return true;
        }
        #endregion

        #region CMD_CANCEL

        public System.Windows.Input.ICommand CancelCommand { get; }

        /// <summary>
        /// Method triggered when the user clicks on the cancel button.
        /// </summary>
        /// <returns>Task</returns>
        private async Task OnCancelCommand()
        {
            ChangeCommandsCanExecute(false);
            var result = await DisplayDialog.Invoke("", Resource.AppResource.General_Cancel_title,
                Resource.AppResource.General_CancelLooseChanges_dialog, Resource.AppResource.General_No_btn, Resource.AppResource.General_Yes_txt);
            // The view closes only when the dialog returns true. Either way, the commands are
            // re-enabled.
            if (result) await PopView(new ViewTransitionArgs(false, true));
            ChangeCommandsCanExecute(true);
        }
        #endregion

        #region CMD_ADD_PICTURE_FROM_GALLERY

        public System.Windows.Input.ICommand ChooseFromGalleryCommand { get; }
        /// <summary>
        /// Method triggered when the user wants to add a picture from his gallery.
        /// </summary>
        /// <returns>Task</returns>
        private async Task OnChooseFromGalleryCommand()
        {
            ChangeCommandsCanExecute(false);
            var image = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();

            if (image != null && image.Length != 0)
            {
                imageData = image;
                ImageSource = ImageSource.FromStream(() => new MemoryStream(imageData));
            }

            ChangeCommandsCanExecute(true);
        }
        #endregion

        #region CMD_ADD_FIRST_NAME
        public ICommand FirstNameCommand { get; }
        /// <summary>
        /// Runs synchronously and returns a completed task. It capitalizes the first character,
        /// then marks the name valid when the trimmed text is non-empty and the full text is at
        /// most 20 characters. For example, "anna" becomes "Anna" and is valid.
        /// </summary>
        private Task OnFirstNameChanged(object parameter)
        {
            var entryControl = (EntryControl)parameter;
            if (!string.IsNullOrEmpty(entryControl.Text))
            {
                entryControl.Text = entryControl.Text.FirstCharToUpper();
            }
            var isValid = !string.IsNullOrEmpty(entryControl.Text.Trim()) && entryControl.Text.Length <= 20;
            entryControl.IsValid = isValid;
            IsFirstNameValid = isValid;
            return Task.CompletedTask;

        }
        #endregion

        #region CMD_ADD_LAST_NAME
        public ICommand LastNameCommand { get; }
        /// <summary>
        /// Only the length is checked, so an empty last name is valid and 21 or more characters is
        /// invalid. The result goes to both the entry and IsLastNameValid.
        /// </summary>
        private Task OnLastNameChanged(object parameter)
        {
            var entryControl = (EntryControl)parameter;
            var isValid = entryControl.Text.Length <= 20;
            entryControl.IsValid = isValid;
            IsLastNameValid = isValid;
            return Task.CompletedTask;
        }
        #endregion

        /// <summary>
        /// Property that is mainly used as source for the image on the button.
        /// </summary>
        public ImageSource ImageSource
        {
            get => imageSource;
            set => SetObservableProperty(ref imageSource, value);
        }

        /// <summary>
        /// Property that handles and stores the information of the user to create.
        /// </summary>
        public FinetunerUser NewUser
        {
            get => newUser;
            set => SetObservableProperty(ref newUser, value);
        }

        /// <summary>
        /// Property that represents the text for the proceed button.
        /// </summary>
        public string ProceedButtonText
        {
            get => proceedButtonText;
            set => SetObservableProperty(ref proceedButtonText, value);
        }

        /// <summary>
        /// Property that verify if the first name is valid.
        /// </summary>
        public bool IsFirstNameValid
        {
            get => isFirstNameValid;
            set => SetObservableProperty(ref isFirstNameValid, value);
        }

        public bool IsLastNameValid
        {
            get => isLastNameValid;
            set => SetObservableProperty(ref isLastNameValid, value);
        }

        #region Helper Methods
        /// <summary>
        /// Resizes the picked bytes, saves them under the current Id, and encodes the resized bytes
        /// for upload. Picture is set to "" before the path, so the same path still produces a
        /// change of value. Without a picked image, nothing changes.
        /// </summary>
        private void SaveImage()
        {
            if (imageData != null)
            {
                var imageSaver = DependencyService.Get<ISaveImage>();

                var resizedImageData = imageSaver.ResizeImage(imageData);

                var picturePath = imageSaver.SavePicture(NewUser.Id.ToString(), resizedImageData);

                NewUser.Picture = "";
                NewUser.Picture = picturePath;
                imageBase64 = Convert.ToBase64String(resizedImageData);
            }
        }

        /// <summary>
        /// Checks whether the first name and the last name are valid.
        /// </summary>
        /// <returns>True if both are valid, false otherwise </returns>
        private bool CheckFields()
        {
            // There is no country check here, unlike the missing-data flow. Only the two name
            // flags decide.
            return IsFirstNameValid && IsLastNameValid;
        }

        #endregion
    }
}
