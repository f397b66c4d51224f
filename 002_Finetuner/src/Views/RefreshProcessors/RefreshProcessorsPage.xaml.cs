/*
 * Page that builds a refresh-processors view model for the given user from app services and
 * helpers, binds to it, loads it whenever the page appears, unloads it when the page disappears
 * and blocks hardware back navigation.
 */
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.RefreshProcessors;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.RefreshProcessors
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefreshProcessorsPage
    {
        /// <summary>
        /// Held as BaseViewModel because the page only calls LoadAsync and UnloadAsync on it.
        /// </summary>
        private readonly BaseViewModel viewModel;

        public RefreshProcessorsPage(FinetunerUser user)
            : base(false)
        {
            this.InitializeComponent();

#pragma warning disable IDE0068 // Verwenden Sie die empfohlene Dispose-Muserung.
            this.viewModel = new RefreshProcessorsViewModel(
                                        new FinetunerMedicalDeviceScanner(App.Services),
                                        App.Services.FindService<ICommunicationInterfaceResolver>(),
                                        new Dialog(),
                                        new ModalNavigation(),
                                        RestService.Instance,
                                        new BeginInvokeOnMainThread(),
                                        App.Services.FindService<IAnalyticsService>(),
                                        user);
#pragma warning restore IDE0068 // Verwenden Sie die empfohlene Dispose-Muserung.
            this.BindingContext = this.viewModel;
        }

        protected override async void OnAppearing()
        {
            // Runs on every appearance, so returning to the page loads again.
            await this.viewModel.LoadAsync(null);
        }

        protected override async void OnDisappearing()
        {
            // Pairs with the load in OnAppearing.
            await this.viewModel.UnloadAsync(null);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays open.
            return true;
        }
    }
}
