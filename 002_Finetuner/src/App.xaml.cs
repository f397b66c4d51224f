/*
 * Builds the app's two service containers at startup, sets the UI culture, and shows the root page
 * with a modal wizard on top. One container is for live hardware and the backend, the other for
 * demo mode. Order matters: the culture is set before any service or page exists, and each service
 * gets its dependencies from the container through FindService, so it must be added after
 * everything it looks up. The demo container takes several instances from the live one, so it is
 * filled last. The sleep and resume hooks pause and restart the hardware manager and rebuild
 * wizard pages that should not survive backgrounding.
 */
using System;
using System.Linq;
using Finetuner.Services.Analytics;
using Finetuner.Services.Authentication;
using Finetuner.Services.Authentication.TokenManagement;
using Welsarex.Priririo.Finetuner.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Finetuner.Services.Geolocation;
using Finetuner.Services.Geolocation.GeoLocatorService;
using Finetuner.Services.Geolocation.LocationManagementService;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Services.Hardware.BluetoothLe;
using Finetuner.Services.Hardware.Demo;
using Finetuner.Services.Hardware.NearFieldSearch;
using Finetuner.Services.DataStorage;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.UserService;
using Finetuner.Services;
using Finetuner.Services.AssemblyService;
using Finetuner.Services.Hardware.DescriptiveData;
using Finetuner.Repositories.UserRepository;
using Finetuner.Repositories.UserRepository.Contracts;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.HardwareBle;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Finetuner.Services.UserManual;
using Finetuner.Services.MoreOptions;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Views.Base;
using Finetuner.Views;
using Finetuner.Views.Dialogs.NearFieldSearch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Abstractions;
using Finetuner.Services.Localization;
using Plugin.SecureStorage;
using Finetuner.Resource;
using Finetuner.Configuration.RemoteControl;
using Finetuner.Services.LocalStorage;
using Finetuner.Services.Country;
using Finetuner.Services.Country.ConverterService;
using Finetuner.Services.BackendResources;
using Finetuner.ViewModels.Statistics.Helpers;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;
using Finetuner.Services.LocationPermissions;
using Finetuner.Services.UserService.Permissions;
using Finetuner.Services.UserService.DeleteProfile;
using Finetuner.Repositories.GoalRepository;
using Finetuner.Repositories.GoalRepository.Contracts;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.Services.Statistics.GoalManagement.Builder;
using Finetuner.ViewModels.Dialogs.AchievementDialog.Services;
using Finetuner.Services.Hardware.Logging;
using Finetuner.Services.Feedback;
using Finetuner.Services.Feedback.FeedbackCounter;
using Finetuner.Services.Feedback.FeedbackDialog;
using Finetuner.Services.Feedback.FeedbackPolicy;
using Finetuner.Services.Feedback.FeedbackPopupPagePusher;
using Finetuner.Services.Feedback.FeedbackLocalStorage;
using Finetuner.Services.Feedback.FeedbackRemoteStorage;
using Rg.Plugins.Popup.Services;
using Finetuner.Services.Feedback.Adapters;
using Finetuner.Repositories.PolicyRepository;
using Finetuner.Services.Policies;
using Finetuner.Services.UserService.ChangeActiveProcessor;

namespace Finetuner
{
  public partial class App : Application
  {
    #region - Properties -

    /// <summary>
    /// Static, so every part of the app reaches the live services through App.Services; each
    /// InitializeCoreServices call replaces it with a new container.
    /// </summary>
    public static ServiceContainer<IService> Services;
    /// <summary>
    /// Holds the demo-mode replacements, plus a few instances that are shared with Services.
    /// </summary>
    public static ServiceContainer<IService> DemoServices;

    #endregion

    /// <summary>
    /// Culture setup, then the service containers, then the pages, so every page is built with the
    /// chosen culture and can find its services.
    /// </summary>
    public App()
    {
      // Loads the XAML-declared resources before any page is created.
      InitializeComponent();

      // Set culture in early phase to make the wizard flow work correct
      SetupLanguage();

      InitializeCoreServices();

      // The drawer page is the master and a plain content page the detail; the modal navigation
      // page pushed next sits above both until the wizard pops it.
      MainPage = new BaseMasterDetailPage(new DrawerPage(), new BaseContentPage(true));

      ((Page)MainPage).Navigation.PushModalAsync(new BaseNavigationPage(new BaseContentPage(true)));
    }

    #region - Methods -

    /// <summary>
    /// Fills both containers in dependency order, because a FindService call can only see services
    /// added before it.
    /// </summary>
    private void InitializeCoreServices()
    {
      // The fields are static, so containers left by an earlier App instance are disposed first;
      // on the first launch both are null and ResetServices does nothing.
      ResetServices(Services);
      ResetServices(DemoServices);

      Services = new ServiceContainer<IService>();
      DemoServices = new ServiceContainer<IService>();

      // BLUETOOTH EDR
      IBluetooth bluetooth = DependencyService.Get<IBluetooth>();
      // DependencyService.Get returns null when the platform registered no implementation, so that
      // transport is just left out of the container.
      if (bluetooth != null)
      {
        Services.Add(bluetooth);
      }

      // EXTERNAL ACCESSORY
      IExternalAccessory externalAccessory = DependencyService.Get<IExternalAccessory>();
      if (externalAccessory != null)
      {
        Services.Add(externalAccessory);
      }

      // BLUETOOTH LE
      IBluetoothLe bluetoothLe = DependencyService.Get<IBluetoothLe>();
      if (bluetoothLe != null)
      {
        Services.Add(bluetoothLe);
      }

      // When this runs, the container holds only the transports found above; every later service
      // is added after the core context is initialized.
      FinetunerCoreContext.Initialize(Services);

      // LOCATION BROADCASTS
      var locationBroadcastsReceiverService = DependencyService.Get<ILocationBroadcastsReceiverService>();
      if (locationBroadcastsReceiverService != null)
      {
        Services.Add(locationBroadcastsReceiverService);
      }

      // SERVICES
      Services.Add(new BluetoothAvailabilityService(Services.FindService<IBluetoothLe>()));
      // This key generator, the three that follow and the descriptive-data key store all use the
      // same secure storage, CrossSecureStorage.Current.
      Services.Add(new LocalProcessorKeyGenerator(CrossSecureStorage.Current));
      Services.Add(new TokenManagementService());
      Services.Add(new OnlineProcessorKeyGenerator(RestService.Instance, CrossSecureStorage.Current));
      Services.Add(new LocalWirelessRelayKeyGenerator(CrossSecureStorage.Current));
      Services.Add(new OnlineWirelessRelayKeyGenerator(RestService.Instance, CrossSecureStorage.Current));
      Services.Add(new WirelessRelayFactory());
      Services.Add(new ProcessorDescriptiveDataKeyStore(CrossSecureStorage.Current, RestService.Instance));
      Services.Add(new Asp2PatientDataExtractor(RestService.Instance));
      // Relies on the key store and patient data extractor registered on the two lines above.
      Services.Add(new ProcessorFactory(Services.FindService<IProcessorDescriptiveDataKeyStore>(), Services.FindService<IAsp2PatientDataExtractor>()));
      Services.Add(new ProcessorBleHandleStorage());
      // Uses the same handle storage instance that NearFieldSearchService receives below.
      Services.Add(new NearFieldSearchProcessorDescriptorValidator(Services.FindService<IProcessorBleHandleStorage>()));

      Services.Add(new AnalyticsService());

      Services.Add(new RemoteControlScreenConfiguration());
      Services.Add(new CommunicationInterfaceConfiguration());
      // The resolver reads its settings from the configuration registered on the line above.
      Services.Add(new CommunicationInterfaceResolver(Services.FindService<ICommunicationInterfaceConfiguration>()));

      Services.Add(new NearFieldSearchDialogImplementation());

      Services.Add(new UserRepository());

      Services.Add(new UserManagementService(Services.FindService<IUserRepository>()));
      Services.Add(new UserPermissionsService(Services.FindService<IUserRepository>()));

      // The locator, the location management service and the location repository are created
      // inline and are not registered themselves; only the user management service comes from the
      // container.
      Services.Add(new GeolocationService(new GeoLocatorService(), new LocationManagementService(new Finetuner.Repositories.LocationRepository.LocationRepository()), Services.FindService<IUserManagementService>()));

      Services.Add(new NearFieldSearchService(Services.FindService<IBluetoothLe>(), Services.FindService<IProcessorBleHandleStorage>()));
      Services.Add(new LocationPermissionsService());

      Services.Add(new AssemblyManagementService());
      // Gets its own new AssemblyManagementService instance rather than the one registered on the
      // line above.
      Services.Add(new UserManualManagementService(new Finetuner.Repositories.UserManualRepository.UserManualRepository(), new AssemblyManagementService()));
      Services.Add(new BackendResourcesService(new Finetuner.Repositories.BackendResourcesRepository.BackendResourcesRepository()));

      Services.Add(new ProcessorLoggingService());;

      Services.Add(new LocalStorageService(CrossSecureStorage.Current));

      // LogoutService has to be registered before DeleteUserProfileService, which looks it up.
      Services.Add(new LogoutService(Services.FindService<IUserManagementService>()));
      Services.Add(new DeleteUserProfileService(Services.FindService<IUserManagementService>(), Services.FindService<ILogoutService>()));

      // The analytics service is passed both to the policy service and to its repository.
      Services.Add(new PolicyManagementService(Services.FindService<IAnalyticsService>(), new PolicyRepository(Services.FindService<IAnalyticsService>())));

      // Goal data is stored through the local storage service registered above.
      Services.Add(new GoalManagementLocalStorageRepository(Services.FindService<ILocalStorageService>()));
      Services.Add(new GoalManagementBackendRepository(RestService.Instance));

      // Single instances (DataLoggingHelpers must be singleton)
      Services.Add(new DataLoggingHelper());

      // Takes the backend goal repository; the local storage goal repository is not passed to it.
      Services.Add(new GoalManagementService(Services.FindService<IGoalManagementBackendRepository>()));

      // The goals helper registered next receives the one DataLoggingHelper instance, which the
      // demo goals helper also receives.
      Services.Add(new AchievementDialogService(PopupNavigation.Instance));

      // Single instances (GoalsHelpers must be singleton)
      Services.Add(new GoalsHelper(Services.FindService<IDataLoggingHelper>()));

      // The backend widget-order configuration and the plain configuration are two separate
      // registrations; only the plain one is passed to RemoteControlWidgetOrderService.
      Services.Add(new RemoteControlWidgetOrderBackendConfiguration(Services.FindService<IUserManagementService>(), RestService.Instance));
      Services.Add(new RemoteControlWidgetOrderConfiguration());

      Services.Add(new RemoteControlWidgetOrderVerifierService(Services.FindService<IUserManagementService>()));
      Services.Add(new RemoteControlCustomizationVisibilityService(Services.FindService<IUserManagementService>(), Services.FindService<IUserPermissionsService>()));
      Services.Add(new RemoteControlWidgetOrderService(Services.FindService<IRemoteControlWidgetOrderConfiguration>(), Services.FindService<IRemoteControlWidgetOrderVerifierService>()));
      Services.Add(new MoreOptionsService(PopupNavigation.Instance));

      Services.Add(new CountryService());
      Services.Add(new CountryConverterService(Services.FindService<ICountryService>()));

      Services.Add(new FeedbackPopupPagePusherService(PopupNavigation.Instance));
      Services.Add(new FeedbackDialogService(Services.FindService<IFeedbackPopupPagePusherService>()));

      Services.Add(new FeedbackPolicyService());
      // Needs the feedback policy, the local storage and the user management service, all
      // registered above.
      Services.Add(new FeedbackCounterService(Services.FindService<IFeedbackPolicyService>(), Services.FindService<ILocalStorageService>(), Services.FindService<IUserManagementService>()));
      Services.Add(new FeedbackLocalStorageService(Services.FindService<ILocalStorageService>()));
      // Uses the REST client directly, plus a ConnectivityAdapter built over the same RestService.
      Services.Add(new FeedbackRemoteStorageService(RestService.Instance.Client, Services.FindService<IUserManagementService>(), new ConnectivityAdapter(RestService.Instance)));
      // Puts the dialog and counter services together, so both must be registered before this
      // line.
      Services.Add(new FeedbackService(Services.FindService<IFeedbackDialogService>(), Services.FindService<IFeedbackCounterService>()));

      Services.Add(new ChangeActiveProcessorService(Services.FindService<IUserManagementService>()));

      // Registered last among the live services because it needs five of them: token, user,
      // policy, backend resources and feedback counter.
      Services.Add(new LoginService(Services.FindService<ITokenManagementService>(), Services.FindService<IUserManagementService>(), Services.FindService<IPolicyManagementService>(), Services.FindService<IBackendResourcesService>(), Services.FindService<IFeedbackCounterService>()));

      // The demo processor factory is built with no key store and no patient data extractor.
      DemoServices.Add(new ProcessorFactory(null, null));
      DemoServices.Add(new DemoProcessorFactory());
      DemoServices.Add(new DemoProcessorRemoteControlFactory());
      DemoServices.Add(new DemoGeolocationService(RestService.Instance));
      DemoServices.Add(new DemoBluetoothAvailabilityService());
      DemoServices.Add(new DemoNearFieldSearchService());
      DemoServices.Add(new DemoPermissionsService());
      // Both demo user services use the live container's user repository, so demo and live users
      // share one repository instance.
      DemoServices.Add(new DemoUserManagementService(Services.FindService<IUserRepository>()));
      DemoServices.Add(new DemoUserPermissionsService(Services.FindService<IUserRepository>()));
      // Looks up IUserManagementService in DemoServices, so it gets the DemoUserManagementService
      // added two lines above.
      DemoServices.Add(new DemoProcessorLoggingService(DemoServices.FindService<IUserManagementService>()));
      // The same resolver instance is registered in both containers.
      DemoServices.Add(Services.FindService<ICommunicationInterfaceResolver>());
      DemoServices.Add(new DemoLogoutService(DemoServices.FindService<IUserManagementService>()));
      DemoServices.Add(new DemoLoginService());
      DemoServices.Add(new DemoTokenManagementService());
      // Gets the DemoLogoutService from DemoServices, not the live LogoutService.
      DemoServices.Add(new DemoDeleteUserProfileService(DemoServices.FindService<ILogoutService>()));
      DemoServices.Add(new AnalyticsService());
      DemoServices.Add(new MoreOptionsService(PopupNavigation.Instance));
      DemoServices.Add(new LocalStorageService(CrossSecureStorage.Current));
      // Built over the live container's local storage service, not the LocalStorageService added
      // to DemoServices on the line above.
      DemoServices.Add(new GoalManagementLocalStorageRepository(Services.FindService<ILocalStorageService>()));

      // DemoGoalBuilder must be singleton because of DemoAlarmLogViewModel is not singleton
      DemoServices.Add(new DemoGoalBuilder());
      // Combines the live container's goal local storage repository with the demo goal builder
      // registered just above.
      DemoServices.Add(new DemoGoalManagementService(Services.FindService<IGoalManagementLocalStorageRepository>(),
                                                     DemoServices.FindService<IDemoGoalBuilder>()));

      DemoServices.Add(new AchievementDialogService(PopupNavigation.Instance));

      // Single instances (DemoGoalsHelperrs must be singleton)
      DemoServices.Add(new DemoGoalsHelper(Services.FindService<IDataLoggingHelper>()));
    }

    /// <summary>
    /// Disposes every service in a container that implements IDisposable, then the container
    /// itself. Each Dispose is wrapped on its own, so one that throws does not stop the rest.
    /// </summary>
    private static void ResetServices(ServiceContainer<IService> servicesContainer)
    {
      // The null-conditional operators cover both a null container and a null result from
      // FindServices; OfType only yields the services that implement IDisposable.
      var disposableServices = servicesContainer?.FindServices<IService>()?.OfType<IDisposable>();
      if (disposableServices != null)
      {
        foreach (var disposable in disposableServices)
        {
          try
          {
            disposable.Dispose();
          }
          catch (Exception)
          {
          }
        }
      }

      // The container is disposed after its services, and any exception it throws is discarded.
      try
      {
        servicesContainer?.Dispose();
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Sets the app's culture from the platform's ILocalize implementation and applies it to the
    /// resource strings, the platform locale and the flow direction.
    /// </summary>
    private void SetupLanguage()
    {
      // On Android, a culture already set on AppResource is kept, and the platform culture is not
      // read again.
      if (Device.RuntimePlatform == Device.Android && AppResource.Culture != null)
      {
        return;
      }

      var ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
      AppResource.Culture = ci;
      DependencyService.Get<ILocalize>().SetLocale(ci);
      // Runs after the culture is set, so the flow direction is worked out from the new culture.
      Helpers.AppFlowDirection.Initialize();
    }

    #endregion

    /// <summary>
    /// Async void, so the platform does not wait for these awaits. The hardware manager is put to
    /// sleep before any popup cleanup, and base.OnSleep runs last.
    /// </summary>
    protected override async void OnSleep()
    {
      await Finetuner.Services.Hardware.HardwareManagerService.Instance.Sleep();

      // Popups are cleared only when the detail is a BaseNavigationPage whose current page is the
      // device finder; any other page keeps its popups.
      if (MainPage is MasterDetailPage mainNavigationPage)
      {
        if (mainNavigationPage.Detail is BaseNavigationPage bnp)
        {
          if (bnp.CurrentPage is Views.Device_Finder.DeviceFinderPage dfp)
          {
            await Finetuner.Services.Navigation.PopupNavigationExtensions.ClearAllPopups(PopupNavigation.Instance);
          }
        }
      }

      base.OnSleep();
    }

    /// <summary>
    /// Undoes what backgrounding left on the top modal page, then resumes the hardware manager, the
    /// reverse of the order in OnSleep.
    /// </summary>
    protected override async void OnResume()
    {
      base.OnResume();

      // The modal stack is ordered bottom to top, so the last element is the page the user sees.
      var stack = MainPage.Navigation.ModalStack;

      if (stack.Count > 0)
      {
        var top = stack[stack.Count - 1];

        if (top is BaseNavigationPage bnp)
        {
          // Processor and owner wizard pages are popped so the user returns to the page below
          // them; an exception from the pop is discarded.
          if (bnp.CurrentPage is Views.Wizard.ProcessorsPage
              || bnp.CurrentPage is Views.Wizard.OwnersPage)
          {
            try
            {
              await MainPage.Navigation.PopModalAsync();
            }
            catch
            {
            }
          }

          // A scanning page is replaced: its popups are cleared, the modal is popped, and a new
          // ScanningPage in a new navigation page is pushed, so scanning restarts from a new page
          // instance.
          if (bnp.CurrentPage is Views.Wizard.ScanningPage sp)
          {
            await Finetuner.Services.Navigation.PopupNavigationExtensions.ClearAllPopups(PopupNavigation.Instance);

            try
            {
              await MainPage.Navigation.PopModalAsync();
            }
            catch
            {
            }

            await MainPage.Navigation.PushModalAsync(new BaseNavigationPage(new Views.Wizard.ScanningPage()));
          }
        }
      }

      // The hardware is resumed only after the modal stack has been restored.
      await Finetuner.Services.Hardware.HardwareManagerService.Instance.Resume();
    }
  }
}
