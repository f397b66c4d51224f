/*
 * Fills a goal detail page once, at construction. The card title comes from the goal type's
 * translated name, and the description comes from a localized format string with the user's full
 * name and target hours. Each achievement's date and level is copied into an observable list.
 * After that setup, an analytics event records that the page was opened.
 */
using Finetuner.Extensions.Goal;
using Finetuner.Models.Goal;
using Finetuner.Resource;
using Finetuner.Services.UserService;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Dradedor.Legacy.Core.Utility.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Finetuner.ViewModels.Statistics.History.Detail
{
    public class GoalDetailViewModel : BaseViewModel
    {
        #region Declarations

        private readonly IUserManagementService userManagementService;
        /// <summary>
        /// Identifies the user whose full name appears in the description text.
        /// </summary>
        private readonly long userId;
        private readonly IAnalyticsService analyticsService;

        #endregion Declarations

        #region Properties

        private string infoCardTitle;
        public string InfoCardTitle
        {
            get => infoCardTitle;
            set => SetObservableProperty(ref infoCardTitle, value);
        }

        private string infoCardDescription;
        public string InfoCardDescription
        {
            get => infoCardDescription;
            set => SetObservableProperty(ref infoCardDescription, value);
        }

        private string infoCardDateString;
        public string InfoCardDateString
        {
            get => infoCardDateString;
            set => SetObservableProperty(ref infoCardDateString, value);
        }

        /// <summary>
        /// The collection is get-only and never replaced, so bindings stay attached while its
        /// contents change.
        /// </summary>
        public ObservableCollection<GoalDetailModel> Achievements { get; } = new ObservableCollection<GoalDetailModel>();

        #endregion Properties

        #region Lifecycle

        public GoalDetailViewModel(IUserManagementService userManagementService,
                                   IAnalyticsService analyticsService,
                                   long userId,
                                   DataLoggingType goalType,
                                   double targetGoalValue,
                                   IEnumerable<GoalAchievement> achievements)
        {
            // The service and user id must be stored before SetupView runs, because SetupView
            // reads both to look up the user.
            this.userManagementService = userManagementService;
            this.userId = userId;
            this.analyticsService = analyticsService;

            SetupView(goalType, targetGoalValue, achievements);

            // The event is tracked only after setup returns, so an exception during setup leaves
            // it unsent.
            analyticsService.TrackEvent("GoalDetailHistoryPageOpened");
        }

        private void SetupView(DataLoggingType goalType,
                               double targetGoalValue,
                               IEnumerable<GoalAchievement> achievements)
        {
            // The user lookup only supplies the full name for the description.
            var user = userManagementService.GetUserWithId(userId);
            InfoCardTitle = goalType.ToTranslatedName();
            InfoCardDescription = GetGoalDescription(goalType, user.FullName, targetGoalValue);
            SetupAchievements(achievements);
        }

        /// <summary>
        /// A target of exactly 1 selects the singular format, which is given only the user name.
        /// Any other value, such as 2.5, selects the plural format and passes the name first and
        /// then the target. Goal types other than the three handled ones give an empty description.
        /// </summary>
        private string GetGoalDescription(DataLoggingType dataLoggingType,
                                          string userName,
                                          double targetGoalvalue)
        {
            switch (dataLoggingType)
            {
                case DataLoggingType.AverageUsagePerDayInHours:
                    return targetGoalvalue == 1
                        ? string.Format(AppResource.StatisticsPage_Goal_Set_ProcessorUsageDetail_Hour_txt, userName)
                        : string.Format(AppResource.StatisticsPage_Goal_Set_ProcessorUsageDetail_Hours_txt, userName, targetGoalvalue);

                case DataLoggingType.SpeechInNoiseAveragePerDayInHours:
                    return targetGoalvalue == 1
                        ? string.Format(AppResource.StatisticsPage_Goal_Set_SpeechInNoiseDetail_Hour_txt, userName)
                        : string.Format(AppResource.StatisticsPage_Goal_Set_SpeechInNoiseDetail_Hours_txt, userName, targetGoalvalue);
                
                case DataLoggingType.SpeechInQuietAveragePerDayInHours:
                    return targetGoalvalue == 1
                        ? string.Format(AppResource.StatisticsPage_Goal_Set_SpeechInQuietDetail_Hour_txt, userName)
                        : string.Format(AppResource.StatisticsPage_Goal_Set_SpeechInQuietDetail_Hours_txt, userName, targetGoalvalue);

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Clears the collection first so it holds only the given achievements, then adds them in
        /// the order the sequence yields them.
        /// </summary>
        private void SetupAchievements(IEnumerable<GoalAchievement> achievements)
        {
            Achievements.Clear();
            foreach (var achievement in achievements)
            {
                Achievements.Add(new GoalDetailModel(achievement.AchievementDate, achievement.AchievementLevel));
            }
        }

        #endregion Lifecycle
    }
}
