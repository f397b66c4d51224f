/*
 * Sends a feedback entry for the logged-in user through the backend client. Connectivity is
 * checked first, so an offline device fails with NoInternetException instead of attempting the
 * call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Asgard.Backend.ApiClient.AbstractionLayer;
using Finetuner.Services.Feedback.Models;
using Finetuner.Services.Feedback.Adapters;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.UserService;

namespace Finetuner.Services.Feedback.FeedbackRemoteStorage
{
    public class FeedbackRemoteStorageService : Service, IFeedbackRemoteStorageService
    {
        private readonly IClient client;
        private readonly IUserManagementService userManagementService;
        private readonly IConnectivityService connectivityService;
    
        public FeedbackRemoteStorageService(IClient client, IUserManagementService userManagementService, IConnectivityService connectivityService)
        {
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.userManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));
            this.connectivityService = connectivityService ?? throw new ArgumentNullException(nameof(connectivityService));
        }

        public async Task SendFeedback(FeedbackModel feedback, CancellationToken cancellationToken = default)
        {
            // The check runs before the user is read, so no request starts while offline.
            if (!await connectivityService.IsConnected())
            {
                throw new NoInternetException();
            }

            // The user's Id ties the feedback to the account, so GetLoggedInUser must return a
            // user here.
            var userModelID = userManagementService.GetLoggedInUser().Id;
            var feedbackStatus = feedback.SelectedFeedbackStatus;
            // The status is converted to the DTO enum by its numeric value, so both enums must
            // keep matching underlying values. The timestamp is taken in UTC at the moment of
            // sending.
            await client.User.AddFeedback(userModelID, feedback.Text, (Welsarex.Asgard.Backend.Models.DTO.Feedback.FeedbackStatus)feedbackStatus, feedback.ReceiveReply, DateTime.UtcNow);
        }
    }
}
