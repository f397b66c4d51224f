/*
 * Gets and saves the remote control widget order; its members match the backend configuration
 * interface exactly.
 */
using System.Threading.Tasks;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public interface IRemoteControlWidgetOrderConfiguration
    {
        Task<RemoteControlWidgetOrder> GetAsync();
        Task SaveAsync(RemoteControlWidgetOrder remoteControlWidgetOrder);
    }
}
