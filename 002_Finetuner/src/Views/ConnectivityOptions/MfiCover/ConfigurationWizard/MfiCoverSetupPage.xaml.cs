/*
 * Binds a wizard setup page to the view model it is given, loading that view model each time the
 * page appears and unloading it each time the page disappears.
 */
namespace Finetuner.Views.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MfiCoverSetupPage
    {
        private readonly ViewModels.BaseViewModel viewModel;

        public MfiCoverSetupPage(ViewModels.BaseViewModel viewModel)
        {
            this.InitializeComponent();

            // An empty title makes pages pushed on top of this one show a back button with no
            // text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            this.viewModel = viewModel;
            this.BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so returning to this page from a later wizard page
            // loads the view model again.
            await this.viewModel.LoadAsync();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            await this.viewModel.UnloadAsync();
        }
    }
}
