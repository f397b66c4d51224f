/*
 * Backs a screen for editing a user's profile, keeping every edit on a clone of the user until
 * save. On save it checks the fields and stores any picked gallery image. It then copies the
 * clone's fields into either the main user or one of its managed users, along with the matching
 * entries in each Managers list. Outside demo mode it sends the user and any new picture to the
 * REST service, and it puts the old values back if that update fails. Each command handler clears
 * one shared flag for its whole run and sets it again at the end, so a second action can't start
 * mid-way. The user stores the country as an abbreviation, while the picker shows translated names
 * converted by the country converter service.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Abstractions;
using Finetuner.Controls.Entries;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Country;
using Finetuner.Services.Country.ConverterService;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Finetuner.ViewModels.Base;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;

namespace Finetuner.ViewModels.User
{
    public static class CultureInfoExtensions
    {
        static readonly CultureInfo defaultCultureInfo = new CultureInfo("en-GB");

        /// <summary>
        /// Builds a case-sensitive comparer (ignoreCase is false) for the given culture. If the
        /// framework throws while creating it, the comparer for the en-GB fallback culture is
        /// returned instead.
        /// </summary>
        public static StringComparer GetStringComparerOrDefault(this CultureInfo cultureInfo)
        {
            try
            {
                return StringComparer.Create(cultureInfo, false);
            }
            catch (Exception)
            {
                return StringComparer.Create(defaultCultureInfo, false);
            }
        }
    }

    public class EditUserViewModel :
        BaseViewModel
    {
        readonly IAnalyticsService analyticsService;
        /// <summary>
        /// Raw bytes from the gallery picker. The field stays null until a non-empty image is
        /// picked, and SaveImage does nothing while it is null or empty.
        /// </summary>
        byte[] imageData = null;
        readonly ICountryService countryService;
        readonly ICountryConverterService countryConverterService;

        bool isCountryValid;
        string selectedCountry;
        FinetunerUser tempUser;
        FinetunerUser selectedUser;
        ImageSource imageSource;
        /// <summary>
        /// Base64 of the resized picture, set by SaveImage. While it is still the empty string,
        /// UpdateUserOnTheServer uploads no picture.
        /// </summary>
        string imageBase64 = string.Empty;
        /// <summary>
        /// The single CanExecute flag read by all six commands. It is changed only through
        /// ChangeCommandsCanExecute, so that CanExecuteChanged gets raised.
        /// </summary>
        bool commandsCanExecute = true;
        public string Message { get; set; } = "";
        /// <summary>
        /// Starts as today's date. Save copies it into TempUser only when it is strictly before
        /// today, so an untouched default leaves a missing date of birth unset.
        /// </summary>
        DateTime dateOfBirth = DateTime.Now.Date;

        ObservableCollection<string> countriesSource = new ObservableCollection<string>();
        /// <summary>
        /// The services are handed to SetupPage as parameters because the fields holding them are
        /// assigned only after it runs.
        /// </summary>
        public EditUserViewModel(FinetunerUser userToEdit, ICountryService countryService, ICountryConverterService countryConverterService, IAnalyticsService analyticsService)
        {
            SetupPage(userToEdit, countryService, countryConverterService);

            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            this.countryService = countryService ?? throw new ArgumentNullException(nameof(countryService));
            this.countryConverterService = countryConverterService ?? throw new ArgumentNullException(nameof(countryConverterService)); ;

            // Each command wraps its async handler in an async lambda, and its CanExecute delegate
            // reads commandsCanExecute.
            SaveChangesCommand = new Command(async () => await OnSaveChangesCommand(), () => commandsCanExecute);

            CancelChangesCommand = new Command(async () => await OnCancelChangesCommand(), () => commandsCanExecute);

            ChooseFromGalleryCommand = new Command(async () => await OnChooseFromGalleryCommand(), () => commandsCanExecute);

            RequiredFieldsChangedCommand = new Command<object>(async (object obj) => await OnRequiredFieldsChanged(obj), (_) => commandsCanExecute);

            OptionalFieldsChangedCommand = new Command<object>(async (object obj) => await OnOptionalFieldsChanged(obj), (_) => commandsCanExecute);
            CountryChangedCommand = new Command<string>((string x) => OnCountryChangedCommand(x), (string x) => commandsCanExecute);

            analyticsService.TrackEvent("EditUserPageOpened", null);
        }

        private void SetupPage(FinetunerUser userToEdit, ICountryService countryService, ICountryConverterService countryConverterService)
        {
            Title = AppResource.UserPage_PersonalizeProfile_txt;
            // The clone takes the edits bound from the page, while SelectedUser keeps the
            // reference that was passed in. The edits reach the real user objects only through
            // UpdateUser on save.
            TempUser = (FinetunerUser)userToEdit.Clone();
            SelectedUser = userToEdit;
            CountriesSource = new ObservableCollection<string>(countryService.GetAllCountriesInfo().Select(x => x.TranslatedName));
            ImageSource = TempUser.Picture;
            // Both limits are strings. The maximum is today's date formatted as "dd.MMM.yyyy" with
            // the current culture, so the month abbreviation follows that culture.
            MinimumDate = "01.Jan.1900";
            MaximumDate = DateTime.Now.Date.ToString("dd.MMM.yyyy");
            if (TempUser.DateOfBirth.HasValue)
            {
                DateOfBirth = TempUser.DateOfBirth.Value;
            }

            // A missing country, or an abbreviation the converter can't translate, leaves
            // SelectedCountry null and IsCountryValid false. In that state validation blocks
            // saving until a country is picked.
            if (string.IsNullOrEmpty(TempUser.Country))
            {
                IsCountryValid = false;
                return;
            }
            var translatedCountryName = countryConverterService.GetTranslatedNameFromAbbreviation(TempUser.Country);
            if (string.IsNullOrEmpty(translatedCountryName))
            {
                IsCountryValid = false;
                return;
            }
            SelectedCountry = translatedCountryName;
            IsCountryValid = true;
        }

        public ICommand CountryChangedCommand { get; }

        public ICommand SaveChangesCommand { get; }

        public ICommand CancelChangesCommand { get; }

        public ICommand ChooseFromGalleryCommand { get; }

        public ICommand OptionalFieldsChangedCommand { get; }

        public ICommand RequiredFieldsChangedCommand { get; }

        /// <summary>
        /// Turns the picked translated name back into an abbreviation for TempUser. If no
        /// abbreviation is found, SelectedCountry is reset to the translated name of the
        /// abbreviation already stored, which puts the picker back to its previous value.
        /// IsCountryValid is left unchanged in that case.
        /// </summary>
        void OnCountryChangedCommand(string selectedCountryTranslatedName)
        {
            IsBusy = true;
            ChangeCommandsCanExecute(false);
            string abbreviation = countryConverterService.GetAbbreviationFromTranslatedName(selectedCountryTranslatedName);
            if (!string.IsNullOrEmpty(abbreviation))
            {
                TempUser.Country = abbreviation;
                IsCountryValid = true;
            } else
            {
                var translatedName = countryConverterService.GetTranslatedNameFromAbbreviation(TempUser.Country);
                SelectedCountry = translatedName;
            }

            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        /// <summary>
        /// Each ICommand is cast to Command to raise CanExecuteChanged, so bound controls query the
        /// flag again. The cast holds for the Command&lt;T&gt; instances too, because
        /// Command&lt;T&gt; derives from Command.
        /// </summary>
        void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            (SaveChangesCommand as Command).ChangeCanExecute();
            (CancelChangesCommand as Command).ChangeCanExecute();
            (ChooseFromGalleryCommand as Command).ChangeCanExecute();
            (OptionalFieldsChangedCommand as Command).ChangeCanExecute();
            (RequiredFieldsChangedCommand as Command).ChangeCanExecute();
            (CountryChangedCommand as Command).ChangeCanExecute();
        }

        /// <summary>
        /// Commands stay disabled through validation, saving and the dialogs. They are re-enabled
        /// at the end whether the save failed or succeeded, including after the view is popped.
        /// </summary>
        async Task OnSaveChangesCommand()
        { 
            ChangeCommandsCanExecute(false);

            if (await ValidateFieldsAndShowValidationErrors())
            {
                //Check previous value of DateOfBirth and new obtain one
                if (DateOfBirth < DateTime.Now.Date
                    && DateOfBirth != TempUser.DateOfBirth)
                    tempUser.DateOfBirth = DateOfBirth;

                // Must run before UpdateUser. It sets imageBase64, which the server update checks,
                // and it points TempUser.Picture at the newly saved file, which UpdateUser then
                // copies.
                SaveImage();

                // When the update fails, the page stays open with the edits still in TempUser, so
                // the user can retry.
                var result = await UpdateUser();
                if (result)
                {
                    await DisplayDialog.Invoke("success.png", AppResource.General_Success_dialog, AppResource.UserPage_ProfilePersonalized_dialog, AppResource.General_OK_btn, null);
                    analyticsService.TrackEvent("EditUserPageSaved", null);
                    await PopView.Invoke(new ViewTransitionArgs(false, true));
                }
            }

            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// Chooses the target by email: a non-empty TempUser email equal to MainUser's email
        /// (ordinal, case-sensitive Equals) updates the main user. Otherwise the managed user with
        /// TempUser's Id is updated. In both branches the earlier values are snapshotted so they
        /// can be restored if the server call fails. The method returns false only for that
        /// failure.
        /// </summary>
        async Task<bool> UpdateUser()
        {
            if (!string.IsNullOrEmpty(TempUser.Email) && TempUser.Email.Equals(MainUser.Email))
            {
                string previousName = MainUser.FirstName;
                string previousLastName = MainUser.LastName;
                DateTime? previousDateOfBirth = MainUser.DateOfBirth;
                string previousStreet = MainUser.Street;
                string previousCity = MainUser.City;
                string previousPostalCode = MainUser.PostalCode;
                string previousCountry = MainUser.Country;
                string previousPicture = MainUser.Picture;

                // In this branch the string fields are trimmed before they are copied. The
                // managed-user branch copies them untrimmed.
                MainUser.FirstName = TempUser.FirstName.Trim();
                MainUser.LastName = TempUser.LastName.Trim();
                MainUser.DateOfBirth = TempUser.DateOfBirth;
                MainUser.Street = TempUser.Street.Trim();
                MainUser.City = TempUser.City.Trim();
                MainUser.PostalCode = TempUser.PostalCode.Trim();
                MainUser.Country = TempUser.Country.Trim();
                MainUser.Picture = TempUser.Picture;

                // The main user's copy in each managed user's Managers list gets the same values.
                // Single requires exactly one entry with TempUser's Id in each list.
                foreach (var managedUser in MainUser.ManagedUsers)
                {
                    var managerUserToUpdate = managedUser.Managers.Where(usr => usr.Id == TempUser.Id)?.Single();
                    int i = managedUser.Managers.IndexOf(managerUserToUpdate);
                    var manager = managedUser.Managers[i];
                    manager.FirstName = TempUser.FirstName.Trim();
                    manager.LastName = TempUser.LastName.Trim();
                    manager.DateOfBirth = TempUser.DateOfBirth;
                    manager.Street = TempUser.Street.Trim();
                    manager.City = TempUser.City.Trim();
                    manager.PostalCode = TempUser.PostalCode.Trim();
                    manager.Country = TempUser.Country.Trim();
                    manager.Picture = TempUser.Picture;
                }

                // In demo mode no request is made and the local changes are kept.
                if (!Settings.IsDemoMode)
                {
                    // The picture name "iconUser.png" is sent to the server as an empty string.
                    // The block after the server call sets it back.
                    if (MainUser.Picture == "iconUser.png")
                        MainUser.Picture = "";
                    if (!await UpdateUserOnTheServer(MainUser))
                    {
                        // The rollback restores both the main user and every manager copy from the
                        // snapshot taken before the copy.
                        MainUser.FirstName = previousName;
                        MainUser.LastName = previousLastName;
                        MainUser.DateOfBirth = previousDateOfBirth;
                        MainUser.Street = previousStreet;
                        MainUser.City = previousCity;
                        MainUser.PostalCode = previousPostalCode;
                        MainUser.Country = previousCountry;
                        MainUser.Picture = previousPicture;

                        foreach (var managedUser in MainUser.ManagedUsers)
                        {
                            var managerUserToUpdate = managedUser.Managers.Where(usr => usr.Id == TempUser.Id)?.Single();
                            int i = managedUser.Managers.IndexOf(managerUserToUpdate);
                            var manager = managedUser.Managers[i];
                            manager.FirstName = previousName;
                            manager.LastName = previousLastName;
                            manager.DateOfBirth = previousDateOfBirth;
                            manager.Street = previousStreet;
                            manager.City = previousCity;
                            manager.PostalCode = previousPostalCode;
                            manager.Country = previousCountry;
                            manager.Picture = previousPicture;
                        }
                        return false;
                    }
                }

                // Runs after a successful update or in demo mode. An empty picture becomes
                // "iconUser.png" again on the main user and on each of its manager copies.
                if (MainUser.Picture == "")
                {
                    MainUser.Picture = "iconUser.png";

                    foreach (var managedUser in MainUser.ManagedUsers)
                    {
                        var managerUserToUpdate = managedUser.Managers.Where(usr => usr.Id == TempUser.Id)?.Single();
                        int i = managedUser.Managers.IndexOf(managerUserToUpdate);
                        var manager = managedUser.Managers[i];
                        manager.Picture = "iconUser.png";
                    }
                }

                MainUserUpdate(MainUser);
            }
            else
            {
                // Single throws unless exactly one managed user has TempUser's Id, so the index
                // lookups below always find an entry.
                var managedUserToUpdate = MainUser.ManagedUsers.Where(usr => usr.Id == TempUser.Id)?.Single();
                var index = MainUser.ManagedUsers.IndexOf(managedUserToUpdate);
                var managedUser = MainUser.ManagedUsers[index];

                string previousName = managedUser.FirstName;
                string previousLastName = managedUser.LastName;
                DateTime? previousDateOfBirth = managedUser.DateOfBirth;
                string previousStreet = managedUser.Street;
                string previousCity = managedUser.City;
                string previousPostalCode = managedUser.PostalCode;
                string previousCountry = managedUser.Country;
                string previousPicture = managedUser.Picture;

                managedUser.FirstName = TempUser.FirstName;
                managedUser.LastName = TempUser.LastName;
                managedUser.DateOfBirth = TempUser.DateOfBirth;
                managedUser.Street = TempUser.Street;
                managedUser.City = TempUser.City;
                managedUser.PostalCode = TempUser.PostalCode;
                managedUser.Country = TempUser.Country;
                managedUser.Picture = TempUser.Picture;

                // Records whether the edited managed user also appears in its own Managers list.
                // When it does not, manager stays null, and the picture handling and rollback
                // below skip it.
                bool isManager = false;
                FinetunerUser manager = null;

                if (managedUser.Managers.Any(m => m.Id == TempUser.Id))
                {
                    isManager = true;
                    var managerUserToUpdate = managedUser.Managers.Where(usr => usr.Id == TempUser.Id)?.Single();
                    int i = managedUser.Managers.IndexOf(managerUserToUpdate);
                    manager = managedUser.Managers[i];
                    manager.FirstName = TempUser.FirstName;
                    manager.LastName = TempUser.LastName;
                    manager.DateOfBirth = TempUser.DateOfBirth;
                    manager.Street = TempUser.Street;
                    manager.City = TempUser.City;
                    manager.PostalCode = TempUser.PostalCode;
                    manager.Country = TempUser.Country;
                    manager.Picture = TempUser.Picture;
                }

                if (!Settings.IsDemoMode)
                {
                    if (managedUser.Picture == "iconUser.png")
                    {
                        managedUser.Picture = "";

                        if(isManager)
                            manager.Picture = "";
                    }

                    // If this call fails, both the managed user and its manager copy get the
                    // snapshot values back.
                    if (!await UpdateUserOnTheServer(managedUser))
                    {
                        managedUser.FirstName = previousName;
                        managedUser.LastName = previousLastName;
                        managedUser.DateOfBirth = previousDateOfBirth;
                        managedUser.Street = previousStreet;
                        managedUser.City = previousCity;
                        managedUser.PostalCode = previousPostalCode;
                        managedUser.Country = previousCountry;
                        managedUser.Picture = previousPicture;

                        if(manager != null)
                        {
                            manager.FirstName = previousName;
                            manager.LastName = previousLastName;
                            manager.DateOfBirth = previousDateOfBirth;
                            manager.Street = previousStreet;
                            manager.City = previousCity;
                            manager.PostalCode = previousPostalCode;
                            manager.Country = previousCountry;
                            manager.Picture = previousPicture;
                        }
                        return false;
                    }
                }

                if (managedUser.Picture == "")
                {
                    managedUser.Picture = "iconUser.png";
                    if (isManager)
                        manager.Picture = "iconUser.png";
                }

                // Both the edited user and the main user are passed on after the managed user
                // changes, so views that show either one can refresh.
                UpdateUserInViewModels(TempUser, managedUser);
                MainUserUpdate(MainUser);
            }

            return true;
        }

        async Task OnCancelChangesCommand()
        {

            ChangeCommandsCanExecute(false);

            // The page is popped only when the dialog returns true. Otherwise it stays open with
            // the edits intact.
            bool result = await DisplayDialog.Invoke("", AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);

            if (result)
                await PopView.Invoke(new ViewTransitionArgs(false, true));

            ChangeCommandsCanExecute(true);
        }

        async Task OnChooseFromGalleryCommand()
        {
            ChangeCommandsCanExecute(false);

            // The picker is resolved through DependencyService on every call. A null or empty
            // result keeps the previous image and leaves imageData unchanged.
            byte[] image = await DependencyService.Get<IPicturePicker>().GetImageStreamAsync();

            if (image != null && image.Length > 0)
            {
                imageData = image;
                // The stream factory reads the imageData field each time it is called, so it
                // always serves the latest picked bytes.
                ImageSource = ImageSource.FromStream(() => new MemoryStream(imageData));
            }

            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// Optional fields are valid up to 20 characters, and empty text is also valid. For
        /// example, 21 characters marks the entry invalid.
        /// </summary>
        Task OnOptionalFieldsChanged(object parameter)
        {
            var entry = (EntryControl)parameter;

            entry.IsValid = entry.Text.Length <= 20;

            return Task.CompletedTask;
        }

        Task OnRequiredFieldsChanged(object parameter)
        {
            var entry = (EntryControl)parameter;

            // Trimming applies only to the emptiness test, while the length limit counts the
            // untrimmed text. So "  ab" is valid and 21 characters is not.
            entry.IsValid = !string.IsNullOrEmpty(entry.Text.Trim()) && entry.Text.Length <= 20;
            if (!String.IsNullOrEmpty(entry.Text))
            {
                // Runs even when the entry is invalid, so text made only of spaces is still passed
                // to FirstCharToUpper.
                entry.Text = entry.Text.FirstCharToUpper();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Lets callers in the base view model re-enable the commands, for example after a command
        /// was left disabled.
        /// </summary>
        public override void RestoreCommands()
        {
            ChangeCommandsCanExecute(true);
        }

        public bool IsCountryValid
        {
            get => this.isCountryValid;
            set => this.SetObservableProperty(ref this.isCountryValid, value);
        }

        public string SelectedCountry
        {
            get => this.selectedCountry;
            set => this.SetObservableProperty(ref this.selectedCountry, value);
        }

        public ObservableCollection<string> CountriesSource
        {
            get => this.countriesSource;
            private set => this.SetObservableProperty(ref this.countriesSource, value);
        }

        public FinetunerUser TempUser
        {
            get => this.tempUser;
            set => this.SetObservableProperty(ref this.tempUser, value);
        }

        public FinetunerUser SelectedUser
        {
            get => this.selectedUser;
            set => this.SetObservableProperty(ref this.selectedUser, value);
        }

        public ImageSource ImageSource
        {
            get => this.imageSource;
            set => this.SetObservableProperty(ref this.imageSource, value);
        }

        /// <summary>
        /// These flags are plain auto-properties that raise no change notification. Nothing in this
        /// class reads or sets them.
        /// </summary>
        public bool IsFirstNameNotEmpty { get; set; }

        public bool IsLastNameValid { get; set; }

        public bool IsStreetValid { get; set; }

        public bool IsCityValid { get; set; }

        public bool IsPostalCodeValid { get; set; }

        /// <summary>
        /// The date limits are set once in SetupPage and raise no change notification.
        /// </summary>
        public string MinimumDate { get; set; }
        public string MaximumDate { get; set; }
        public DateTime DateOfBirth
        {
            get => this.dateOfBirth;
            set => this.SetObservableProperty(ref this.dateOfBirth, value);
        }
        /// <summary>
        /// TryAndHandleRemoteRequest returns a pair: a non-null Item1 means success, and Item2
        /// carries the error Title and Description shown in the dialog. The picture is uploaded
        /// only after the user update succeeds and only if SaveImage produced Base64. A failed
        /// picture upload does not change the returned result.
        /// </summary>
        async Task<bool> UpdateUserOnTheServer(FinetunerUser user)
        {
            IsBusy = true;

            var result = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.Update(user));

            if (result.Item1 != null)
            {
                if (imageBase64 != string.Empty)
                {
                    var imageResult = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.SetUserPicture(user.Id, imageBase64));

                    if (imageResult.Item1 != null)
                    {
                        //Reload picture
                        TempUser.Picture = "";
                        // Setting the picture to an empty string first and then to the file path
                        // makes the bound image load again, even though the path is the same as
                        // before.
                        TempUser.Picture = DependencyService.Get<ISaveImage>().GetFilePath(TempUser.Id.ToString());

                        SelectedUser.Picture = "";
                        SelectedUser.Picture = DependencyService.Get<ISaveImage>().GetFilePath(TempUser.Id.ToString());

                        long activePictureId;
                        // Item1 is converted through its string form. If parsing fails, TryParse
                        // leaves activePictureId at 0, and that value is stored.
                        Int64.TryParse(imageResult.Item1.ToString(), out activePictureId);
                        user.ActivePictureId = activePictureId;
                    }
                }

            } else
            {
                await DisplayDialog.Invoke("error.png", result.Item2.Title, result.Item2.Description, AppResource.General_OK_btn, null);
                IsBusy = false;
                return false;
            }
            IsBusy = false;
            return result.Item1 != null;
        }

        /// <summary>
        /// Resizes the picked image, saves it under the user's Id, and keeps its Base64 for the
        /// upload. It then points TempUser.Picture at the saved file path.
        /// </summary>
        void SaveImage()
        {
            if (imageData == null || imageData.Length == 0)
                return;

            ISaveImage im = DependencyService.Get<ISaveImage>();

            byte[] resizedImageData = im.ResizeImage(imageData);

            im.SavePicture(TempUser.Id.ToString(), resizedImageData);

            imageBase64 = Convert.ToBase64String(resizedImageData);

            //Remove old image from images cache and set new one.
            TempUser.Picture = "";
            TempUser.Picture = DependencyService.Get<ISaveImage>().GetFilePath(TempUser.Id.ToString());
        }

        /// <summary>
        /// The checks run in order: first name, then country, then length. The first failure shows
        /// its dialog and returns false, so only one error appears at a time.
        /// </summary>
        private async Task<bool> ValidateFieldsAndShowValidationErrors()
        {
            // Trim throws if FirstName is null. The 20-character checks below also
            // assume LastName, Street, City and PostalCode are not null.
            if (TempUser.FirstName.Trim() == string.Empty)
            {
                await DisplayDialog.Invoke("", AppResource.General_InvalidInformation_error, AppResource.UserPage_MissingFirstName_error, AppResource.General_OK_btn, null);
                return false;
            }

            // IsCountryValid stays false from SetupPage when the stored country is missing or
            // can't be translated. It turns true only after a picked name converts to an
            // abbreviation.
            if (string.IsNullOrWhiteSpace(TempUser.Country) || !IsCountryValid)
            {
                await DisplayDialog.Invoke("", AppResource.General_InvalidInformation_error, AppResource.General_Failed_error, AppResource.General_OK_btn, null);
                return false;
            }

            // The limit is checked on untrimmed lengths, the same way the entry handlers check it.
            // So a 21-character name with trailing spaces fails here even though UpdateUser would
            // trim it.
            if (TempUser.FirstName.Length > 20 ||
                TempUser.LastName.Length > 20 ||
                TempUser.Street.Length > 20 ||
                TempUser.City.Length > 20 ||
                TempUser.PostalCode.Length > 20)
            {
                await DisplayDialog.Invoke("", AppResource.General_InvalidInformation_error, AppResource.General_CharacterLimit20_txt, AppResource.General_OK_btn, null);
                return false;
            }

            return true;
        }
    }
}
