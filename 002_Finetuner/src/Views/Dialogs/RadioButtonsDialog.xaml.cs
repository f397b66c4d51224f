using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs
{
    /// <summary>
    /// Dialog that shows three radio buttons and up to two buttons at the bottom.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadioButtonsDialog : PopupPage
    {
        /// <summary>
        /// Viewmodel of dialog.
        /// </summary>
        private readonly RadioButtonsViewModel viewModel;

        /// <summary>
        /// Constructor.
        /// </summary>
        public RadioButtonsDialog(string titleText, string requesterName, string managedName, string closeButtonText, string acceptButtonText = null)
        {
            InitializeComponent();

            viewModel = new RadioButtonsViewModel(requesterName, managedName, closeButtonText, acceptButtonText);
            BindingContext = viewModel;

            // DialogTitle exists only after InitializeComponent has run. The title is set directly
            // rather than bound.
            DialogTitle.Text = titleText;
        }

        /// <summary>
        /// Waits until user chooses a relationship and which button he takes.
        /// </summary>
        /// <returns>false if user clicks the not-chosen button, true if he clicks the chosen button and the chosen relationship</returns>
        public async Task<Tuple<bool, string>> GetUserChoice()
        {
            // Arguments are evaluated left to right, so ChosenRole is read only after the awaited
            // task finishes and holds the role selected when the dialog closed.
            return new Tuple<bool, string>(await viewModel.DialogClosedTaskCompletionSource.Task, viewModel.ChosenRole);
        }

        /// <summary>
        /// Keeps the dialog open when the background is tapped.
        /// </summary>
        /// <returns>false</returns>
        protected override bool OnBackgroundClicked()
        {
            // Returning false leaves the popup open, so it can only be left through its buttons.
            return false;
        }

        /// <summary>
        /// Handles the back button so the dialog stays open.
        /// </summary>
        /// <returns>true</returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled.
            return true;
        }
    }
}
