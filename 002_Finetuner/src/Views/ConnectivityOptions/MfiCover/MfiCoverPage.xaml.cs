/*
 * Loads the page's XAML layout, empties the title of the back button that leads back to this page,
 * and binds the page to a new MfiCoverViewModel built with new navigation helpers.
 */
using Finetuner.Views.Base;
using Xamarin.Forms;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.ConnectivityOptions.MfiCover;
using Finetuner.ViewModels;

namespace Finetuner.Views.ConnectivityOptions.MfiCover
{
    public partial class MfiCoverPage : BaseContentPage
    {
        private readonly BaseViewModel viewModel;

        public MfiCoverPage() : base(false)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            viewModel = new MfiCoverViewModel(new Navigation(), new ModalNavigation());
            this.BindingContext = viewModel;
        }
    }
}
