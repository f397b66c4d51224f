using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Services.Authentication;
using Welsarex;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Asgard.Backend.Models.Common;

namespace Finetuner.Services.Policies
{
	public interface IPolicyManagmentService
	{
		/// <summary>
		/// Gets the policy.
		/// </summary>
		/// <returns>The policy.</returns>
		/// <param name="id">Identifier.</param>
		Policy GetPolicy(long id);

		/// <summary>
		/// Saves the policy.
		/// </summary>
		/// <returns>The policy.</returns>
		/// <param name="userId">User identifier.</param>
		/// <param name="policyId">Policy identifier.</param>
		/// <param name="acceptanceState"><see cref="PolicyAcceptanceState"/> of the policy.</param>
		Task<bool> UpdatePolicyAcceptanceState(long userId, long policyId, PolicyAcceptanceState acceptanceState);

		/// <summary>
		/// Saves the policies.
		/// </summary>
		/// <returns>The policies.</returns>
		/// <param name="userId">User identifier.</param>
		/// <param name="policyStates"><see cref="PolicyAcceptanceState"/> policy dictionary.</param>
		Task<bool> UpdatePolicyAcceptanceState(long userId, Dictionary<long, PolicyAcceptanceState> policyStates);

		/// <summary>
		/// Looks a policy up by name, unlike GetPolicy, which takes the numeric id.
		/// </summary>
		bool IsPolicyAccepted(string nameOfThePolicy);

		/// <summary>
		/// Gets the policy.
		/// </summary>
		/// <returns>The policy.</returns>
		/// <param name="name">Name.</param>
		Policy GetPolicyWithName(string name);

	    /// <summary>
	    /// Returns only the privacy policies that are unhandled or declined.
	    /// </summary>
	    IEnumerable<Policy> GetUnhandledAndDeclinedPrivacyPolicies();

		/// <summary>
		/// Unlike the method above, this returns every privacy policy, whatever its acceptance
		/// state.
		/// </summary>
		IEnumerable<Policy> GetAllPrivacyPolicies();		

		/// <summary>
		/// Applies an acceptance-state change for one policy and user that arrived through a push
		/// notification.
		/// </summary>
		Task HandlePolicyStateChangedPushNotification(long userId, long policyid, PolicyAcceptanceState policyAcceptanceState);
	}
}
