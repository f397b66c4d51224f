/*
 * Code-behind for a Xamarin.Forms page that hands a new GuardiansPageViewModel to its base page
 * and exposes its binding context typed as that view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.ViewModels;

namespace Finetuner.Views.User
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuardiansPage : Base.BaseContentPage
	{
		public GuardiansPage () : base(new GuardiansPageViewModel())
		{
            InitializeComponent();
        }

        public new GuardiansPageViewModel ViewModel
        {
            get
            {
                // The cast throws if BindingContext holds another type, and yields null when it is
                // null.
                return (GuardiansPageViewModel)BindingContext;
            }
        }
    }
}
