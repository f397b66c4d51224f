/*
 * Popup page bound to the given view model: it loads the model when shown and unloads it when
 * hidden, discarding any exception from either call.
 */
using Finetuner.ViewModels.Dialogs.MoreOptions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs.MoreOptions
{
    /// <summary>
    /// More options page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreOptionsPage : PopupPage
    {
        /// <summary>
        /// Kept so the appearing and disappearing overrides can reach the model after construction.
        /// </summary>
        private readonly MoreOptionsViewModel moreOptionsViewModel;

        public MoreOptionsPage(MoreOptionsViewModel moreOptionsViewModel)
        {
            InitializeComponent();

            this.moreOptionsViewModel = moreOptionsViewModel;
            BindingContext = moreOptionsViewModel;
        }

        /// <inheritdoc />
        protected override async void OnAppearing()
        {
            // Because the override is async void, an uncaught exception would surface on the UI
            // context, so failures from the load call are swallowed here.
            try
            {
                await moreOptionsViewModel.LoadAsync(null);
            }
            catch (System.Exception)
            {
            }
        }

        /// <inheritdoc />
        protected override async void OnDisappearing()
        {
            // Same handling as in OnAppearing, for the unload call.
            try
            {
                await moreOptionsViewModel.UnloadAsync(null);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
