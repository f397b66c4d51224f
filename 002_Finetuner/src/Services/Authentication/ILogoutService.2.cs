/*
 * Logs out asynchronously; clearing storage and resetting stateful services is a separate
 * synchronous step.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.Authentication
{
    public interface ILogoutService
    {
        Task PerformLogoutAsync();
        void ClearStorageAndResetStatefulServices();
    }
}
