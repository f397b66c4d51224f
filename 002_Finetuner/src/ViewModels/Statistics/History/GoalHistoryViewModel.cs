/*
 * Drives the goal history page: it loads pages of past goals for one user from the goal management
 * service, filtered by the current Filter, and exposes them as GoalHistoryModel items. LoadAsync
 * runs the first fetch and only then enables the four commands, which share one canExecute flag.
 * Filter changes and retries restart the list at offset zero, while load-next appends the
 * following page of 50. A failed first load or retry shows an error card, and a failed filter
 * change shows the no-items message.
 */
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.ViewModels.Adapters;
using Finetuner.Views.Statistics.History.Controls.Filter;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Extensions.Goal;
using Finetuner.Models.Goal;
using Xamarin.Forms;

using Command = Xamarin.Forms.Command;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.Statistics.History
{
   public class GoalHistoryViewModel : BaseViewModel
   {
      private readonly INavigation navigation;
      private readonly IDialog dialog;
      private readonly IGoalManagementService goalManagementService;
      private readonly IAnalyticsService anlyticsService;
      private readonly long userId;

      #region Properties

      public ObservableCollection<GoalHistoryModel> GoalHistoryItemsSource
      {
         get => this.goalHistoryItemsSource;
         set => SetObservableProperty(ref this.goalHistoryItemsSource, value);
      }

      public Xamarin.Forms.Command<Filter> FilterChangedCommand { get; }

      public Command LoadNextItemsCommand { get; }

      public Xamarin.Forms.Command<GoalHistoryModel> OpenCommand { get; }

      public Command TryAgainCommand { get; }

      public Filter FilterParameters
      {
         get => this.filterParameters;
         set => SetObservableProperty(ref this.filterParameters, value);
      }

      public bool HasNextItems
      {
         get => this.hasNextItems;
         set => SetObservableProperty(ref this.hasNextItems, value);
      }

      /// <summary>
      /// Backed by the hasItems field; true while the no-history message card (MessageTitle and
      /// MessageDescription) is showing.
      /// </summary>
      public bool HasNoItems
      {
         get => this.hasItems;
         set => SetObservableProperty(ref this.hasItems, value);
      }

      public string MessageTitle
      {
         get => this.messageTitle;
         set => SetObservableProperty(ref this.messageTitle, value);
      }

      public string MessageDescription
      {
         get => this.messageDescription;
         set => SetObservableProperty(ref this.messageDescription, value);
      }

      public string ErrorTitle
      {
         get => this.errorTitle;
         set => SetObservableProperty(ref this.errorTitle, value);
      }

      public string ErrorDescription
      {
         get => this.errorDescription;
         set => SetObservableProperty(ref this.errorDescription, value);
      }

      /// <summary>
      /// True while the error card (ErrorTitle and ErrorDescription) is showing; set only by a
      /// failed initial load or retry.
      /// </summary>
      public bool HasError
      {
         get => this.hasError;
         set => SetObservableProperty(ref this.hasError, value);
      }

      #endregion

      #region Private Fields

      /// <summary>
      /// Shared can-execute state for all four commands; it stays false until LoadAsync has
      /// finished the first load, so none of them run before then.
      /// </summary>
      private bool canExecute = false;

      private string messageTitle;

      private string messageDescription;

      private string errorTitle;

      private string errorDescription;

      private ObservableCollection<GoalHistoryModel> goalHistoryItemsSource = new ObservableCollection<GoalHistoryModel>();

      private Filter filterParameters = new Filter(null, null, null);

      private bool hasNextItems = false;

      private bool hasItems = false;

      private bool hasError = false;

      #endregion

      public GoalHistoryViewModel(INavigation navigation, IDialog dialog, IGoalManagementService goalManagementService, IAnalyticsService anlyticsService, long userId)
      {
         this.navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
         this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
         this.goalManagementService = goalManagementService ?? throw new ArgumentNullException(nameof(goalManagementService));
         this.anlyticsService = anlyticsService;
         this.userId = userId;

         FilterChangedCommand = new Xamarin.Forms.Command<Filter>(async (Filter filter) => await OnFilterChanged(filter), _ => this.canExecute);
         LoadNextItemsCommand = new Command(async _ => await OnLoadNextItems(), a => this.canExecute);
         OpenCommand = new Xamarin.Forms.Command<GoalHistoryModel>(async (GoalHistoryModel item) => await OnOpenCommand(item), a => this.canExecute);
         TryAgainCommand = new Command(async _ => await OnTryAgainCommand(), a => this.canExecute);

         this.anlyticsService.TrackEvent("GoalHistoryPageOpened");
      }

      public override async Task LoadAsync(object parameter = null)
      {
         await LoadGoalsOrShowErrorCard();

         // Commands are enabled whether the load succeeded or failed, so TryAgainCommand is usable
         // from the error card.
         ChangeCanExecute(true);
      }

      private void ChangeCanExecute(bool enable)
      {
         this.canExecute = enable;

         LoadNextItemsCommand.ChangeCanExecute();
         OpenCommand.ChangeCanExecute();
         FilterChangedCommand.ChangeCanExecute();
         TryAgainCommand.ChangeCanExecute();
      }

      private async Task OnTryAgainCommand()
      {
         // Disabling first keeps a second tap or a filter change from starting another fetch while
         // this one runs.
         ChangeCanExecute(false);
         await LoadGoalsOrShowErrorCard();
         ChangeCanExecute(true);
      }

      private async Task LoadGoalsOrShowErrorCard()
      {
         IsBusy = true;

         try
         {
            await FetchAndSetItems(isInitialization: true);
         }
         catch (GeneralException generalException)
         {
            // GeneralException supplies its own title; any other exception falls back to the
            // generic no-history title with the exception's message.
            ShowError(generalException.ErrorTitle, generalException.Message);
         }
         catch (Exception exception)
         {
            ShowError(Resource.AppResource.StatisticsPage_Goal_History_NoHistory_error, exception.Message);
         }

         IsBusy = false;
      }

      private void ShowError(string title, string message)
      {
         this.HasError = true;
         this.ErrorTitle = title;
         this.ErrorDescription = message;
      }

      private async Task OnFilterChanged(Filter filter)
      {
         IsBusy = true;

         ChangeCanExecute(false);

         try
         {
            // Stored before fetching because FetchAndSetItems reads the filter from this property.
            this.FilterParameters = filter;
            await FetchAndSetItems(isInitialization: true);
         }
         catch (GeneralException generalException)
         {
            // A service error is shown as a dialog and then as the no-items message; the list
            // stays empty because the fetch cleared it before the call.
            await this.dialog.DisplayDialog("error.png",
                                            generalException.ErrorTitle,
                                            generalException.Message,
                                            Resource.AppResource.General_OK_btn, null, true);

            ShowMessage(Resource.AppResource.StatisticsPage_Goal_History_NoHistory_error, Resource.AppResource.StatisticsPage_Goal_History_NoHistoryFilter_error);
         }
         catch (Exception)
         {
            // Other failures skip the dialog and only show the message card; unlike the initial
            // load, no error card is used here.
            ShowMessage(Resource.AppResource.StatisticsPage_Goal_History_NoHistory_error, Resource.AppResource.StatisticsPage_Goal_History_NoHistoryFilter_error);
         }

         ChangeCanExecute(true);

         IsBusy = false;
      }

      private void ShowMessage(string title, string message)
      {
         this.HasNoItems = true;
         this.MessageTitle = title;
         this.MessageDescription = message;
      }

      private int skip = 0;
      private const int take = 50;

      /// <summary>
      /// A new query (isInitialization true) clears the list and starts at offset 0. Loading more
      /// moves the offset forward by one page once the fetch succeeds, for example from 0 to 50, then from 50 to 100.
      /// </summary>
      private async Task FetchAndSetItems(bool isInitialization)
      {
         ResetMessageAndError();

         int nextSkip;
         if (isInitialization)
         {
            // A new query clears the visible list before the service call, so the list is empty
            // while it loads and stays empty if the call fails.
            skip = 0;
            nextSkip = 0;
            GoalHistoryItemsSource.Clear();
         }
         else
         {
            nextSkip = skip + take;
         }

         IEnumerable<DataLoggingGoal> goalsHistory = await this.goalManagementService.GetHistoryOfGoalsAsync(this.userId, this.FilterParameters.ShowAchievedGoals, this.FilterParameters.UtcFrom, this.FilterParameters.UtcTo, nextSkip, take);
         // skip only advances after the awaited call returns, so a failed load-more leaves it
         // unchanged and the same page is requested again next time.
         skip = nextSkip;

         // The empty-result message is shown only for a new query; an empty later page just adds
         // nothing.
         if (isInitialization && !goalsHistory.Any())
            ShowMessage(Resource.AppResource.StatisticsPage_Goal_History_NoHistory_error, Resource.AppResource.StatisticsPage_Goal_History_NoHistoryFilter_error);

         // A full page means more may follow: 50 results keep HasNextItems true and 37 turn it
         // off; when the total is an exact multiple of 50, one more fetch returns nothing before
         // it turns off.
         HasNextItems = take <= goalsHistory.Count();

         // Orders each fetched page on its own: active goals first, then newest first by the date
         // of the first achievement at the goal's highest level, then by target type. Appended
         // pages are not re-sorted with earlier ones, and every goal needs at least one
         // achievement for Max to succeed.
         goalsHistory = goalsHistory.OrderByDescending(goal => goal.IsActive)
                                    .ThenByDescending(goal => goal.Achievements
                                    .FirstOrDefault(achievement => achievement.AchievementLevel == goal.Achievements.Max(x => x.AchievementLevel))
                                    .AchievementDate)
                                    .ThenBy(goal => goal.TargetDataType);

         PopulateGoalHistoryItems(goalsHistory, isInitialization);
      }

      private void PopulateGoalHistoryItems(IEnumerable<DataLoggingGoal> goalsHistory, bool isInitialization)
      {
         // A new query builds a fresh collection and assigns it through the property, raising one
         // property change; load-more adds to the existing collection so each item raises its own
         // collection change.
         if (isInitialization)
         {
            List<GoalHistoryModel> destinationList = new List<GoalHistoryModel>();
            AddToCollection(goalsHistory, destinationList);

            GoalHistoryItemsSource = new ObservableCollection<GoalHistoryModel>(destinationList);
         }
         else
         {
            AddToCollection(goalsHistory, GoalHistoryItemsSource);
         }
      }

      private static void AddToCollection(IEnumerable<DataLoggingGoal> sourceCollection, IList<GoalHistoryModel> destinationCollection)
      {
         int count = sourceCollection.Count();

         for (int i = 0; i < count; i++)
         {
            var goal = sourceCollection.ElementAt(i);
            // The 1-based number counts within the batch passed in, so a page appended by
            // load-more starts again at Item1.
            var automationId = string.Format("Item{0}InGoalsHistory", i + 1);

            destinationCollection.Add(new GoalHistoryModel(goal.TargetDataType, goal.TargetAverageValueHoursPerDay, goal.Achievements, goal.IsActive, automationId));
         }
      }

      private async Task OnLoadNextItems()
      {
         IsBusy = true;

         try
         {
            await FetchAndSetItems(isInitialization: false);
         }
         catch (GeneralException generalException)
         {
            await this.dialog.DisplayDialog("error.png",
                                            generalException.ErrorTitle,
                                            generalException.Message,
                                            Resource.AppResource.General_OK_btn, null, true);
         }
         catch (Exception)
         {
         }

         // Unlike a filter change, this path leaves canExecute alone; non-GeneralException
         // failures show nothing, and HasNextItems and skip keep their old values, so the same
         // page can be requested again.
         IsBusy = false;
      }

      private async Task OnOpenCommand(GoalHistoryModel item)
      {
         // Commands are disabled before pushing the detail page so further taps do nothing while
         // navigation runs; this method does not enable them again.
         ChangeCanExecute(false);
         await this.navigation.PushAsync(new Views.Statistics.History.Detail.GoalDetailPage(this.userId, item.GoalType, item.TargetGoalValue, item.Achievements), true);
      }

      /// <summary>
      /// Only the visibility flags are reset; the old title and description texts stay until the
      /// next ShowMessage or ShowError overwrites them.
      /// </summary>
      private void ResetMessageAndError()
      {
         this.HasNoItems = false;
         this.HasError = false;
      }
   }
}
