/*
 * Hosts a view model built for one user id, wired to services looked up from the app registry and
 * to fresh dialog and navigation adapters. The view model's load and unload calls track the page's
 * appearance and disappearance, and the hardware back button is blocked.
 */
using System;
using Finetuner.Services.UserService;
using Finetuner.Services.UserService.ChangeActiveProcessor;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.ChangeActiveProcessor {

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangeActiveProcessorPage : Base.BaseContentPage {

		/// <summary>
		/// Held as the base type because the page only calls its load and unload hooks.
		/// </summary>
		private readonly ViewModels.BaseViewModel viewModel;

		public ChangeActiveProcessorPage(long userId) : base(false) {
			this.InitializeComponent();
			this.viewModel = new ViewModels.ChangeActiveProcessor.ChangeActiveProcessorViewModel(userId,
				App.Services.FindService<IChangeActiveProcessorService>(),
				App.Services.FindService<IUserManagementService>(),
				new ViewModels.Adapters.Dialog(),
				new ViewModels.Adapters.Navigation(),
				App.Services.FindService<IAnalyticsService>());
			this.BindingContext = this.viewModel;
		}

		protected override async void OnAppearing() {
			await this.viewModel.LoadAsync();
		}

		protected override async void OnDisappearing() {
			await this.viewModel.UnloadAsync();
		}

		/// <summary>
		/// Returning true marks the back press as handled, so the page stays on screen.
		/// </summary>
		protected override bool OnBackButtonPressed() {
			return true;
		}
	}
}
