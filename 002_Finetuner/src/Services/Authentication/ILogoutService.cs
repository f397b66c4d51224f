using System.Threading.Tasks;

namespace Finetuner.Services.Authentication
{
    /// <summary>
    /// Service for Logging out
    /// Implements <see cref="Welsarex.Core.IService"/>
    /// </summary>
    public interface ILogoutService : Welsarex.Core.IService
    {
        /// <summary>
        /// Performs a logout of user
        /// </summary>
        /// <returns></returns>
        Task PerformLogoutAsync();

        /// <summary>
        /// Clears the local storage and removes the user content from app service state
        /// </summary>
        void ClearStorageAndResetStatefulServices();
    }
}
