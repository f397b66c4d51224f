/*
 * A popup page that shows an achievement and runs its view model's load and unload around the
 * page's appearing and disappearing. Tapping outside the popup does not close it. Failures in
 * either step are logged under "AchievementDialog", and the base lifecycle method runs after the
 * step.
 */
using System;
using Welsarex.Core.Diagnostics.Loggers;
using Finetuner.ViewModels.Dialogs.AchievementDialog;
using Rg.Plugins.Popup.Pages;

namespace Finetuner.Views.Dialogs
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AchievementDialog : PopupPage
    {
        private readonly AchievementDialogViewModel viewModel;

        public AchievementDialog(AchievementDialogViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            BindingContext = viewModel;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the popup open when the area outside it is tapped.
            return false;
        }

        protected override async void OnAppearing()
        {
            try
            {
                // Exceptions are logged, not rethrown, because in an async void override they
                // would escape to the synchronization context.
                await viewModel.LoadAsync(null);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("AchievementDialog", e.Message + ":" + e.StackTrace);
            }
            // This runs only after the load has finished or failed.
            base.OnAppearing();
        }

        protected override async void OnDisappearing()
        {
            try
            {
                await viewModel.UnloadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("AchievementDialog", e.Message + ":" + e.StackTrace);
            }
            base.OnDisappearing();
        }
    }
}
