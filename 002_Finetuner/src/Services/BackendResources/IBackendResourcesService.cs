using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Services.BackendResources
{
    /// <summary>
    /// A service responsible for handling backend resources. 
    /// 
    /// Backend resources are labels / policy texts and links that have 
    /// been downloaded from the Backend as part of the login process
    /// 
    /// Implements <see cref="Welsarex.Core.IService"/>
    /// </summary>
    public interface IBackendResourcesService : Welsarex.Core.IService
    {
        /// <summary>
        /// Gets links to various pages.
        /// </summary>
        Task<IEnumerable<BackendResource>> GetLinks();

        /// <summary>
        /// Gets a policy text by its name.
        /// </summary>
        Task<string> GetPolicyTextByName(string name);

        /// <summary>
        /// Gets the policy resources for the given policy ids.
        /// </summary>
        Task<IEnumerable<string>> GetPolicyResourcesForIds(List<long> policiesId);

        /// <summary>
        /// Saves a set of backend resources, overwriting any locally saved
        /// Backend Resources
        /// </summary>
        void SaveBackendResources(IEnumerable<BackendResource> backendResources);
    }
}
