/*
 * Shows a modal popup with an optional icon, a title, a message and one or two buttons whose
 * handling is delegated to DialogViewModel. Callers push the page and await GetUserChoice, which
 * resolves true for the primary button and false for the secondary button or any other way the
 * page goes away.
 */
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dialog : PopupPage
    {
        readonly DialogViewModel viewModel;

        public Dialog(string iconSource, string titleText, string messageText, string closeButtonText,
            string acceptButtonText, bool shouldDismissAllDialogs = true)
        {
            InitializeComponent();

            DialogTitle.Text = titleText;
            Text.Text = messageText;
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.4);

            if (string.IsNullOrEmpty(iconSource))
            {
                DialogIcon.IsVisible = false;
            }
            else
            {
                DialogIcon.Source = iconSource;
            }

            // With an empty accept text the close text becomes the sole primary button: ("", "OK")
            // gives one "OK" button, while ("Cancel", "Delete") gives "Delete" as primary and
            // "Cancel" as secondary.
            viewModel = new DialogViewModel(
                string.IsNullOrEmpty(acceptButtonText) ? closeButtonText : acceptButtonText,
                string.IsNullOrEmpty(acceptButtonText) ? null : closeButtonText,
                shouldDismissAllDialogs
            );
            BindingContext = viewModel;
        }

        public Task<bool> GetUserChoice()
        {
            return viewModel?.DialogClosedTaskCompletionSource.Task;
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps a tap outside the card from closing the dialog.
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button cannot
            // close the dialog either.
            return true;
        }

        protected override void OnDisappearing()
        {
            // The flag is still true only when no button was pressed, for example when another
            // dialog cleared every popup, so awaiters get false instead of waiting forever.
            if (viewModel.ShouldPageSetTaskCompletionSource)
            {
                viewModel.DialogClosedTaskCompletionSource?.TrySetResult(false);
            }
        }
    }
}
