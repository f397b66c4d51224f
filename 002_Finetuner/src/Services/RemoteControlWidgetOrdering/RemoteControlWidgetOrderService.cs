/*
 * Loads the stored remote control widget order and reconciles it, through the verifier, with the
 * widgets the logged-in user may use. The result is saved back only when it differs from what was
 * stored, and callers always receive the verified order.
 */
using System.Threading.Tasks;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Welsarex.Core;

namespace Finetuner.Services.RemoteControlWidgetOrdering
{
    public class RemoteControlWidgetOrderService : Service, IRemoteControlWidgetOrderService
    {
        private readonly IRemoteControlWidgetOrderConfiguration remoteControlWidgetOrderConfiguration;
        private readonly IRemoteControlWidgetOrderVerifierService remoteControlWidgetOrderVerifierService;

        public RemoteControlWidgetOrderService(IRemoteControlWidgetOrderConfiguration remoteControlWidgetOrderConfiguration, IRemoteControlWidgetOrderVerifierService remoteControlWidgetOrderVerifierService)
        {
            this.remoteControlWidgetOrderConfiguration = remoteControlWidgetOrderConfiguration;
            this.remoteControlWidgetOrderVerifierService = remoteControlWidgetOrderVerifierService;
        }
        public async Task<RemoteControlWidgetOrder> GetOrderedVisibleWidgetOrder()
        {
            var remoteControlWidgetOrder = await remoteControlWidgetOrderConfiguration.GetAsync();

            var verifiedWidgetOrder = remoteControlWidgetOrderVerifierService.Verify(remoteControlWidgetOrder);

            // The verifier returns the input instance when nothing changed, so the save is skipped
            // in that case; any added or removed widget produces a new order, which is then
            // persisted.
            if (!verifiedWidgetOrder.Equals(remoteControlWidgetOrder))
            {
                await remoteControlWidgetOrderConfiguration.SaveAsync(verifiedWidgetOrder);
            }

            return verifiedWidgetOrder;
        }
    }
}
