using Welsarex.Asgard.Backend.Models.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    /// <summary>
    /// A client for accessing the user app backend service.
    /// </summary>
    public interface IUserAppClient
    {
        /// <summary>
        /// Returns the specified user application configuration for the specified user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="appId"></param>
        /// <returns></returns>
        Task<UserApplicationConfiguration> GetUserApp(long userId, long appId);

        /// <summary>
        /// Returns all installations associated with a given user app.
        /// </summary>
        /// <param name="userAppId"></param>
        /// <returns></returns>
        Task<IEnumerable<Installation>> GetInstallations(long userAppId);

        /// <summary>
        /// Returns the specified installation.
        /// </summary>
        /// <param name="userAppId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        Task<Installation> GetInstallation(long userAppId, long deviceId);

        /// <summary>
        /// Returns the specified installation.
        /// </summary>
        /// <param name="userAppId"></param>
        /// <param name="deviceUdid"></param>
        /// <returns></returns>
        Task<Installation> GetInstallation(long userAppId, string deviceUdid);

        /// <summary>
        /// Updates a user app configuration at the backend.
        /// </summary>
        /// <param name="userApp"></param>
        /// <returns>The user app as held at the backend.</returns>
        Task<UserApplicationConfiguration> UpdateUserAppConfig(UserApplicationConfiguration userApp);

        /// <summary>
        /// Updates an existing installation at the backend.
        /// </summary>
        /// <param name="installation"></param>
        /// <returns>The installation as held at the backend.</returns>
        Task<Installation> UpdateInstallation(Installation installation);
    }
}
