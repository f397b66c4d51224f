/*
 * Keeps a single feedback entry in local storage as JSON under one fixed key, which is not
 * prefixed per user, and reads, writes or deletes it. The async methods complete synchronously.
 */
using System;
using System.Threading.Tasks;
using Dradedor.Core.Utility.Common;
using Welsarex.Core;
using Finetuner.Services.Feedback.Models;
using Finetuner.Services.LocalStorage;
using Newtonsoft.Json;

namespace Finetuner.Services.Feedback.FeedbackLocalStorage
{
    public class FeedbackLocalStorageService : Service, IFeedbackLocalStorageService
    {
        private ILocalStorageService localStorageService;

        public const string FeedbackDataKey = "FeedbackData_key";

        public FeedbackLocalStorageService(ILocalStorageService localStorageService)
        {
            this.localStorageService = localStorageService ?? throw new ArgumentNullException(nameof(localStorageService));
        }

        public Task<Optional<FeedbackModel>> ReadAsync()
        {
            var feedbackDataJson = localStorageService.GetValueOrDefault(FeedbackDataKey, string.Empty);
            // An absent entry falls back to an empty string. When deserialization yields null, the
            // result is an empty Optional rather than an exception.
            var feedbackData = JsonConvert.DeserializeObject<FeedbackLocalStorageModel>(feedbackDataJson);
            if (feedbackData == null)
            {
                return Task.FromResult(default(Optional<FeedbackModel>));
            }

            return Task.FromResult((Optional<FeedbackModel>)feedbackData.ToFeedbackModel());
        }

        public Task WriteAsync(FeedbackModel feedback)
        {
            var feedbackData = FeedbackLocalStorageModel.FromFeedbackModel(feedback);
            // A false return from AddOrUpdateValue becomes an exception, so a failed write reaches
            // the caller instead of completing the task.
            if (!localStorageService.AddOrUpdateValue(FeedbackDataKey, JsonConvert.SerializeObject(feedbackData)))
            {
                throw new Exception("Can't write to local storage");
            }

            return Task.CompletedTask;
        }

        public void ClearFeedback()
        {
            // Any exception from DeleteKey is ignored, so clearing a missing entry or clearing
            // twice does not throw.
            try
            {
                localStorageService.DeleteKey(FeedbackDataKey);
            }
            catch (Exception)
            {
            }
        }
    }
}
