/*
 * Contract mapping one RemoteControlWidgetOrder to another, so callers should use the returned
 * order.
 */
using Finetuner.Configuration.RemoteControlWidgetOrdering;

namespace Finetuner.Services.RemoteControlWidgetOrdering
{
	public interface IRemoteControlWidgetOrderVerifierService
	{
		RemoteControlWidgetOrder Verify(RemoteControlWidgetOrder remoteControlWidgetOrder);
	}
}
