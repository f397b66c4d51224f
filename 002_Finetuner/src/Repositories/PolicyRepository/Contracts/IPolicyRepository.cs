/*
 * Keeps policies, looked up by ID, by name or all at once, and saves acceptance states locally or
 * for a user asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Repositories.PolicyRepository.Contracts
{
    public interface IPolicyRepository: IRepository<Policy>
    {
        IEnumerable<Policy> GetAllPolicies();
        Policy GetPolicyWithName(string name);
        Task<bool> UpdatePolicy(long policyId, PolicyAcceptanceState acceptanceState, long userId);
        /// <summary>
        /// Updates several policies for one user in one call, keyed by policy ID.
        /// </summary>
        Task<bool> UpdateMultiplePolicies(long userId, Dictionary<long, PolicyAcceptanceState> policyStates);
        void SavePolicyStates(IEnumerable<Policy> policies);
    }
}
