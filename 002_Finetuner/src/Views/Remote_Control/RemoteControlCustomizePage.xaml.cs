/*
 * Sets up the page where the user customizes the remote control widget order. The constructor
 * resolves the services, chooses the backend configuration (a demo instance in demo mode,
 * otherwise the registered service) and builds the view model that becomes the binding context.
 * The view model loads each time the page appears, and the Android back button is consumed.
 */
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Finetuner.Services.UserService;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Remote_Control;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control
{   
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RemoteControlCustomizePage : BaseContentPage
    {
        #region private fields

        /// <summary>
        /// Holds the same instance that is assigned to BindingContext, so the XAML bindings and
        /// OnAppearing work on one view model.
        /// </summary>
        private readonly BaseViewModel viewmodel;

        #endregion
        #region constructors

        /// <inheritdoc />
        public RemoteControlCustomizePage() : base(false)
		{
		    // Runs before BindingContext is assigned at the end of the constructor, so the
		    // controls declared in XAML already exist when binding starts.
		    InitializeComponent();

            // Setup view model
            var navigationService = new ModalNavigation();
            var remoteControlWidgetOrderConfiguration = App.Services.FindService<IRemoteControlWidgetOrderConfiguration>();
            var remoteControlWidgetOrderVerifierService = App.Services.FindService<IRemoteControlWidgetOrderVerifierService>();
		    
		    IRemoteControlWidgetOrderBackendConfiguration remoteControlWidgetOrderBackendConfiguration;
		    	    
            // Only the backend configuration changes with demo mode; every other dependency still
            // comes from App.Services.
            if (!Helpers.Settings.IsDemoMode)
            {
                remoteControlWidgetOrderBackendConfiguration = App.Services.FindService<IRemoteControlWidgetOrderBackendConfiguration>();
            }
            else
            {
		        IRemoteControlWidgetOrderBackendConfiguration configuration = new DemoRemoteControlWidgetOrderBackendConfiguration(); 	
                remoteControlWidgetOrderBackendConfiguration = configuration;
            }

            BindingContext = viewmodel = new RemoteControlCustomizeViewmodel(navigationService,
			    remoteControlWidgetOrderConfiguration,
			    remoteControlWidgetOrderVerifierService,
				remoteControlWidgetOrderBackendConfiguration,
			    new ReloadRemoteControlPageService(App.Services.FindService<IUserManagementService>()),
				App.Services.FindService<IAnalyticsService>(),
				new Dialog());
		}

        #endregion
	    #region life cycle


        /// <inheritdoc />
        protected override async void OnAppearing()
        {
            // Called on every appearance with null as its argument, so the data reloads each time
            // the page is shown again.
            await viewmodel.LoadAsync(null);
        }
        
        /// <summary>
        ///     Intercepts the Android back-button so it does nothing!
        /// </summary>
        protected override bool OnBackButtonPressed()
	    {
            // true handles the button press. False lets Android to handle the back-button.
            return true;
	    }
		#endregion
	}
}
