/*
 * Fetches backend resources by language: link resources, a policy's text by name, and policy
 * resource strings for a list of policy IDs; saving resource DTOs is synchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Repositories.BackendResourcesRepository
{
    public interface IBackendResourcesRepository
    {
        Task<IEnumerable<BackendResource>> GetLinks(string language);
        Task<string> GetPolicyTextByName(string name, string language);
        Task<IEnumerable<string>> GetPolicyResourcesForIds(string languageCode, List<long> policyIds);
        void SaveBackendResources(IEnumerable<BackendResource> backendResources);
    }
}
