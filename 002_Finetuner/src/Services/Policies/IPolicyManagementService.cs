using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Finetuner.Services.Policies
{
    /// <summary>
    /// Policies are looked up by id or by name; acceptance updates report success as a bool.
    /// </summary>
    public interface IPolicyManagementService
	{
		//GetPolicy is to get a certain policy by id
		Policy GetPolicy(long id);
		//UpdatePolicyAcceptanceState is to update the user's policystate for a certain policy 
		Task<bool> UpdatePolicyAcceptanceState(long userId, long policyId, PolicyAcceptanceState acceptanceState);
		//UpdatePolicyAcceptanceState is to update the user's policystate for multiple policies with policy ids and their states
		Task<bool> UpdatePolicyAcceptanceState(long userId, Dictionary<long, PolicyAcceptanceState> policyStates);
		//To get accepted state of a policy
		bool IsPolicyAccepted(string nameOfThePolicy);
		//To get a policy by name
		Policy GetPolicyWithName(string name);
		//Get all unhandled but declined privacy policies when a login is done
		IEnumerable<Policy> GetUnhandledAndDeclinedPrivacyPolicies();
		//Get all privacy policies
		IEnumerable<Policy> GetAllPrivacyPolicies();
		/// <summary>
		/// Applies a state change received by push notification for one user and policy.
		/// </summary>
		Task HandlePolicyStateChangedPushNotification(long userId, long policyid, PolicyAcceptanceState policyAcceptanceState);
		/// <summary>
		/// Saves acceptance states for the given policies locally, with no backend call in the
		/// signature.
		/// </summary>
		void SavePolicyStates(IEnumerable<Policy> policies);
	}
}
