/*
 * Shows a modal popup bound to the given view model, keeps it open on background taps and the back
 * button, and has the view model unload when the popup disappears.
 */
using Finetuner.Resource;
using Finetuner.ViewModels.Dialogs;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using System;

namespace Finetuner.Views.Dialogs.CommunicationTypeSelection
{
    public partial class CommunicationTypeSelectionDialog : PopupPage
    {
        /// <summary>
        /// Kept so OnDisappearing can reach the view model.
        /// </summary>
        private readonly CommunicationTypeSelectionViewModel viewModel;

        public CommunicationTypeSelectionDialog(CommunicationTypeSelectionViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            BindingContext = viewModel;
        }

        protected override bool OnBackgroundClicked()
        {
            // Eat event - disable PopupPage "close by click onto background"
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Eat event - disable PopupPage "close by back button"
            return true;
        }

        /// <summary>
        /// The override returns void, so the page lifecycle does not wait for UnloadAsync to
        /// finish.
        /// </summary>
        protected override async void OnDisappearing()
        {
            await viewModel.UnloadAsync();
        }
    }
}
