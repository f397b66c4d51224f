/*
 * Lets the signed-in user complete a profile with first name, last name, country and an optional
 * picture, and then saves it to the backend. The constructor edits the current main user and fills
 * a list of translated country names. It also creates six commands that share one enable flag, so
 * while any handler runs, ChangeCommandsCanExecute disables all of them. The entry and country
 * commands set the validity flags. The next command checks those flags, updates the user remotely,
 * uploads a resized picture, and moves to the page that matches the returned user status. The
 * cancel command logs out after the user confirms.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Finetuner.Models;
using Finetuner.Helpers;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Controls.Entries;
using Finetuner.Services.Navigation;
using Finetuner.Services.Authentication;
using Welsarex.Asgard.Backend.Models.DTO;
using Finetuner.Exceptions;
using Finetuner.Services.Country;
using Finetuner.Abstractions;
using System.IO;
using System.Windows.Input;
using Finetuner.Services.Country.ConverterService;
using Finetuner.Services.UserService;
using System.Linq;
using Finetuner.ViewModels.Wizard;
using Finetuner.Resource;

namespace Finetuner.ViewModels.User
{
    public class MissingDataViewModel : BaseViewModel
    {
        /// <summary>
        /// Bytes of the picture chosen from the gallery. This stays null until a non-empty image is
        /// picked, and SaveImage does nothing while it is null.
        /// </summary>
        private byte[] imageData;
        private readonly IUserManagementService userManagementService;
        private readonly ILogoutService logoutService;
        private readonly ICountryService countryService;
        private readonly ICountryConverterService countryConverterService;

        private bool isFirstNameValid;

        /// <summary>
        /// Starts true because an empty last name is accepted. Only a text longer than 20
        /// characters sets it to false.
        /// </summary>
        public bool IsLastNameValid { get; set; } = true;
        /// <summary>
        /// Starts false and is set to true only by OnCountryButtonCommand, so CheckFields fails
        /// until a chosen country resolves to an abbreviation.
        /// </summary>
        private bool isCountryValid;

        private FinetunerUser user;

        private string proceedButtonText;

        /// <summary>
        /// Stays empty unless SaveImage encodes a picture. OnNextCommand uploads a picture only
        /// when this is non-empty.
        /// </summary>
        private string imageBase64 = string.Empty;

        private ImageSource imageSource;
        private FinetunerUser newUser;
        /// <summary>
        /// Shared by the CanExecute predicate of every command. It is switched only through
        /// ChangeCommandsCanExecute, so that bound controls are told to re-query.
        /// </summary>
        private bool commandsCanExecute = true;
        private ObservableCollection<string> countriesSource = new ObservableCollection<string>();

        public MissingDataViewModel(IUserManagementService userManagementService, ILogoutService logoutService,
            ICountryService countryService, ICountryConverterService countryConverterService)
        {
            Title = Resource.AppResource.General_ProfileInformation_txt;

            ProceedButtonText = Resource.AppResource.General_Save_btn;

            // Editing starts from the current main user. The first-name flag is seeded from the
            // existing name, so a filled name passes without retyping it.
            NewUser = MainUser;
            IsFirstNameValid = !string.IsNullOrEmpty(NewUser.FirstName);
            ImageSource = (ImageSource)NewUser.Picture;

            // The list holds translated names only. The country command maps the chosen name back
            // to an abbreviation through countryConverterService.
            CountriesSource = new ObservableCollection<string>(countryService.GetAllCountriesInfo().Select(x => x.TranslatedName));
            this.userManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));
            this.logoutService = logoutService ?? throw new ArgumentNullException(nameof(logoutService));
            this.countryService = countryService ?? throw new ArgumentNullException(nameof(countryService));
            this.countryConverterService = countryConverterService ?? throw new ArgumentNullException(nameof(countryConverterService));

            NextCommand = new Command(async () => await OnNextCommand(), () => commandsCanExecute);
            CancelCommand = new Command(async () => await OnCancelCommand(), () => commandsCanExecute);
            ChooseFromGalleryCommand = new Command(async () => await OnChooseFromGalleryCommand(), () => commandsCanExecute);
            LastNameCommand = new Command<object>(OnLastNameChanged, _ => commandsCanExecute);
            FirstNameCommand = new Command<object>(OnFirstNameChanged, _ => commandsCanExecute);
            CountryButtonCommand = new Command<string>(x => OnCountryButtonCommand(x), x => commandsCanExecute);
        }

        /// <summary>
        /// Converts the selected translated name into a country abbreviation. On a null or empty
        /// result, neither Country nor IsCountryValid changes, so an earlier valid choice is kept.
        /// </summary>
        private void OnCountryButtonCommand(string selectedCountryTranslatedName)
        {
            IsBusy = true;
            ChangeCommandsCanExecute(false);

            var countryAbbrevation = countryConverterService.GetAbbreviationFromTranslatedName(selectedCountryTranslatedName);

            if (!string.IsNullOrEmpty(countryAbbrevation))
            {
                NewUser.Country = countryAbbrevation;
                IsCountryValid = true;
            }
            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        /// <summary>
        /// Stores the flag and then calls ChangeCanExecute on every command, so buttons and entries
        /// enable or disable together. The casts work because Command&lt;T&gt; derives from
        /// Command.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)NextCommand).ChangeCanExecute();
            ((Command)CountryButtonCommand).ChangeCanExecute();
            ((Command)CancelCommand).ChangeCanExecute();
            ((Command)ChooseFromGalleryCommand).ChangeCanExecute();
            ((Command)LastNameCommand).ChangeCanExecute();
            ((Command)FirstNameCommand).ChangeCanExecute();
        }

        #region CMD_NEXT

        public ICommand NextCommand { get; }
        public ICommand CountryButtonCommand { get; }

        /// <summary>
        /// Method triggered when the user fill up those information for the first time.
        /// </summary>
        /// <returns>Task</returns>
        private async Task OnNextCommand()
        {
            // All commands are disabled before the first await, so a second tap cannot start
            // another update while this one is still running.
            ChangeCommandsCanExecute(false);
            if (CheckFields())
            {
                IsBusy = true;

                // Names and country are trimmed before they are sent. For example, " Anna " is
                // sent as "Anna". The email is always taken from Settings rather than from the
                // edited user.
                NewUser.FirstName = NewUser.FirstName.Trim();
                NewUser.LastName = NewUser.LastName.Trim();
                NewUser.Country = NewUser.Country.Trim();
                NewUser.Email = Settings.Email;


                // The wrapper returns a result together with error information. A null result
                // means the request failed, and errorInformation then holds the title and text to
                // show.
                var (updateResult, errorInformation) = await RestService.Instance
                    .TryAndHandleRemoteRequest(async () => await RestService.Instance.Update(NewUser));

                // On failure the error is shown, busy state and commands are restored, and the
                // method returns without navigating.
                if (updateResult == null)
                {
                    await DisplayDialog.Invoke("error.png", errorInformation.Title, errorInformation.Description, Resource.AppResource.General_OK_btn);
                    IsBusy = false;
                    ChangeCommandsCanExecute(true);
                    return;
                }

                // The status, Id, picture and MainUser are updated only when the result is the
                // backend User DTO. Any other non-null result goes straight to navigation.
                if (updateResult is Welsarex.Asgard.Backend.Models.DTO.User result)
                {
                    userManagementService.UpdateUserState(result.UserStatus);

                    // The Id must be set before SaveImage, because the saved file is named after
                    // NewUser.Id and the picture upload also uses this Id.
                    NewUser.Id = result.Id;

                    SaveImage();

                    if (imageBase64 != string.Empty)
                    {
                        // A failed picture upload (null imageResult) leaves ActivePictureId
                        // unchanged and shows no dialog.
                        var (imageResult, imageErrorInformation) = await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                            await RestService.Instance.SetUserPicture(NewUser.Id, imageBase64));

                        if (imageResult != null)
                        {
                            // The result text is parsed as the new picture id. For example, "42"
                            // gives 42, while text that does not parse gives 0, which is then
                            // stored.
                            long.TryParse(imageResult.ToString(), out long activePictureId);
                            NewUser.ActivePictureId = activePictureId;
                        }
                    }

                    // Assigned after the upload, so the stored main user carries the new Id,
                    // picture path and picture id.
                    MainUser = NewUser;
                    await DisplayDialog.Invoke("success.png", Resource.AppResource.General_Success_dialog,
                        Resource.AppResource.UserPage_ProfilePersonalized_dialog, Resource.AppResource.General_OK_btn);
                }
                IsBusy = false;

                // Navigation depends on the user status set earlier through UpdateUserState.
                await TransitionToPageDependingOfUserStatus();
            }
            else
            {
                // Dialogs are chosen in order: a blank first name first, then a missing or
                // unresolved country, then the length limit. For example, a valid first name and
                // country with a 25-character last name reach the third branch. If no branch
                // matches, no dialog appears.
                if (string.IsNullOrWhiteSpace(NewUser.FirstName))
                    await DisplayDialog.Invoke("", Resource.AppResource.General_InvalidInformation_error,
                    Resource.AppResource.UserPage_MissingFirstName_error, Resource.AppResource.General_OK_btn);
                else if (string.IsNullOrWhiteSpace(NewUser.Country) || !IsCountryValid)
                {
                    await DisplayDialog.Invoke("", Resource.AppResource.General_InvalidInformation_error,
                    Resource.AppResource.General_Failed_error, Resource.AppResource.General_OK_btn);
                }
                else if (NewUser.FirstName.Trim().Length > 20 || NewUser.LastName.Trim().Length > 20)
                    await DisplayDialog.Invoke("", Resource.AppResource.General_ProfileInformation_txt,
                        Resource.AppResource.General_CharacterLimit20_txt, Resource.AppResource.General_OK_btn);
            }
            // Re-enables the commands after both the success path and the validation-failure path.
            // The remote-failure path has already done this before returning.
            ChangeCommandsCanExecute(true);
        }
        #endregion

        #region CMD_CANCEL

        public ICommand CancelCommand { get; }

        /// <summary>
        ///   Method triggered when the user clicks on the cancel button while submitting it's information for the first time
        /// </summary>
        /// <returns></returns>
        private async Task OnCancelCommand()
        {
            ChangeCommandsCanExecute(false);
            // The logout steps run only when the dialog returns true. Otherwise the commands are
            // re-enabled and nothing else happens.
            var dialogResponse = await DisplayDialog.Invoke("", Resource.AppResource.General_Cancel_title,
                Resource.AppResource.General_Cancel_MissingProfileInformation_txt, Resource.AppResource.General_Cancel_btn, Resource.AppResource.General_OK_btn);
            if (!dialogResponse) { ChangeCommandsCanExecute(true); return; }

            try
            {
                // Logout runs first, then the first modal page's navigation stack is popped to its
                // root, and only then are MainUser and storage reset. ModalStack[0] needs at least
                // one modal page open.
                await logoutService.PerformLogoutAsync();
                await Application.Current.MainPage.Navigation.ModalStack[0].Navigation.PopToRootAsync(true);
                Settings.MainUser = new FinetunerUser();
                logoutService.ClearStorageAndResetStatefulServices();
            }
            catch (BackendRequestFailedException exception)
            {
                // A BackendRequestFailedException from any step skips the steps after it, so the
                // main user and storage are not reset in that case.
                await DisplayDialog.Invoke("error.png", exception.ErrorTitle, exception.Message, Resource.AppResource.General_OK_btn);
            }
            ChangeCommandsCanExecute(true);
        }
        #endregion

        #region CMD_ADD_PICTURE_FROM_GALLERY

        public ICommand ChooseFromGalleryCommand { get; }
        /// <summary>
        /// Method triggered when the user wants to add a picture from his gallery to the Finetuner.
        /// </summary>
        /// <returns>Task</returns>
        private async Task OnChooseFromGalleryCommand()
        {
            ChangeCommandsCanExecute(false);
            // The picker may return null or an empty array when nothing is chosen. In that case
            // the current picture is kept.
            var image = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();

            if (image != null && image.Length != 0)
            {
                imageData = image;
                // The factory builds a new MemoryStream from imageData each time it is called, so
                // the image can be loaded more than once.
                ImageSource = ImageSource.FromStream(() => new MemoryStream(imageData));
            }

            ChangeCommandsCanExecute(true);
        }
        #endregion

        #region CMD_LAST_NAME_ENTRY
        public ICommand LastNameCommand { get; }
        /// <summary>
        /// Only the length is checked. An empty last name is valid, while 21 or more characters
        /// makes it invalid.
        /// </summary>
        private void OnLastNameChanged(object parameter)
        {
            var entryControl = (EntryControl)parameter;
            var isValid = entryControl.Text.Length <= 20;
            entryControl.IsValid = isValid;
            IsLastNameValid = isValid;
        }
        #endregion

        #region CMD_FIRST_NAME_ENTRY

        public ICommand FirstNameCommand { get; }

        /// <summary>
        /// Capitalizes the first character before validating. For example, "anna" becomes "Anna"
        /// and is valid. A whitespace-only text, or one over 20 characters including its spaces, is
        /// invalid.
        /// </summary>
        private void OnFirstNameChanged(object parameter)
        {
            var entryControl = (EntryControl)parameter;
            if (!string.IsNullOrEmpty(entryControl.Text))
            {
                entryControl.Text = entryControl.Text.FirstCharToUpper();
            }
            var isValid = !string.IsNullOrEmpty(entryControl.Text.Trim()) && entryControl.Text.Length <= 20;
            IsFirstNameValid = isValid;

        }
        #endregion

        public ObservableCollection<string> CountriesSource
        {
            get => countriesSource;
            private set => SetObservableProperty(ref countriesSource, value);
        }
        /// <summary>
        /// Property that verify if the first name is valid.
        /// </summary>
        public bool IsFirstNameValid
        {
            get => isFirstNameValid;
            set => SetObservableProperty(ref isFirstNameValid, value);
        }

        public bool IsCountryValid
        {
            get => isCountryValid;
            set => SetObservableProperty(ref isCountryValid, value);
        }

        /// <summary>
        /// The user with missing Data.
        /// </summary>
        public FinetunerUser UserWithMissingData
        {
            get => user;
            set => SetObservableProperty(ref user, value);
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
        /// Property that stores the image source for the user picture.
        /// </summary>
        public ImageSource ImageSource
        {
            get => imageSource;
            set => SetObservableProperty(ref imageSource, value);
        }

        /// <summary>
        /// Property that handles and stores the main user information.
        /// </summary>
        public FinetunerUser NewUser
        {
            get => newUser;
            set => SetObservableProperty(ref newUser, value);
        }

        #region Helper Methods
        /// <summary>
        /// Resizes the picked bytes, saves them under the user's Id, and points Picture at the
        /// saved path. The base64 text is built from the resized bytes, so the upload matches the
        /// local file. With no picked image, nothing changes.
        /// </summary>
        private void SaveImage()
        {
            if (imageData != null)
            {
                var imageSaver = DependencyService.Get<ISaveImage>();
                var resizedImageData = imageSaver.ResizeImage(imageData);
                var picturePath = imageSaver.SavePicture(NewUser.Id.ToString(), resizedImageData);

                NewUser.Picture = picturePath;

                NewUser.Picture = ""; // trick to trigger a refresh (otherwise the outdated file is shown)
                NewUser.Picture = picturePath;
                imageBase64 = Convert.ToBase64String(resizedImageData);
            }
        }

        /// <summary>
        /// Checks whether the first name, the last name and the country are valid.
        /// </summary>
        /// <returns>True if all of them are valid, false otherwise </returns>
        private bool CheckFields()
        {
            // All three flags must be true. IsCountryValid is false until a country is chosen
            // through CountryButtonCommand.
            return IsFirstNameValid && IsLastNameValid && IsCountryValid;
        }
        #endregion
    }
}
