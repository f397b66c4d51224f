using Welsarex.Asgard.Backend.Models.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    /// <summary>
    /// Reads app version data, resources and manuals from the backend.
    /// </summary>
    public interface IAppClient
    {
        /// <summary>
        /// Gets the data for an app version.
        /// </summary>
        /// <param name="appName">The app name.</param>
        /// <param name="appVersion">The app version.</param>
        /// <returns>The app data belonging to the given app version.</returns>
        /// <exception cref="ArgumentNullException">appName or appVersion is null.</exception>
        /// <exception cref="ArgumentException">No such app exists.</exception>
        Task<AppVersionData> GetAppVersionData(string appName, string appVersion);

        /// <summary>
        /// Gets the resources belonging to an app version for a language and region.
        /// </summary>
        /// <param name="appId">The app ID.</param>
        /// <param name="appVersionId">The app version ID.</param>
        /// <param name="languageCode">The language code.</param>
        /// <param name="region">The region.</param>
        /// <param name="includeContent">Whether to include content (slow).</param>
        /// <returns>The colletion of app resources.</returns>
        Task<IEnumerable<BackendResource>> GetAppVersionResources(long appId, long appVersionId, string languageCode, string region, bool includeContent);

        /// <summary>
        /// Gets the manual for the app.
        /// </summary>
        /// <param name="langCode">The language code of the manual.</param>
        /// <param name="version">The app version of the manual.</param>
        /// <param name="region">The region.</param>
        /// <returns>The manual</returns>
        Task<byte[]> GetAppManual(string langCode, string version, string region = "");
    }
}
