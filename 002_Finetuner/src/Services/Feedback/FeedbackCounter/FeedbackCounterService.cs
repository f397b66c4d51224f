/*
 * Decides when the feedback dialog may open automatically, using per-user values in local storage:
 * the app-open count, the automatic-show count, a permission flag and the first-open date. The
 * policy's conditions are read once and indexed by the automatic-show count, so each show moves on
 * to the next condition. IncreaseAppOpenedCounter records the first-open date that
 * ShouldShowFeedbackDialog later compares against.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Finetuner.Services.DataStorage;
using Finetuner.Services.Feedback.FeedbackPolicy;
using Finetuner.Services.LocalStorage;
using Finetuner.Services.UserService;
using Welsarex.Core;
using Newtonsoft.Json;

namespace Finetuner.Services.Feedback.FeedbackCounter
{
    public class FeedbackCounterService : Service, IFeedbackCounterService
    {
        /// <summary>
        /// This ordered list is taken once from the policy service and indexed by how many times
        /// the dialog has already been shown automatically.
        /// </summary>
        private IEnumerable<FeedbackCondition> showDialogConditions;

        private const string AppOpenedCounterKey = "AppOpenedCounter_key";

        private const string FeedbackDialogWasShownAutomaticallyCounterKey = "FeedbackDialogWasShownAutomaticallyCounterKey_key";

        private const string ShowFeedbackDialogPermissionKey = "ShowFeedbackDialogPermission_key";

        private const string DateAppFirstOpenedKey = "DateAppFirstOpened_key";

        private readonly ILocalStorageService localStorageService;
        private readonly IUserManagementService userManagementService;

        public FeedbackCounterService(IFeedbackPolicyService feedbackPolicyService, ILocalStorageService localStorageService, IUserManagementService userManagementService)
        {
            this.localStorageService = localStorageService ?? throw new ArgumentNullException(nameof(localStorageService));
            this.userManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));
            showDialogConditions = feedbackPolicyService.GetDisplayDialogConditions();
        }

        /// <summary>
        /// Prefixes a key with the logged-in user's Id so each user has separate values; for Id 42,
        /// "AppOpenedCounter_key" becomes "42_AppOpenedCounter_key". Every read and write in this
        /// class goes through here.
        /// </summary>
        private string GenerateKeyWithUserID(string key)
        {
            var userModelID = userManagementService.GetLoggedInUser().Id;
            return $"{userModelID}_{key}";
        }

        public void IncreaseAppOpenedCounter()
        {
            // The default is DateTime.MinValue serialized to JSON, so an absent entry and a stored
            // MinValue both mean the app was never opened.
            var savedDateAppFirstOpened = localStorageService.GetValueOrDefault(GenerateKeyWithUserID(DateAppFirstOpenedKey), JsonConvert.SerializeObject(DateTime.MinValue));
            var dateAppFirstOpened = JsonConvert.DeserializeObject<DateTime>(savedDateAppFirstOpened);
            if (dateAppFirstOpened == DateTime.MinValue)
            {
                // Only the first call for a user stores the current UTC time, because later calls
                // find a real date and leave it unchanged.
                localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(DateAppFirstOpenedKey), JsonConvert.SerializeObject(DateTime.UtcNow));
            }

            var appOpenedCounter = GetAppOpenedCounter();
            localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(AppOpenedCounterKey), ++appOpenedCounter);
        }

        public void IncreaseFeedbackDialogWasAutomaticallyShownCounter()
        {
            var feedbackDialogWasAutomaticallyShownCounter = localStorageService.GetValueOrDefault(GenerateKeyWithUserID(FeedbackDialogWasShownAutomaticallyCounterKey), 0);
            localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(FeedbackDialogWasShownAutomaticallyCounterKey), ++feedbackDialogWasAutomaticallyShownCounter);
        }

        /// <summary>
        /// Stores false, after which ShouldShowFeedbackDialog returns false for this user; in this
        /// class, only the DEBUG-only ResetAll sets the flag back to true.
        /// </summary>
        public void PermanentlyHideFeedbackDialog()
        {
            localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(ShowFeedbackDialogPermissionKey), false);
        }

        /// <summary>
        /// A true result also increments the automatic-show counter, which moves the index to the
        /// next condition. With conditions (7 days, 20 opens), (175, 400) and (360, 1000), a
        /// counter of 0 with 10 days and 25 opens returns true and sets the counter to 1. After
        /// that, the next true needs 175 days and 400 opens. At a counter of 3 no condition is
        /// left, so the result is false.
        /// </summary>
        public bool ShouldShowFeedbackDialog()
        {
            var permissonToShowDialog = GetShowFeedbackDialogPermission();
            var feedbackDialogWasAutomaticallyShownCounter = GetFeedbackDialogWasAutomaticallyShownCounter();
            var appOpenedCounter = GetAppOpenedCounter();
            if (permissonToShowDialog && feedbackDialogWasAutomaticallyShownCounter < showDialogConditions.Count())
            {
                FeedbackCondition condition = showDialogConditions.ElementAt(feedbackDialogWasAutomaticallyShownCounter);
                // Days are fractional and measured in UTC from the stored first-open date. Both
                // thresholds must be met.
                if ((DateTime.UtcNow - GetDateAppFirstOpened()).TotalDays >= condition.DaysPassedCounter &&
                    appOpenedCounter >= condition.AppOpenedCounter)
                {
                    IncreaseFeedbackDialogWasAutomaticallyShownCounter();
                    return true;
                }
            }

            return false;
        }

        private int GetAppOpenedCounter()
        {
            return localStorageService.GetValueOrDefault(GenerateKeyWithUserID(AppOpenedCounterKey), 0);
        }

        private int GetFeedbackDialogWasAutomaticallyShownCounter()
        {
            return localStorageService.GetValueOrDefault(GenerateKeyWithUserID(FeedbackDialogWasShownAutomaticallyCounterKey), 0);
        }

        /// <summary>
        /// The default is true, so a user who never hid the dialog may see it.
        /// </summary>
        private bool GetShowFeedbackDialogPermission()
        {
            return localStorageService.GetValueOrDefault(GenerateKeyWithUserID(ShowFeedbackDialogPermissionKey), true);
        }

        private DateTime GetDateAppFirstOpened()
        {
            // This reads the JSON date written by IncreaseAppOpenedCounter, so that method should
            // have run for this user before dates are compared.
            var savedDateAppFirstOpened = localStorageService.GetValueOrDefault(GenerateKeyWithUserID(DateAppFirstOpenedKey), string.Empty);
            return JsonConvert.DeserializeObject<DateTime>(savedDateAppFirstOpened);
        }

        private void TryToDeleteKey(string key)
        {
            try
            {
                localStorageService.DeleteKey(key);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Conditional("DEBUG") drops calls to this method from builds without the DEBUG symbol.
        /// The method restores zero counters, permission and a first-open date of now.
        /// </summary>
        [Conditional("DEBUG")]
        private void ResetAll()
        {
            localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(AppOpenedCounterKey), 0);
            localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(FeedbackDialogWasShownAutomaticallyCounterKey), 0);
            localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(ShowFeedbackDialogPermissionKey), true);
            localStorageService.AddOrUpdateValue(GenerateKeyWithUserID(DateAppFirstOpenedKey), JsonConvert.SerializeObject(DateTime.UtcNow));
        }
    }
}
