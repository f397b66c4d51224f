/*
 * Loads and saves the widget order on the backend for whichever user is logged in. Each call first
 * asks the user management service for that user, then calls the REST API with its Id.
 * RemoteControlWidgetOrderMapper converts between RemoteControlWidgetOrder and the stored form in
 * each direction.
 */
using System.Threading.Tasks;
using Finetuner.Configuration.RemoteControl;
using Finetuner.Services.DataStorage;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Finetuner.Services.UserService;
using Welsarex.Core;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public class RemoteControlWidgetOrderBackendConfiguration : Service, IRemoteControlWidgetOrderBackendConfiguration
    {
        private readonly IUserManagementService userManagementService;
        private readonly IFinetunerRestApi finetunerRestApi;

        public RemoteControlWidgetOrderBackendConfiguration(
            IUserManagementService userManagementService, IFinetunerRestApi finetunerRestApi)
        {
            this.userManagementService = userManagementService;
            this.finetunerRestApi = finetunerRestApi;
        }

        public async Task<RemoteControlWidgetOrder> GetAsync()
        {
            // The user is read on every call, so a change of login between calls is picked up.
            var loggedInUser = userManagementService.GetLoggedInUser();

            var remoteControlWidgetOrderStored = await finetunerRestApi.GetRemoteControlWidgetOrder(loggedInUser.Id);

            var remoteControlWidgetOrder =
                RemoteControlWidgetOrderMapper.Map(remoteControlWidgetOrderStored);

            return remoteControlWidgetOrder;
        }

        /// <summary>
        /// The method is not async, so failures from GetLoggedInUser or the mapper are thrown
        /// directly to the caller, while the REST call's own outcome arrives through the returned
        /// task.
        /// </summary>
        public Task SaveAsync(RemoteControlWidgetOrder remoteControlWidgetOrder)
        {
            var loggedInUser = userManagementService.GetLoggedInUser();

            var remoteControlWidgetOrderStored =
                RemoteControlWidgetOrderMapper.Map(remoteControlWidgetOrder);

            return finetunerRestApi.UpdateRemoteControlWidgetOrder(loggedInUser.Id, remoteControlWidgetOrderStored);
        }
    }
}
