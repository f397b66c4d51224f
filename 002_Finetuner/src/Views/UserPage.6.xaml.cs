/*
 * Runs the bound UserPageModel's initialization each time the page appears while the base page's
 * flag is unset, and clears that flag on disappearing so the next appearance runs it again.
 */
using Finetuner.ViewModels.Base;
using Finetuner.ViewModels.User;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPage : BaseContentPage
    {
        public UserPage()
        {
            InitializeComponent();
            this.Title = base.LanguageDictionary.MainMenu;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (this.BindingContext is UserPageModel)
            {
                // IsBusy is raised before the command executes with a null parameter.
                if (!base.IsInitialized)
                {
                    (this.BindingContext as UserPageModel).IsBusy = true;

                    (this.BindingContext as UserPageModel).InitializeCommand.Execute(null);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (this.BindingContext is UserPageModel)
            {
                // Cleared only when the context is a UserPageModel; otherwise the flag keeps its
                // value.
                base.IsInitialized = false;
            }
        }
    }
}
