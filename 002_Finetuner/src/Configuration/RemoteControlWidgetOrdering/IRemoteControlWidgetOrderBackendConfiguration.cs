/*
 * Fetches and saves the remote control widget order asynchronously, taking no user ID, unlike the
 * per-user configurations.
 */
using System.Threading.Tasks;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public interface IRemoteControlWidgetOrderBackendConfiguration
    {
        Task<RemoteControlWidgetOrder> GetAsync();
        Task SaveAsync(RemoteControlWidgetOrder remoteControlWidgetOrder);
    }
}
