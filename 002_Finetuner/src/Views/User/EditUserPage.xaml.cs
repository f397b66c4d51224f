/*
 * Runs the user-editing page by building an EditUserViewModel from the given user and three
 * services from App.Services, then binding to it. Each appearance awaits LoadAsync and each
 * disappearance awaits UnloadAsync, logging any failure under "UserPage" instead of throwing.
 */
using System;
using Finetuner.Controls;
using Finetuner.ViewModels.User;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.Country;
using Finetuner.Services.Country.ConverterService;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;

namespace Finetuner.Views.User
{
    public partial class EditUserPage
    {
        /// <summary>
        /// Created once per page, so repeated appear/disappear cycles load and unload the same
        /// instance.
        /// </summary>
        private readonly EditUserViewModel viewModel;

        public EditUserPage(FinetunerUser user) : base(false)
        {
            InitializeComponent();

            viewModel = new EditUserViewModel(user,
                                              App.Services.FindService<ICountryService>(),
                                              App.Services.FindService<ICountryConverterService>(),
                                              App.Services.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService>());
            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            try
            {
                await viewModel.LoadAsync();
            }
            catch (Exception e)
            {
                // Because the handler is async void, this catch keeps a load failure from
                // escaping.
                PortableLogger.Instance.Error("UserPage", $"{e.Message}:{e.StackTrace}");
            }

            // Runs only after LoadAsync has finished or failed, since it follows the await.
            base.OnAppearing();
        }

        protected override async void OnDisappearing()
        {
            try
            {
                await viewModel.UnloadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("UserPage", $"{e.Message}:{e.StackTrace}");
            }

            // Runs only after UnloadAsync has finished or failed, since it follows the await.
            base.OnDisappearing();
        }
    }
}
