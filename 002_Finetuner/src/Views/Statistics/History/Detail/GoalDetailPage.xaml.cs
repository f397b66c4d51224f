/*
 * Builds a goal history detail page that binds to a view model whose user-management and analytics
 * services come from the demo or live container, chosen by Settings.IsDemoMode.
 */
using System.Collections.Generic;
using Finetuner.Helpers;
using Finetuner.Models.Goal;
using Finetuner.ViewModels.Statistics.History.Detail;
using Welsarex.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.History.Detail
{
	using Settings = Finetuner.Helpers.Settings;
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GoalDetailPage
	{
		#region Fields

		/// <summary>
		/// Created once in the constructor and also set as the page's binding context.
		/// </summary>
		private readonly GoalDetailViewModel viewModel;

		#endregion

		#region Constructor

		public GoalDetailPage(long userId, DataLoggingType goalType, double targetGoalValue, IEnumerable<GoalAchievement> achievements) : base(false)
		{
			InitializeComponent();
			// Leaves the back button text empty on pages pushed on top of this one.
			NavigationPage.SetBackButtonTitle(this, string.Empty);
			// Both lookups test the same flag, so the two services always come from the same
			// container.
			this.viewModel = new GoalDetailViewModel(Settings.IsDemoMode
				? App.DemoServices.FindService<Finetuner.Services.UserService.IUserManagementService>()
				: App.Services.FindService<Finetuner.Services.UserService.IUserManagementService>(), Settings.IsDemoMode
				? App.DemoServices.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService>()
				: App.Services.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService>(), userId, goalType, targetGoalValue, achievements);
			this.BindingContext = viewModel;
		}

		#endregion
	}
}
