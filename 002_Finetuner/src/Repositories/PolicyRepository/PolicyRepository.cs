/*
 * Keeps policy acceptance states in Settings.PolicyStates and syncs changes with the backend.
 * UpdatePolicy and UpdateMultiplePolicies first send the new state through RestService. When that
 * call yields nothing, they throw GeneralException with the returned title and description; only
 * after a result do they change the local copy through Get and Update. After a bulk change
 * succeeds locally, the returned user status is stored and analytics is switched on or off from
 * the acceptance of the Application Usage Data policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Repositories.PolicyRepository.Contracts;
using Finetuner.Services.DataStorage.RestService;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Priririo.Finetuner.Core.Analytics;

namespace Finetuner.Repositories.PolicyRepository
{
    public class PolicyRepository : IPolicyRepository
    {
        private readonly IAnalyticsService analyticsService;

        public PolicyRepository(IAnalyticsService analyticsService)
        {
            this.analyticsService = analyticsService;
        }

        public Policy Get(long id)
        {
            var policyStates = Settings.PolicyStates ?? new List<Policy>();
            var policy = policyStates.FirstOrDefault(x => x.Id == id);
            return policy;
        }

        /// <summary>
        /// Changes the stored policy in place and reassigns the same collection to
        /// Settings.PolicyStates; returns false when no policy has the id. Unlike Get, this method
        /// does not treat a null store as empty.
        /// </summary>
        public Task<bool> Update(Policy entity)
        {
            var policyStates = Settings.PolicyStates;
            var policy = policyStates.FirstOrDefault(x => x.Id == entity.Id);

            if (policy != null)
            {
                policy.AcceptanceState = entity.AcceptanceState;
                Settings.PolicyStates = policyStates;
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }

        public void Add(Policy entity)
        {
            // Copies the store into a new list before appending. No check is made for an existing
            // Id, so with duplicates Get returns the first match.
            var policyStates = Settings.PolicyStates?.ToList();

            if (policyStates == null)
            {
                policyStates = new List<Policy>();
            }

            policyStates.Add(entity);

            Settings.PolicyStates = policyStates;
        }

        public IEnumerable<Policy> GetAllPolicies()
        {
            var policyStates = Settings.PolicyStates;

            // A missing store throws here, while Get treats it as an empty list.
            if (policyStates == null)
                throw new System.ArgumentNullException("No stored policies state in the local storage");

            return policyStates;
        }

        public Policy GetPolicyWithName(string name)
        {
            var policyStates = Settings.PolicyStates;
            var policy = policyStates.FirstOrDefault(x => x.Name == name);

            // The name is compared exactly; no match throws instead of returning null.
            if (policy == null)
                throw new System.ArgumentNullException("The state for the policy with the name " + name +
                                                        " not found in the local storage");

            return policy;
        }

        public async Task<bool> UpdatePolicy(long policyId, PolicyAcceptanceState acceptanceState, long userId)
        {
            var policy = Get(policyId);
            // An id that is not stored locally returns false without contacting the backend.
            if (policy == null) return false;

            var (item1, informationItem) = await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                await RestService.Instance.SetPolicyState(policy.Id, userId, acceptanceState));

            if (item1 == null)
            {
                throw new GeneralException(informationItem.Title, informationItem.Description);
            }

            policy.AcceptanceState = acceptanceState;
            var result = await Update(policy);
            if (result) return true;
            return false;
        }

        public async Task<bool> UpdateMultiplePolicies(long userId,
            Dictionary<long, PolicyAcceptanceState> policyStates)
        {
            var (item1, informationItem) =
                await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                    await RestService.Instance.SetPolicyState(userId, policyStates));

            if (item1 == null)
            {
                throw new GeneralException(informationItem.Title, informationItem.Description);
            }

            var result = await UpdateAll(policyStates);
            if (result)
            {
                // item1 is the backend result of the bulk call, cast to UserState.
                Settings.UserStatus = (UserState) item1;
                // This runs only after UpdateAll has changed the local states.
                await analyticsService.SetEnabledAsync(SettingsHelper.IsPolicyAccepted("Application Usage Data"));
                return true;
            }

            return false;
        }

        public void SavePolicyStates(IEnumerable<Policy> policies)
        {
            Settings.PolicyStates = policies;
        }

        
        /// <summary>
        /// Stops at the first id missing locally and returns false; entries already changed earlier
        /// in the loop stay changed.
        /// </summary>
        private async Task<bool> UpdateAll(Dictionary<long, PolicyAcceptanceState> policyStates)
        {
            foreach (var policyPair in policyStates)
            {
                var policy = Get(policyPair.Key);
                if (policy == null) return false;
                policy.AcceptanceState = policyPair.Value;
                var result = await Update(policy);
                if (!result) return false;
            }

            return true;
        }

    }
}
