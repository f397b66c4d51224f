/*
 * Shows a hardware page for a medical device and its owner, backed by a view model built from app
 * services, and reloads that view model's data whenever the page appears.
 */
using System;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.BackendResources;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Hardware;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;

namespace Finetuner.Views.Hardware
{
    public partial class HardwarePage
    {
        private readonly HardwareViewModel viewModel;

        public HardwarePage(MedicalDevice md, FinetunerUser owner, IBackendResourcesService backendResourcesService) : base(false)
        {
            this.InitializeComponent();

            // An empty back-button title means pages pushed on top of this one show a back arrow
            // without text.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, string.Empty);
            this.viewModel = new HardwareViewModel(
                md,
                owner,
                backendResourcesService,
                App.Services.FindService<Configuration.RemoteControl.IRemoteControlScreenConfiguration>(),
                App.Services.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService>(),
                new Navigation(),
                App.Services.FindService<Services.MoreOptions.IMoreOptionsService>());
            // Bindings in the XAML resolve against this view model, so it must exist before being
            // assigned here.
            this.BindingContext = this.viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Runs on every appearance, including when returning from a pushed page, so data
                // refreshes each time.
                await this.viewModel.LoadAsync();
            }
            catch (Exception e)
            {
                // OnAppearing is async void, so an uncaught exception would be rethrown on the UI
                // context; it is logged here instead.
                Welsarex.Core.Diagnostics.Loggers.PortableLogger.Instance.Error(nameof(HardwarePage), $"{e.Message}:{e.StackTrace}");
            }
        }
    }
}
