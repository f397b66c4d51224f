/*
 * Ties a popup's lifetime to its view model: appearing starts the model's initialization and
 * disappearing cancels its pending operations. BindingContext must already be a
 * NearFieldSearchDialogViewModel, or the casts throw.
 */
using Finetuner.ViewModels.Dialogs;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs.NearFieldSearch
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearFieldSearchDialog : PopupPage
    {
        public NearFieldSearchDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returning false keeps the popup open when the area outside it is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var viewModel = (NearFieldSearchDialogViewModel)BindingContext;
            await viewModel.InitializeAsync();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();

            var viewModel = (NearFieldSearchDialogViewModel)BindingContext;
            await viewModel.CancelPendingOperations();
        }
    }
}
