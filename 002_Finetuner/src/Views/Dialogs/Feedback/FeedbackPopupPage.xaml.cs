/*
 * Shows a feedback popup over a dimmed backdrop, binds it to the given view model, and ties the
 * model's loading and unloading to the popup appearing and disappearing.
 */
using Finetuner.ViewModels.Dialogs.Feedback;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs.Feedback
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPopupPage : PopupPage
    {
        readonly FeedbackViewModel viewModel;
        public FeedbackPopupPage(FeedbackViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            BindingContext = viewModel;

            // Black at 0.4 alpha lets the page underneath show through, dimmed.
            BackgroundColor = new Color(0, 0, 0, 0.4);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The popup is already showing while this load runs.
            await viewModel.LoadAsync();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await viewModel.UnloadAsync();
        }
    }
}
