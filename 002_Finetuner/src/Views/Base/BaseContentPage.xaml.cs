/*
 * Base page whose binding context starts as a StartupViewModel; whenever that context is a
 * BaseViewModel, the page gives it delegates that navigate and show dialogs through this page.
 */
using System.Threading.Tasks;
using Finetuner.Services.Navigation;
using Finetuner.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.ViewModels.Base;

namespace Finetuner.Views.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseContentPage : ContentPage
    {
        /// <summary>
        /// BindingContext is set after InitializeComponent, and that assignment raises
        /// OnBindingContextChanged, so the startup view model is wired before the page appears.
        /// </summary>
        public BaseContentPage(bool isSpinning = false)
        {
            InitializeComponent();
            BindingContext = new StartupViewModel(isSpinning);
        }

        protected override void OnAppearing()
        {
            // On every appearance a BaseViewModel context has RestoreCommands called, while any
            // other context is skipped by the null-conditional call.
            base.OnAppearing();

            (this.BindingContext as BaseViewModel)?.RestoreCommands();

        }

        /// <summary>
        /// Hands the page's navigation and dialogs to its view model, whose delegates the page owns.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Contexts that are not a BaseViewModel get no delegates, and each newly assigned
            // BaseViewModel is wired again.
            if (BindingContext is BaseViewModel viewModel)
            {
                viewModel.PushView = (page, transitionArgs) => this.PushView(page, transitionArgs);
                viewModel.PopView = transitionArgs => this.PopView(transitionArgs);
                viewModel.PopToRoot = () => this.PopToRoot();
                viewModel.DisplayDialog = DisplayDialog;
                viewModel.DisplayRadioButtonsDialog = (title, requester, managed, close, accept) =>
                    this.DisplayRadioButtonsDialog(title, requester, managed, close, accept);
            }
        }

        /// <summary>
        /// Fits the extension helper to the view model's five-argument dialog delegate, always
        /// passing true as the last argument.
        /// </summary>
        Task<bool> DisplayDialog(string icon, string title, string message, string cancel, string accept)
        {
            return NavigationExtension.DisplayDialog(this, icon, title, message, cancel, accept, true);
        }
    }
}
