/*
 * Backend configuration for demo use: GetAsync always throws NotSupportedException, and SaveAsync
 * only waits 1.5 seconds before completing, storing nothing.
 */
using System;
using System.Threading.Tasks;

namespace Finetuner.Configuration.RemoteControlWidgetOrdering
{
    public class DemoRemoteControlWidgetOrderBackendConfiguration : IRemoteControlWidgetOrderBackendConfiguration
    {
        public Task<RemoteControlWidgetOrder> GetAsync()
        {
            throw new NotSupportedException();
        }

        public async Task SaveAsync(RemoteControlWidgetOrder remoteControlWidgetOrder)
        {
            await Task.Delay(1500);
        }
    }
}
