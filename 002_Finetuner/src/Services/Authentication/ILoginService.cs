using System.Threading.Tasks;

namespace Finetuner.Services.Authentication
{
    /// <summary>
    /// A service responsible for handling the user login.
    /// Implements <see cref="Welsarex.Core.IService"/>
    /// </summary>
    public interface ILoginService : Welsarex.Core.IService
    {
        /// <summary>
        /// Performs remote user login and store the result of the login 
        /// in the local app state. 
        /// </summary>
        /// <returns>
        /// A task
        /// </returns>
        /// <param name="accessToken">
        /// The token received form the identity provider required to perform remote authentication
        /// </param>
        Task LoginAndStoreResources(string accessToken);

        /// <summary>
        /// Checks if the user is still logged in.
        /// </summary>
        /// <returns></returns>
        bool IsUserLoggedIn();

        /// <summary>
        /// Saves that the user is logged in.
        /// </summary>
        void UserHasLoggedIn();
    }
}
