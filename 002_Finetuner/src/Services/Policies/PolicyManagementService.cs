/*
 * Wraps the policy repository with the rules for which policies are shown, how they are ordered
 * when saved, and how a pushed change of policy state is applied. Reads go straight to the
 * repository. HandlePolicyStateChangedPushNotification reaches into the current MasterDetailPage
 * for the drawer and detail view models, compares the pushed state with the stored one, and then
 * logs out, toggles analytics, persists the state and reopens the user page as needed.
 * SavePolicyStates reorders the policies before the repository stores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.ViewModels;
using Finetuner.Views;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using Finetuner.Repositories.PolicyRepository.Contracts;
using Finetuner.Resource;

namespace Finetuner.Services.Policies
{
    public class PolicyManagementService : Service, IPolicyManagementService
    {
        private readonly IAnalyticsService analyticsService;
        private readonly IPolicyRepository policyRepository;
        
        public PolicyManagementService(IAnalyticsService analyticsService, IPolicyRepository policyRepository)
        {
            this.analyticsService = analyticsService;
            this.policyRepository = policyRepository;
        }

        public Policy GetPolicy(long id)
        {
            return policyRepository.Get(id);
        }

        public Policy GetPolicyWithName(string name)
        {
            return policyRepository.GetPolicyWithName(name);
        }
        
        /// <summary>
        /// Returns the declined policies that are mandatory and are not the terms and conditions,
        /// followed by every unhandled policy, including the terms and conditions. The LINQ query
        /// is deferred, so the repository result is filtered only when the caller enumerates it.
        /// </summary>
        public IEnumerable<Policy> GetUnhandledAndDeclinedPrivacyPolicies()
        {
            var policies = policyRepository.GetAllPolicies();

            var unhandledPrivacyPolicies = policies.Where(x => x.AcceptanceState == PolicyAcceptanceState.Unhandled);
            var declinedMandatoryPrivacyPolicies = policies.Where(x => x.AcceptanceState == PolicyAcceptanceState.Declined);
            declinedMandatoryPrivacyPolicies = declinedMandatoryPrivacyPolicies.Where(x => x.IsMandatory && x.Name != StringConstants.TermsAndConditionsPolicyName);

            var allPrivacyPoliciesToShow = declinedMandatoryPrivacyPolicies.Concat(unhandledPrivacyPolicies);

            return allPrivacyPoliciesToShow;
        }

        public IEnumerable<Policy> GetAllPrivacyPolicies()
        {
            var policies = policyRepository.GetAllPolicies();

            var privacyPolicies = policies.Where(x => x.Name != StringConstants.TermsAndConditionsPolicyName);

            return privacyPolicies;
        }

        public async Task<bool> UpdatePolicyAcceptanceState(long userId, long policyId, PolicyAcceptanceState acceptanceState)
        {
            return await policyRepository.UpdatePolicy(policyId, acceptanceState, userId);
        }

        public async Task<bool> UpdatePolicyAcceptanceState(long userId, Dictionary<long, PolicyAcceptanceState> policyStates)
        {
            return await policyRepository.UpdateMultiplePolicies(userId, policyStates);
        }

        /// <summary>
        /// A null policy list and the absence of a policy with exactly this name both count as not
        /// accepted.
        /// </summary>
        public bool IsPolicyAccepted(string nameOfThePolicy)
        {
            var policy = policyRepository.GetAllPolicies()
                ?.FirstOrDefault(resource => resource.Name == nameOfThePolicy);

            return policy != null && policy.AcceptanceState == PolicyAcceptanceState.Accepted;
        }

        public async Task HandlePolicyStateChangedPushNotification(long userId, long policyid, PolicyAcceptanceState policyAcceptanceState)
        {
            // Runs only when the main page is a MasterDetailPage whose master has a
            // DrawerViewModel and whose detail is a NavigationPage with a BaseViewModel on its
            // current page; otherwise the notification is ignored.
            var ms = Application.Current.MainPage as MasterDetailPage;

            if (ms == null)
            {
                return;
            }

            DrawerViewModel drawerVm = null;
            if (ms.Master.BindingContext is DrawerViewModel dvm)
            {
                drawerVm = dvm;
            }

            BaseViewModel baseVm = null;
            if (ms.Detail is NavigationPage navigationPage && navigationPage.CurrentPage.BindingContext is BaseViewModel viewModel)
            {
                baseVm = viewModel;
            }

            if (drawerVm == null || baseVm == null)
            {
                return;
            }

            baseVm.IsBusy = true;

            var locallyStoredPolicyState = GetPolicy(policyid);

            // Nothing changes when the stored state already matches the pushed one, so a repeated
            // notification only toggles IsBusy.
            if (locallyStoredPolicyState.AcceptanceState != policyAcceptanceState)
            {
                // Declining the general policy logs the user out and leaves the stored state as it
                // was.
                if (locallyStoredPolicyState.Name == StringConstants.GeneralPolicyName && policyAcceptanceState == PolicyAcceptanceState.Declined)
                {
                    await drawerVm.LogoutAsync();
                    baseVm.IsBusy = false;

                    return;
                }

                if (locallyStoredPolicyState.Name == StringConstants.ApplicationUsageDataPolicyName)
                {
                    // The analytics service follows the application usage data policy: it is
                    // enabled only when the new state is Accepted.
                    await analyticsService.SetEnabledAsync(policyAcceptanceState == PolicyAcceptanceState.Accepted);
                }

                await UpdatePolicyAcceptanceState(userId, policyid, policyAcceptanceState);

                // After saving, the user page is reopened through the drawer.
                drawerVm.OpenDetailPage(typeof(UserPage), null);
            }

            baseVm.IsBusy = false;
        }

        public void SavePolicyStates(IEnumerable<Policy> policyStates)
        {
            // ToList copies the input into a new list, so the reordering does not touch the
            // caller's sequence.
            policyRepository.SavePolicyStates(GetSortedPolicies(policyStates.ToList()));
        }

        /// <summary>
        /// Reorders the list in place. Each mandatory policy is moved to the front one at a time,
        /// which reverses their relative order, and then the terms and conditions policy, if
        /// present, is moved to the very front. Example: [A optional, B mandatory, C mandatory, T
        /// terms] becomes [B, A, C, T], then [C, B, A, T], and finally [T, C, B, A].
        /// </summary>
        private IEnumerable<Policy> GetSortedPolicies(IList<Policy> loginResultPolicyStates)
        {
            var mandatoryPolicies = loginResultPolicyStates.Where(x => x.IsMandatory).ToList();

            foreach (var item in mandatoryPolicies)
            {
                loginResultPolicyStates.Remove(item);
                loginResultPolicyStates.Insert(0, item);
            }

            var tncPolicy = loginResultPolicyStates.FirstOrDefault(x => x.Name == StringConstants.TermsAndConditionsPolicyName);

            if (tncPolicy == null)
            {
                return loginResultPolicyStates;
            }

            loginResultPolicyStates.Remove(tncPolicy);
            loginResultPolicyStates.Insert(0, tncPolicy);

            return loginResultPolicyStates;
        }
    }
}
