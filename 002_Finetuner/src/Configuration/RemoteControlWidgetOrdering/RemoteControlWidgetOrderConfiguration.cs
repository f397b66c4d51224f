/*
 * Keeps the widget order locally through the Settings helper, converting to and from the stored
 * form with RemoteControlWidgetOrderMapper. Both methods run synchronously and return completed
 * tasks.
 */
using System.Threading.Tasks;
using Finetuner.Helpers;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Welsarex.Core;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public class RemoteControlWidgetOrderConfiguration : Service, IRemoteControlWidgetOrderConfiguration
    {
        public Task<RemoteControlWidgetOrder> GetAsync()
        {
            var remoteControlWidgetOrderStored = Settings.GetRemoteControlWidgetOrder();

            // When nothing is stored yet, the default order of seven visible widgets is returned
            // instead of mapping null.
            if(remoteControlWidgetOrderStored == null)
            {
                return Task.FromResult(new RemoteControlWidgetOrder());
            }

            var remoteControlWidgetOrder = RemoteControlWidgetOrderMapper.Map(remoteControlWidgetOrderStored);

            return Task.FromResult(remoteControlWidgetOrder);
        }

        public Task SaveAsync(RemoteControlWidgetOrder remoteControlWidgetOrder)
        {
            var remoteControlWidgetOrderStored = RemoteControlWidgetOrderMapper.Map(remoteControlWidgetOrder);

            Settings.SaveRemoteControlWidgetOrder(remoteControlWidgetOrderStored);

            return Task.CompletedTask;
        }
    }
}
