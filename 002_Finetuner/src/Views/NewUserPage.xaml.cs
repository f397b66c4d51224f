/*
 * Displays a page bound to a view model built from the given title, and keeps the hardware back
 * button from leaving it.
 */
using System.CodeDom.Compiler;
using Finetuner.Controls.Entries;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.ViewModels.User;
using Finetuner.Views.Base;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    public partial class NewUserPage : BaseContentPage
    {
        public NewUserPage(string title) : base(false)
        {
            InitializeComponent();

            BindingContext = new NewUserViewModel(title);
        }

        /// <summary>
        /// Returning true marks the press as handled, so Xamarin.Forms does not pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Disable back button
            return true;
        }
    }
}
