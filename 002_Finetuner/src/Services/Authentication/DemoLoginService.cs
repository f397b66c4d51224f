using System.Threading.Tasks;
using Finetuner.Helpers;

namespace Finetuner.Services.Authentication
{
    /// <summary>
    /// A service to support login in demo mode
    /// <see cref="ILoginService"/>
    /// </summary>
    public class DemoLoginService : Welsarex.Core.Service, ILoginService
    {
        /// <summary>
        /// Demo mode performs no backend login and stores nothing.
        /// </summary>
        public Task LoginAndStoreResources(string accessToken)
        {
            return Task.CompletedTask;
        }

        public bool IsUserLoggedIn()
        {
            // Always false, so demo mode never counts as a persisted login.
            return false;
        }

        public void UserHasLoggedIn()
        {
            // Deliberately stores false instead of true, keeping IsLoggedIn unset in demo mode.
            Settings.IsLoggedIn = false;
        }
    }
}
