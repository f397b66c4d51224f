/*
 * Keeps data logging goals for all users as one JSON array under a single local storage key. Every
 * read deserializes the whole array, and every write loads it, edits it in memory and serializes
 * it back, so goals of other users survive each save. Lookups return null rather than an empty
 * sequence when nothing has been stored yet.
 */
using Finetuner.Models.Goal;
using Finetuner.Repositories.GoalRepository.Contracts;
using Finetuner.Services.LocalStorage;
using Welsarex.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.Repositories.GoalRepository
{
    public class GoalManagementLocalStorageRepository : Service, IGoalManagementLocalStorageRepository
    {
        private const string DataLoggingGoalsKey = "DataLoggingGoals_key";

        private readonly ILocalStorageService localStorageService;

        public GoalManagementLocalStorageRepository(ILocalStorageService localStorageService)
        {
            this.localStorageService = localStorageService;
        }

        public DataLoggingGoalStored GetGoal(long goalId)
        {
            var goals = GetAllGoals();
            var goal = goals?.FirstOrDefault(x => x.Id == goalId);

            return goal;
        }

        /// <summary>
        /// Null when the key is absent; callers guard with the null-conditional operator.
        /// </summary>
        private IEnumerable<DataLoggingGoalStored> GetAllGoals()
        {
            var valueFromStorage = localStorageService.GetValueOrDefault(DataLoggingGoalsKey, null);

            if (valueFromStorage == null) return null;

            return JsonConvert.DeserializeObject<IEnumerable<DataLoggingGoalStored>>(valueFromStorage);
        }

        /// <summary>
        /// Filters lazily by UserId and returns null, not an empty sequence, when nothing is
        /// stored.
        /// </summary>
        public IEnumerable<DataLoggingGoalStored> GetGoals(long ownerID)
        {
            var goals = GetAllGoals();
            var userGoals = goals?.Where(x => x.UserId == ownerID);

            return userGoals;
        }

        public void UpdateGoal(DataLoggingGoalStored updatedGoal)
        {
            // All stored goals are loaded, so saving keeps goals stored for
            // any other user. The updated goal always ends up last.
            var goals = GetAllGoals()?.ToList() ?? new List<DataLoggingGoalStored>();

            var existingGoal = goals.FirstOrDefault(x => x.Id == updatedGoal.Id);
            if (existingGoal != null) goals.Remove(existingGoal);
            goals.Add(updatedGoal);

            localStorageService.AddOrUpdateValue(DataLoggingGoalsKey, JsonConvert.SerializeObject(goals));
        }

        /// <summary>
        /// Same replace-or-append rule as UpdateGoal, applied per goal with a single write at the
        /// end; if the input repeats an id, the later goal wins.
        /// </summary>
        public void UpdateGoals(IEnumerable<DataLoggingGoalStored> goals)
        {
            var goalsFromStorage = GetAllGoals()?.ToList() ?? new List<DataLoggingGoalStored>();

            foreach (var goal in goals)
            {
                var existingGoal = goalsFromStorage?.FirstOrDefault(x => x.Id == goal.Id);
                if (existingGoal != null) goalsFromStorage.Remove(existingGoal);

                goalsFromStorage.Add(goal);
            }

            localStorageService.AddOrUpdateValue(DataLoggingGoalsKey, JsonConvert.SerializeObject(goalsFromStorage));
        }

        /// <summary>
        /// Any failure while deleting the key is swallowed, so clearing never throws.
        /// </summary>
        public void ClearGoals()
        {
            try
            {
                localStorageService.DeleteKey(DataLoggingGoalsKey);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Ids with no stored goal leave the list unchanged; the array is written back even when
        /// nothing matched, storing an empty array if storage was empty.
        /// </summary>
        public void DeleteGoals(IEnumerable<long> goalIds)
        {
            var goals = GetAllGoals()?.ToList() ?? new List<DataLoggingGoalStored>();

            foreach (var goalId in goalIds)
            {
                var goalToDelete = goals.FirstOrDefault(goal => goal.Id == goalId);
                goals.Remove(goalToDelete);
            }

            localStorageService.AddOrUpdateValue(DataLoggingGoalsKey, JsonConvert.SerializeObject(goals));
        }
    }
}
