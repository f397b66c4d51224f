/*
 * Shows a page for editing program names, backed by a view model built from two processor ids and
 * looked-up analytics and user-management services. The view model is loaded each time the page
 * appears and unloaded each time it disappears.
 */
using Finetuner.Resource;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Remote_Control;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.Services.UserService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProgramNamesPage : BaseContentPage
    {
        #region Fields

        private readonly EditProgramNamesViewModel viewModel;

        #endregion

        #region Constructors

        public EditProgramNamesPage(long?[] processorIds) : base(false)
        {
            InitializeComponent();

            // Only the first two array entries are read, so the array needs at least two elements,
            // though either entry may be null.
            this.viewModel =
                new EditProgramNamesViewModel(
                    processorIds[0],
                    processorIds[1],
                    App.Services.FindService<IAnalyticsService>(), new ReloadRemoteControlPageService(App.Services.FindService<IUserManagementService>()
                    ));

            // Binding to the view model lets the XAML read its data.
            BindingContext = viewModel;
        }

        #endregion

        #region Methods

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Reloads each time the page appears, including on return from another page.
            await viewModel.LoadAsync();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            await viewModel.UnloadAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so it does not leave this
            // page.
            return true;
        }

        #endregion
    }
}
