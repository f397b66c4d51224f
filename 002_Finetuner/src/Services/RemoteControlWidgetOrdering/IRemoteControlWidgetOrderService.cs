/*
 * Contract that asynchronously yields the RemoteControlWidgetOrder of visible widgets in their
 * order.
 */
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using System.Threading.Tasks;

namespace Finetuner.Services.RemoteControlWidgetOrdering
{
	public interface IRemoteControlWidgetOrderService
	{
		Task<RemoteControlWidgetOrder> GetOrderedVisibleWidgetOrder();
	}
}
