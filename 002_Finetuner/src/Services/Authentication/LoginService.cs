using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.Authentication.TokenManagement;
using Finetuner.Services.BackendResources;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Feedback.FeedbackCounter;
using Finetuner.Services.Policies;
using Finetuner.Services.UserService;
using Finetuner.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Services.Authentication
{
    /// <summary>
    /// Service that is responsible for user login.
    /// Implements <see cref="ILoginService"/>
    /// </summary>
    public class LoginService : Welsarex.Core.Service, ILoginService
    {
        // Properties
        private readonly ITokenManagementService tokenManagementService;
        private readonly IUserManagementService userManagementService;
        private readonly IPolicyManagementService policyManagementService;
        private readonly IBackendResourcesService backendResourcesService;
        private readonly IFeedbackCounterService feedbackCounterService;

        /// <summary>
        /// Constructor.
        /// Takes <see cref="ITokenManagementService"/> and <see cref="IUserManagementService"/>
        /// </summary>
        public LoginService(ITokenManagementService tokenManagementService,
                            IUserManagementService userManagementService,
                            IPolicyManagementService policyManagementService,
                            IBackendResourcesService backendResourcesService,
                            IFeedbackCounterService feedbackCounterService)
        {
            this.tokenManagementService = tokenManagementService;
            this.userManagementService = userManagementService;
            this.policyManagementService = policyManagementService;
            this.backendResourcesService = backendResourcesService;
            this.feedbackCounterService = feedbackCounterService;
        }

        /// <summary>
        /// <see cref="ILoginService.LoginAndStoreResources(string)"/>
        /// </summary>
        public async Task LoginAndStoreResources(string accessToken)
        {
            // Item1 holds the response on success; Item2 holds the error title and description on
            // failure.
            var loginRequestResult = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.Login(accessToken, tokenManagementService.GetNotificationsToken(), SettingsHelper.GetLanguageCode()));
            LoginResult loginResult;
            // Only a non-null Item1 counts as success; any failure is rethrown as a
            // GeneralException.
            if (loginRequestResult.Item1 != null) // The remote request was succesful
            {
                // If Item1 is not a LoginResult, loginResult becomes null and the steps below
                // throw.
                loginResult = loginRequestResult.Item1 as LoginResult;
            }
            else
            {
                // The remote request failed, we do not want to know why. Pass up the exception
                throw new GeneralException(loginRequestResult.Item2.Title, loginRequestResult.Item2.Description);
            }

            // store the key
            RestService.Instance.Client.UserKey = loginResult.AccessKey;

            // Create the FinetunerUser from the UserDTO, the full user list and store it in the database
            var loggedInUser = await userManagementService.CreateAndStoreLoggedInUser(loginResult.AppUser.User, loginResult.AppUser.ManagedUsers);

            // If we are looking at the menu page, update the view to reflect the
            // currently logged in user
            if (Application.Current.MainPage is MasterDetailPage ms && ms.Master.BindingContext is BaseViewModel vm)
            {
                vm.MainUser = loggedInUser;
            }

            // These steps run only after the user is stored; an exception above leaves tokens,
            // policies and resources unsaved.
            userManagementService.UpdateUserState(loginResult.AppUser.User.UserStatus);
            // The same AccessKey goes into the token settings, so IsBackendTokenValid can check it
            // on a later start.
            tokenManagementService.SaveLoginTokens(loginResult.PublicSigningKey, loginResult.AccessKey);
            policyManagementService.SavePolicyStates(loginResult.PolicyStates.ToList());
            backendResourcesService.SaveBackendResources(loginResult.Resources);
        }

        /// <summary>
        /// <see cref="ILoginService.IsUserLoggedIn"/>
        /// </summary>
        public bool IsUserLoggedIn()
        {
            // Reads the persisted flag only; it does not check whether the token is valid.
            return Helpers.Settings.IsLoggedIn;
        }

        /// <summary>
        /// <see cref="ILoginService.UserHasLoggedIn"/>
        /// </summary>
        public void UserHasLoggedIn()
        {
            Helpers.Settings.IsLoggedIn = true;
        }
    }
}
