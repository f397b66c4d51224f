/*
 * Builds its own NotificationsViewModel from the analytics service in App.Services and reloads it
 * each time the page appears. The back button instead opens the remote control detail page and
 * pops to root, and exceptions from either step are logged, not rethrown.
 */
using Welsarex.Core;
using Finetuner.Views.Base;
using Welsarex.Core.Diagnostics.Loggers;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    using ViewModels.SettingsVM;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage
    {
        #region Private Members

        private readonly NotificationsViewModel viewModel;

        #endregion

        #region Construtor

        /// <inheritdoc />
        public NotificationsPage()
            : base(false)
        {
            this.InitializeComponent();

            this.viewModel = new NotificationsViewModel(App.Services.FindService<IAnalyticsService>());
            this.BindingContext = this.viewModel;
        }

        #endregion

        #region Override

        /// <inheritdoc />
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // OnAppearing is async void, so an exception from LoadAsync has no caller to reach;
            // this catch logs it instead.
            try
            {
                await this.viewModel.LoadAsync();
            }
            catch (System.Exception e)
            {
                PortableLogger.Instance.Error(nameof(NotificationsPage), e.Message + ":" + e.StackTrace);
            }
        }

        /// <inheritdoc />
        protected override bool OnBackButtonPressed()
        {
            try
            {
                this.viewModel.OpenDetailPage(typeof(RemoteControlPage));
                this.viewModel.PopToRoot();
            }
            catch (System.Exception e)
            {
                PortableLogger.Instance.Error(nameof(NotificationsPage), e.Message + ":" + e.StackTrace);
            }

            // Returning true marks the back press as handled, so the default pop never runs, even
            // when the calls above threw.
            return true;
        }

        #endregion
    }
}
