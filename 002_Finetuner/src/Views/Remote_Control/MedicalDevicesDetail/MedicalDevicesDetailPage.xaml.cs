/*
 * Shows a detail view for one remote-control snapshot: it builds a MedicalDevicesDetailViewModel
 * from the given user and snapshot plus services from the app's service container, binds it to the
 * page, and ties the view model's load and unload to the page appearing and disappearing.
 */
using System;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Contracts;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.MedicalDevicesDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicalDevicesDetailPage : BaseContentPage
    {
        private readonly ViewModels.BaseViewModel viewModel;

        public MedicalDevicesDetailPage(FinetunerUser currentUser, RemoteControlSnapshot remoteControlSnapshot) : base(false)
        {
            InitializeComponent();
            // Services are looked up once here, so the view model keeps the same instances for the
            // page's whole life.
            viewModel = new MedicalDevicesDetailViewModel(currentUser,
                                                          remoteControlSnapshot,
                                                          new ModalNavigation(),
                                                          App.Services.FindService<IBluetoothLe>(),
                                                          App.Services.FindService<IProcessorBleHandleStorage>(),
                                                          App.Services.FindService<IProcessorBatteryInformationService>(),
                                                          App.Services.FindService<ICommunicationInterfaceConfiguration>(),
                                                          App.Services.FindService<IAnalyticsService>());
            BindingContext = viewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so a page shown again reloads its data; being async void,
            // any exception from LoadAsync reaches no caller.
            await viewModel.LoadAsync();
        }

        protected async override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the load in OnAppearing, so each appearance is followed by one unload.
            await viewModel.UnloadAsync();
        }
    }
}
