/*
 * Wraps the "Goals" endpoints: it reads a user's active goals and paged goal history, creates a
 * goal, updates achievement levels and initial values, and deactivates goals. Arguments are
 * checked locally and rejected with ArgumentException before any request. History builds its own
 * query string with URL-encoded dates, while the other calls put ids in the path or send a JSON
 * body.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Welsarex.Asgard.Backend.Models.DTO.Goals;

namespace Welsarex.Asgard.Backend.ApiClient.HttpApiClient
{
	internal class HttpGoalsClient : HttpBaseClient, IGoalsClient
	{
		public HttpGoalsClient(IAsyncRestfulClient client) : base(client)
		{
		}

		/// <inheritdoc />
		public async Task<IEnumerable<DataLoggingGoal>> GetActiveGoals(long userId)
		{
			if (userId <= 0)
			{
				throw new ArgumentException($"{nameof(userId)} must be > 0");
			}
			var goals =
				await Client.Get<IEnumerable<DataLoggingGoal>>($"Goals/Users/{userId}/Active");
			return goals;
		}

		/// <inheritdoc />
		public async Task<IEnumerable<DataLoggingGoal>> GetGoalHistory(long userId, 
			bool? isAchieved = null,
			DateTime? from = null, 
			DateTime? to = null, 
			int count = 50, 
			int offset = 0)
		{
			if (userId <= 0)
			{
				throw new ArgumentException($"{nameof(userId)} must be > 0");
			}
			if (count <= 0)
			{
				throw new ArgumentException($"{nameof(count)} must be > 0");
			}
			if (offset < 0)
			{
				throw new ArgumentException($"{nameof(offset)} must be >= 0");
			}
			// Both a missing value and default(DateTime) mean "up to now" in UTC.
			if (to == null || to == default(DateTime))
			{
				to = DateTime.UtcNow;
			}

			if (from == null)
			{
				// new DateTime() is DateTime.MinValue, so an omitted start covers the whole
				// history.
				from = new DateTime();
			}

			// Runs after the defaults are applied, so only an explicit start that is later than
			// the end can trigger it.
			if (from > to)
			{
				throw new ArgumentException($"From must be before To");
			}
			var sb = new StringBuilder();
			// A null isAchieved becomes an empty value, giving "isAchieved=&from=..."; true
			// becomes "isAchieved=True".
			sb.Append($"isAchieved={isAchieved}");
			sb.Append("&");
			// The invariant culture formats dates as MM/dd/yyyy HH:mm:ss. UrlEncode turns the
			// slashes into %2f, the colons into %3a and the space into +.
			sb.Append("from=" + HttpUtility.UrlEncode(from.Value.ToString(CultureInfo.InvariantCulture)));
			sb.Append("&");
			sb.Append("to=" + HttpUtility.UrlEncode(to.Value.ToString(CultureInfo.InvariantCulture)));
			sb.Append("&");
			sb.Append($"count={count}");
			sb.Append("&");
			sb.Append($"offset={offset}");
			var paramString = sb.ToString();

			var goals =
				await Client.Get<IEnumerable<DataLoggingGoal>>($"Goals/Users/{userId}/History?{paramString}");
			return goals;
		}

		/// <inheritdoc />
		public async Task<DataLoggingGoal> SetGoal(DataLoggingGoal createdGoal)
		{
			if (createdGoal.UserId <= 0)
			{
				throw new ArgumentException($"{nameof(createdGoal.UserId)} must be > 0");
			}
			
			var result =
				await Client.Post<DataLoggingGoal, DataLoggingGoal>($"Goals/Users/{createdGoal.UserId}", createdGoal);
			return result;
		}

		/// <inheritdoc />
		public async Task<bool> UpdateAchievements(Dictionary<long, LevelOfAchivement> achivementLevels)
		{
			// An empty dictionary is rejected before any request is built.
			if (!achivementLevels.Any())
			{
				throw new ArgumentException($"Some achievemnt levels must be sent");
			}
			var updateAchievementsRequest = new UpdateAchievementsRequest
			{
				AchievementLevels = achivementLevels
			};
			var result =
				await Client.Put<UpdateAchievementsRequest, bool>($"Goals/Achievements", updateAchievementsRequest);
			return result;
		}

		public async Task<bool> UpdateInitialValues(List<(long goalId, int updatedTrailingValue, DateTime updatedProgressStart)> updatedValues)
		{
			if (!updatedValues.Any())
			{
				throw new ArgumentException($"Some updated values must be sent");
			}
			var updateInitialValuesRequest = new UpdateInitialValuesRequest
			{
				UpdatedValues = updatedValues
			};
			var result =
				await Client.Put<UpdateInitialValuesRequest, bool>($"Goals/InitialValues", updateInitialValuesRequest);
			return result;
		}

		/// <inheritdoc />
		public async Task<bool> DeactivateGoals(IEnumerable<long> goalIds)
		{
			if (!goalIds.Any())
			{
				throw new ArgumentException($"Must include some goal ids");
			}

			// Each id becomes its own repeated parameter; for example, ids 3 and 7 give
			// "Goals?ids=3&ids=7".
			string paramString = string.Join("&", goalIds.Select(x => $"ids={x}"));
			// A non-success status throws HttpResponseException from Delete before this method
			// continues.
			var result =
				await Client.Delete($"Goals?{paramString}");
			return true;
		}

	}
}
