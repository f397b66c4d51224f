/*
 * Sets up a page that shows a given set of policies by loading its XAML and binding it to a view
 * model built from that list.
 */
using System.Collections.Generic;
using Finetuner.ViewModels.EULA;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.EULA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadPoliciesPage
    { 
        public ReadPoliciesPage(IEnumerable<string> policiesToShow)
            : base(false)
        {
            InitializeComponent();

            // Pages pushed on top of this one show a back button with no title text.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            BindingContext = new ReadPoliciesViewModel(policiesToShow);
        }
    }
}
