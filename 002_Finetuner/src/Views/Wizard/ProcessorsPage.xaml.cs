/*
 * Wizard page that builds a ProcessorsViewModel from the scanned devices, the interface and two
 * services found in App.Services, then binds it. On each appearance it restores the view model's
 * commands and then loads its data, logging any failure.
 */
using Welsarex.Core;
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Welsarex.Core.Diagnostics.Loggers;

using Finetuner.Configuration.CommunicationInterface;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views.Base;

namespace Finetuner.Views.Wizard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class ProcessorsPage : BaseContentPage
	{
		private readonly ProcessorsViewModel viewModel;

		public ProcessorsPage(List<ScannedMedicalDevice> scannedMedicalDevices, CommunicationInterface scannedCommunicationInterface) : base(false)
		{
			InitializeComponent();

			// The empty title makes pages pushed after this one show a back button with no text.
			NavigationPage.SetBackButtonTitle(this, string.Empty);

			this.viewModel = new ProcessorsViewModel(scannedMedicalDevices, scannedCommunicationInterface,
															App.Services.FindService<ICommunicationInterfaceConfiguration>(),
															App.Services.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService>());

			BindingContext = viewModel;
		}

		/// <summary>
		/// Because this is async void, the caller cannot await it, so the catch below is what keeps
		/// a failed load from escaping.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();

			try
			{
				viewModel.RestoreCommands();

				await viewModel.LoadAsync();
			}
			catch (Exception e)
			{
				PortableLogger.Instance.Error(nameof(ProcessorsPage), e.Message + ":" + e.StackTrace);
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}
	}
}
