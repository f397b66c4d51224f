/*
 * A Xamarin.Forms page that binds to the view model it is given and loads or unloads that model
 * whenever the page appears or disappears.
 */
using System;
using Finetuner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MfiCoverReadingPage : ContentPage
    {
        private readonly BaseViewModel viewModel;

        public MfiCoverReadingPage(BaseViewModel viewModel)
        {
            InitializeComponent();

            // An empty title leaves the back button that returns to this page without text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            this.viewModel = viewModel;

            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so data reloads each time the user returns.
            await viewModel.LoadAsync(null);
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await viewModel.UnloadAsync(null);
        }
    }
}
