/*
 * Builds the view model from the selected processor pair and the scanned communication interface,
 * binds it as the page context, and handles the back button. Demo mode picks the user management
 * service from the demo container instead of the regular one. When the processor is linked, a back
 * press opens the remote control page and pops to root.
 */
namespace Finetuner.Views.Wizard
{
    using Settings = Finetuner.Helpers.Settings;
    using Finetuner.Views.Base;

    #region Using Directives

    using System;

    using Arendi.BleLibrary;

    using Finetuner.Configuration.CommunicationInterface;
    using Finetuner.Helpers;
    using Finetuner.Models;
    using Finetuner.Services.UserService;
    using Finetuner.ViewModels.Wizard;

    using Welsarex.Asgard.Backend.ApiClient;
    using Welsarex.Asgard.Backend.Models.Common;
    using Welsarex.Core;
    using Welsarex.Core.Diagnostics.Loggers;
    using Welsarex.Priririo.Finetuner.Core.Analytics;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    #endregion
    public partial class OwnersPage
    {
        private readonly OwnersViewModel viewModel;

        public OwnersPage(Tuple<SelectableMedicalDevice, MedicalDevice> processor, CommunicationInterface scannedCommunicationInterface) : base(false)
        {
            this.InitializeComponent();

            // An empty title leaves no text beside the back arrow on pages pushed above this one.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            this.viewModel = new OwnersViewModel(
                processor,
                scannedCommunicationInterface,
                App.Services.FindService<ICommunicationInterfaceConfiguration>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>(),
                App.Services.FindService<IAnalyticsService>());

            this.BindingContext = this.viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (this.viewModel.IsProcessorLinked)
                {
                    this.viewModel.OpenDetailPage(typeof(RemoteControlPage));
                    this.viewModel.PopToRoot();
                }
            }
            catch (Exception error)
            {
                // Failures are logged with message and stack trace and not rethrown, so the back
                // press is still consumed.
                PortableLogger.Instance.Error(nameof(OwnersPage), error.Message + ":" + error.StackTrace);
            }

            // Returning true consumes every back press, so an unlinked processor keeps the user on
            // this page.
            return true;
        }
    }
}
