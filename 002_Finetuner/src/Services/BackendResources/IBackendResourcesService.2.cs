/*
 * Fetches links, policy text by name and policy resources by ID without taking a language
 * argument, unlike the matching repository methods, and saves resource DTOs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Services.BackendResources
{
    public interface IBackendResourcesService
    {
        Task<IEnumerable<BackendResource>> GetLinks();
        Task<string> GetPolicyTextByName(string name);
        Task<IEnumerable<string>> GetPolicyResourcesForIds(List<long> policiesId);
        void SaveBackendResources(IEnumerable<BackendResource> backendResources);
    }
}
