/*
 * Backs the details page for one medical device belonging to a given user. The constructor stores
 * the device and owner, builds the more-options menu once from the main user's role for that owner
 * and the demo-mode flag, and records a page-open event. Outside demo mode, LoadAsync fetches the
 * backend links that the website entries later search by name. Removing a device asks for
 * confirmation and calls the backend, except in demo mode. It then drops the device from the
 * cached main user and managed users, clears its cached locations, updates the parent
 * UserViewModel and pops the page. IsBusy and commandsCanExecute gate the menu command while this
 * work runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Abstractions;
using Finetuner.Configuration.RemoteControl;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.BackendResources;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.Navigation;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.User;
using Finetuner.Views;
using Finetuner.Views.Hardware;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;
using MedicalDevice = Finetuner.Models.MedicalDevice;

namespace Finetuner.ViewModels.Hardware
{
    public class HardwareViewModel : BaseViewModel
    {

        private readonly IBackendResourcesService backendResourcesService;
        private readonly IRemoteControlScreenConfiguration remoteControlScreenConfiguration;
        private readonly IAnalyticsService analyticsService;
        private readonly INavigation navigationService;
        private readonly IMoreOptionsService moreOptionsService;


        /// <summary>
        /// Starts empty, so a website lookup made before LoadAsync, or in demo mode, finds no link
        /// and returns early.
        /// </summary>
        private IEnumerable<BackendResource> allLinks = new List<BackendResource>();

        private FinetunerUser user;
        public FinetunerUser User
        {
            get => user;
            set => SetObservableProperty(ref user, value, nameof(User));
        }

        private string loggedUserFullName;
        public string LoggedUserFullName
        {
            get { return loggedUserFullName; }
            set { SetObservableProperty(ref loggedUserFullName, value, nameof(LoggedUserFullName)); }
        }

        private MedicalDevice device;
        public MedicalDevice Device
        {
            get
            {
                return device;
            }
            set
            {
                SetObservableProperty(ref device, value, nameof(Device));
            }
        }

        private bool hasMenuOptions;
        public bool HasMenuOptions
        {
            get => hasMenuOptions;
            set => SetObservableProperty(ref hasMenuOptions, value, nameof(HasMenuOptions));
        }

        private bool commandsCanExecute = true;
        /// <summary>
        /// Built once in the constructor and never rebuilt, so the menu reflects the role and demo
        /// mode as they were when the page opened.
        /// </summary>
        private IEnumerable<MoreOptionsEntry> moreOptionsEntries;

        public HardwareViewModel(MedicalDevice md, FinetunerUser owner, IBackendResourcesService backendResourcesService,
                                 IRemoteControlScreenConfiguration remoteControlScreenConfiguration, IAnalyticsService analyticsService,
                                 INavigation navigationService, IMoreOptionsService moreOptionsService)
        {
            this.backendResourcesService = backendResourcesService;
            this.remoteControlScreenConfiguration = remoteControlScreenConfiguration;
            this.analyticsService = analyticsService;
            this.navigationService = navigationService;
            this.moreOptionsService = moreOptionsService;

            Title = AppResource.UserPage_Hardware_ProcessorDetails_txt;
            Device = md;
            User = owner;

            // Trim drops the joining space when a name part is empty; for example "Ana" and ""
            // gives "Ana".
            LoggedUserFullName = $"{owner.FirstName} {owner.LastName}".Trim();
            // Only an exact empty string is replaced here; a null Name stays null, unlike the
            // IsNullOrEmpty checks in RemoveDevice.
            if (Device.Name == string.Empty)
                Device.Name = Device.CommercialName;


            // InitializeMoreOptions reads User.Id, so User must be assigned before this call.
            InitializeMoreOptions();

            OpenMoreOptionsCommand = new Command(async () => await OnMoreOptionsCommand(), () => commandsCanExecute);

            analyticsService.TrackEvent("HardwarePageOpened");
        }

        public override async Task LoadAsync(object parameter = null)
        {
            // In demo mode allLinks stays empty and base.LoadAsync is skipped.
            if (Settings.IsDemoMode)
                return;


            IsBusy = true;
            try
            {
                // Any failure is swallowed and allLinks keeps its earlier value, so the website
                // entries then find nothing to open.
                allLinks = await backendResourcesService.GetLinks();
            }
            catch (Exception)
            {
            }

            IsBusy = false;

            await base.LoadAsync(parameter);
        }

        // Команды
        public System.Windows.Input.ICommand OpenMoreOptionsCommand { get; }

        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)OpenMoreOptionsCommand).ChangeCanExecute();
        }

        private async Task OnMoreOptionsCommand()
        {
            // Taps are ignored while a removal or website open is still running.
            if (IsBusy)
                return;

            ChangeCommandsCanExecute(false);

            if (moreOptionsEntries.Any())
                await moreOptionsService.ShowMoreOptions(moreOptionsEntries);

            ChangeCommandsCanExecute(true);
        }

        private void InitializeMoreOptions()
        {
            var currentUser = Settings.MainUser;

            List<MoreOptionsEntry> temporaryEntriesCollection = new List<MoreOptionsEntry>();
            // Finds the main user's permission entry for the user shown on this page. With no
            // matching entry the role is null, so isAdmin is false and the personalize and remove
            // entries are left out.
            var currentUserPermission = currentUser.Permissions.FirstOrDefault(permission => permission.UserId == User.Id)?.Role;

            var isAdmin = currentUserPermission == Role.Administrator;

            if (isAdmin)
            {
                MoreOptionsEntry editDevicePreferenceMoreOptionsEntry = new MoreOptionsEntry(AppResource.UserPage_Hardware_PersonalizeProcessor_txt, "OpenPersonalizeAudioProcessorsPageButton", async () =>
                {
                    var page = new EditHardwarePage(Device);

                    await navigationService.PushAsync(page, true);
                });
                temporaryEntriesCollection.Add(editDevicePreferenceMoreOptionsEntry);
            }

            if (isAdmin)
            {
                MoreOptionsEntry removeDeviceMoreOptionsEntry = new MoreOptionsEntry(AppResource.UserPage_Hardware_RemoveProcessor_txt, "RemoveProcessorFromUserButton", async () =>
                {
                    await HandleRemoveProcessorTapped();
                });

                temporaryEntriesCollection.Add(removeDeviceMoreOptionsEntry);
            }

            // The menu order is personalize, remove, website, FAQ. A non-admin in demo mode gets
            // no entries, so HasMenuOptions is false.
            if (!Settings.IsDemoMode)
            {
                MoreOptionsEntry visitProductWebPageMoreOptionsEntry = new MoreOptionsEntry(AppResource.UserPage_Hardware_Website_txt, "OpenProcessorProductWebsite", async () =>
                {
                    await OpenWebsiteWithTheNameAsync(StringConstants.GeneralInformationWebsiteName);
                });
                temporaryEntriesCollection.Add(visitProductWebPageMoreOptionsEntry);

                MoreOptionsEntry visitFAQWebPageMoreOptionsEntry = new MoreOptionsEntry(AppResource.General_FAQ_txt, "OpenProcessorFAQWebsite", async () =>
                {
                    await OpenWebsiteWithTheNameAsync(StringConstants.FaQsWebsiteName);
                });
                temporaryEntriesCollection.Add(visitFAQWebPageMoreOptionsEntry);
            }

            moreOptionsEntries = temporaryEntriesCollection.ToArray();

            HasMenuOptions = moreOptionsEntries.Any();
        }

        /// <summary>
        /// The owner comes from the parent UserViewModel; when the parent is any other type,
        /// ownerOfProcessor starts as null.
        /// </summary>
        private async Task RemoveDevice()
        {
            try
            {
                var mdToDelete = Device;
                var ownerOfProcessor = (Parent as UserViewModel)?.CurrentUser;

                var shouldContinue = true;

                if (!Settings.IsDemoMode)
                {
                    var tempOwnerOfProcessor = ownerOfProcessor;

                    // Item1 of the result decides the outcome. A bool sets shouldContinue; null
                    // shows Item2 as an error and returns before any local change; any other type
                    // leaves shouldContinue true.
                    var responseFromRequest = await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                        await RestService.Instance.RemoveMedicalDevice(mdToDelete, tempOwnerOfProcessor));

                    var responseType = responseFromRequest.Item1;
                    var responseInformation = responseFromRequest.Item2;

                    if (responseType is bool responseValueType)
                    {
                        shouldContinue = responseValueType;
                    }
                    else if (responseType is null)
                    {
                        await DisplayDialog("error.png", responseInformation.Title, responseInformation.Description, AppResource.General_OK_btn);
                        return;
                    }
                }

                if (shouldContinue)
                {
                    FinetunerUser owner = null;
                    var mainUser = Settings.MainUser;

                    // The main user matches by email or by id. Otherwise the managed users are
                    // searched by id, and the last match wins.
                    if (mainUser.Email == ownerOfProcessor?.Email || mainUser.Id == ownerOfProcessor?.Id)
                    {
                        owner = mainUser;
                    }
                    else if (mainUser.ManagedUsers.Any())
                    {
                        foreach (var user in mainUser.ManagedUsers)
                        {
                            if (ownerOfProcessor?.Id == user.Id)
                            {
                                owner = user;
                            }
                        }
                    }

                    // actual deletion of device from models
                    var deviceToRemove = owner?.MedicalDevices.FirstOrDefault(x => x.IsIdentityEqual(mdToDelete));
                    // This first removal matches by IsIdentityEqual, while the removal further
                    // down passes the mdToDelete instance itself to Remove.
                    if (deviceToRemove != null)
                    {
                        owner.MedicalDevices.Remove(deviceToRemove);
                    }

                    // Blank device names are filled from CommercialName across the main user and
                    // every managed user before the update is saved.
                    foreach (var md in mainUser.MedicalDevices)
                    {
                        if (string.IsNullOrEmpty(md.Name))
                            md.Name = md.CommercialName;
                    }

                    foreach (var user in mainUser.ManagedUsers)
                    {
                        foreach (var md in user.MedicalDevices)
                        {
                            if (string.IsNullOrEmpty(md.Name))
                                md.Name = md.CommercialName;
                        }
                    }

                    if (ownerOfProcessor?.Id == mainUser.Id)
                        mainUser.MedicalDevices.Remove(mdToDelete);
                    else
                        mainUser.ManagedUsers.FirstOrDefault(x => ownerOfProcessor?.Id == x.Id)?.MedicalDevices.Remove(mdToDelete);

                    // Remove activated programs
                    if (ownerOfProcessor != null)
                        remoteControlScreenConfiguration?.SaveAsync(ownerOfProcessor.Id, new Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration());

                    // The main user is passed to MainUserUpdate only after every in-memory removal
                    // is done.
                    MainUserUpdate(mainUser);

                    // Rebinds to the object from the main user tree, or to null when no owner
                    // matched; this is the value the parent view model receives below.
                    ownerOfProcessor = owner;
                }

                // Runs even when the backend answered false, so cached locations are cleared
                // either way.
                RemoveCachedLocationsForMedicalDevice(mdToDelete);

                var page = Parent;
                if (page is UserViewModel userViewModel)
                {
                    userViewModel.CurrentUser = ownerOfProcessor;

                    if (!ownerOfProcessor.MedicalDevices.Any()) // only managed user can be view, but no device connected 
                        userViewModel.NoDevicesAvailable = true;

                }


                // The page's one caller (the user page) pushes it on the navigation stack, not modally.
                await PopView(new ViewTransitionArgs(isModal: false, isAnimated: false));

                // The event is tracked only after the pop has finished.
                analyticsService.TrackEvent("AudioProcessorUnlinked");
            }
            catch (Exception e)
            {
                // Any exception from the request, the model updates or the pop ends here as a
                // generic error dialog.
                await DisplayDialog("", AppResource.General_Error_error, e.Message, AppResource.General_OK_btn);
            }
        }

        /// <summary>
        /// Removes every cached location whose DeviceId matches and writes the list back, even when
        /// nothing matched; a null setting is left untouched.
        /// </summary>
        private static void RemoveCachedLocationsForMedicalDevice(MedicalDevice deletedDevice)
        {
            var locations = Settings.DevicesLocation?.ToList();

            if (locations is null)
                return;

            var locationsToRemove = locations.Where(x => x.DeviceId == deletedDevice.Id).ToList();
            foreach (var location in locationsToRemove)
            {
                locations.Remove(location);
            }

            Settings.DevicesLocation = locations;
        }

        /// <summary>
        /// Only a true dialog response disables the commands and sets IsBusy around the removal;
        /// both are restored afterwards.
        /// </summary>
        private async Task HandleRemoveProcessorTapped()
        {
            var response = await DisplayDialog("", AppResource.UserPage_Hardware_RemoveProcessor_txt, AppResource.UserPage_Hardware_RemoveProcessor_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);
            if (response)
            {
                ChangeCommandsCanExecute(false);
                IsBusy = true;

                await RemoveDevice();

                ChangeCommandsCanExecute(true);
                IsBusy = false;
            }
        }

        private static string GenerateValidUri(string url)
        {
            if (!url.StartsWith("https://"))
                url = "https://" + url;
            return url;
        }

        private async Task OpenWebsiteWithTheNameAsync(string websiteName)
        {
            IsBusy = true;
            var processorType = GetFormatedCommercialName();
            // The resource name is websiteName followed by the formatted commercial name, and only
            // an exact match is used.
            var resource = allLinks.FirstOrDefault(x => x.Name == websiteName + processorType);
            // Takes the Content of the first localized entry; a missing resource or a null Content
            // ends the call with IsBusy cleared.
            var resourceUrl = resource?.LocalizedResources.First()?.Content;

            if (resourceUrl is null)
            {
                IsBusy = false;
                return;
            }

            var uri = GenerateValidUri(resourceUrl);

            try
            {
                // The browser launcher is resolved through DependencyService. On failure IsBusy is
                // cleared before the exception is rethrown to the menu entry's callback.
                await DependencyService.Get<IBrowserLauncher>().OpenWebSiteAsync(new Uri(uri));
            }
            catch (Exception)
            {
                IsBusy = false;
                throw;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Splits on spaces, lowercases the first word and passes it through FirstCharToUpper, then
        /// joins all the words without spaces. For example, "MAX Pro 2" becomes
        /// FirstCharToUpper("max") followed by "Pro2".
        /// </summary>
        private string GetFormatedCommercialName()
        {
            var splitCommercialName = Device.CommercialName.Split(' ');
            splitCommercialName[0] = splitCommercialName[0].ToLower().FirstCharToUpper();

            var processorType = string.Empty;
            foreach (var item in splitCommercialName)
            {
                processorType += item;
            }

            return processorType;
        }
    }
}
