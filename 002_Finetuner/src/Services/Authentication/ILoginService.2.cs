/*
 * Logs in with an access token and stores resources, and tracks whether a user is logged in.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.Authentication
{
    public interface ILoginService
    {
        Task LoginAndStoreResources(string accessToken);
        bool IsUserLoggedIn();
        void UserHasLoggedIn();
    }
}
