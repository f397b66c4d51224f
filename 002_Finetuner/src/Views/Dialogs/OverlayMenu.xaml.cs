/*
 * Popup page that lists the given menu items through a view model built from them, and answers
 * both background taps and back-button presses with true.
 */
using System.Collections.Generic;
using Finetuner.Models;
using Finetuner.ViewModels.Dialogs;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OverlayMenu : PopupPage
    {
        public OverlayMenu(IList<BaseMenuItem> menuOptions)
        {
            InitializeComponent();

            // The view model receives the caller's list as passed.
            BindingContext = new OverlayMenuViewModel(menuOptions);
        }

        protected override bool OnBackgroundClicked()
        {
            return true;
        }

        protected override bool OnBackButtonPressed()
        {
            // True marks the back press as handled.
            return true;
        }
    }
}
