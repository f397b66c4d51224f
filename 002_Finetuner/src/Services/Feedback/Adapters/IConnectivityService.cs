/*
 * Asynchronously reports whether the app is connected.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.Feedback.Adapters
{
    public interface IConnectivityService
    {
        Task<bool> IsConnected();
    }
}
