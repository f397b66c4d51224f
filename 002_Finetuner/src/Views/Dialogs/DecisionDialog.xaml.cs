/*
 * Shows a popup bound to the given view model that ignores background taps and the back button, so
 * it can't be dismissed that way, and asks the view model to unload when the popup disappears.
 */
using System;
using Finetuner.ViewModels.Dialogs;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DecisionDialog : PopupPage
    {
        readonly DecisionDialogViewModel viewModel;

        public DecisionDialog(DecisionDialogViewModel viewModel)
        {
            this.InitializeComponent();

            this.viewModel = viewModel;

            this.BindingContext = viewModel;
        }

        protected override bool OnBackgroundClicked()
        {
            // trap background click
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            // trap back
            return true;
        }

        /// <summary>
        /// Runs each time the page disappears, so the view model is unloaded whenever the popup is
        /// hidden.
        /// </summary>
        protected override async void OnDisappearing()
        {
            await this.viewModel.UnloadAsync();
        }
    }
}
