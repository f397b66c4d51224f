using Welsarex.Asgard.Backend.Models.DTO;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Welsarex.Asgard.Backend.ApiClient.AbstractionLayer
{
    public interface IResourcesClient
    {
        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="resourceIds">Resource IDs.</param>
        /// <param name="languageCode">The resource language.</param>
        /// <param name="region">A resource region (optional)</param>
        /// <param name="includeContent">Whether to include content (slow).</param>
        /// <returns>The specified resource, or null.</returns>
        Task<IEnumerable<BackendResource>> GetResources(IEnumerable<long> resourceIds, string languageCode, string region, bool includeContent);

        /// <summary>
        /// Gets the resources belonging to an app version for a language and region.
        /// </summary>
        /// <param name="appVersionId">The app version ID.</param>
        /// <param name="languageCode">The language code.</param>
        /// <param name="region">The region.</param>
        /// <param name="includeContent">Whether to include content (slow).</param>
        /// <returns>The colletion of app resources.</returns>
        Task<IEnumerable<BackendResource>> GetResources(long appVersionId, string languageCode, string region, bool includeContent);
    }
}
