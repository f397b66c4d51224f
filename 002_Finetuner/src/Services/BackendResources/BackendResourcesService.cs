/*
 * Passes backend resource reads and writes through to the resources repository. Each of the three
 * reads adds the current language code from SettingsHelper, so the results are scoped to the
 * language the settings report.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;
using Finetuner.Repositories.BackendResourcesRepository;
using Finetuner.Helpers;

namespace Finetuner.Services.BackendResources
{
    /// <summary>
    /// Holds no state of its own besides the repository reference.
    /// </summary>
    public class BackendResourcesService : Welsarex.Core.Service, IBackendResourcesService
    {
        // Properties
        private readonly IBackendResourcesRepository backendResourcesRepository;

        /// <summary>
        /// Constructor
        /// Takes <see cref="IBackendResourcesRepository"/>
        /// </summary>
        public BackendResourcesService(IBackendResourcesRepository backendResourcesRepository)
        {
            this.backendResourcesRepository = backendResourcesRepository;
        }

        /// <summary>
        /// <see cref="IBackendResourcesService.GetLinks"/>
        /// </summary>
        public Task<IEnumerable<BackendResource>> GetLinks()
        {
            // The language code is looked up on every call, so a change in settings affects the
            // next read without rebuilding the service.
            return backendResourcesRepository.GetLinks(SettingsHelper.GetLanguageCode());
        }

        /// <summary>
        /// <see cref="IBackendResourcesService.GetPolicyTextByName(string)"/>
        /// </summary>
        public Task<string> GetPolicyTextByName(string name)
        {
            return backendResourcesRepository.GetPolicyTextByName(name, SettingsHelper.GetLanguageCode());
        }

        /// <summary>
        /// <see cref="IBackendResourcesService.GetPolicyResourcesForIds(List{long})"/>
        /// </summary>
        public Task<IEnumerable<string>> GetPolicyResourcesForIds(List<long> policiesId)
        {
            // The repository takes the language code first and the ids second, which is the
            // reverse of the argument order in GetPolicyTextByName.
            return backendResourcesRepository.GetPolicyResourcesForIds(SettingsHelper.GetLanguageCode(), policiesId);
        }

        /// <summary>
        /// <see cref="IBackendResourcesService.SaveBackendResources"/>
        /// </summary>
        public void SaveBackendResources(IEnumerable<BackendResource> backendResources)
        {
            // Saving takes no language code, and the resources are handed over exactly as
            // received, as LoginService does with the login result.
            backendResourcesRepository.SaveBackendResources(backendResources);
        }
    }
}
