/*
 * Shows the user manual through a view model built from the app's manual and analytics services,
 * which becomes the page's binding context. The manual loads each time the page appears, and the
 * hardware back button goes to the remote control page instead of popping this page.
 */
using Finetuner.ViewModels.SettingsVM;
using Welsarex.Core.Diagnostics.Loggers;
using System;
using Xamarin.Forms.Xaml;
using Finetuner.Services.UserManual;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;

namespace Finetuner.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserManualPage
    {
        private readonly UserManualViewModel viewModel;
        public UserManualPage () : base ( false )
        {
            InitializeComponent ();

            viewModel = new UserManualViewModel( App.Services.FindService<IUserManualManagementService> (), App.Services.FindService<IAnalyticsService> () );
            BindingContext = viewModel;
        }

        /// <summary>
        /// Nothing awaits an async void override, so the catch below keeps a failed load from
        /// escaping and only logs it.
        /// </summary>
        protected override async void OnAppearing ()
        {
            base.OnAppearing ();

            try
            {
                // In demo mode no load happens.
                if ( !Helpers.Settings.IsDemoMode )
                    await viewModel.LoadAsync ();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error ( "UserManualPage", e.Message + ":" + e.StackTrace );
            }
        }

        protected override bool OnBackButtonPressed ()
        {
            try
            {
                // The remote control page is selected before the stack is popped to its root.
                viewModel.OpenDetailPage ( typeof ( RemoteControlPage ) );
                viewModel.PopToRoot ();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error ( "UserManualPage", e.Message + ":" + e.StackTrace );
            }
            
            // Returning true stops Xamarin.Forms from doing its own back navigation, even when the
            // calls above threw.
            return true;
        }
    }
}
