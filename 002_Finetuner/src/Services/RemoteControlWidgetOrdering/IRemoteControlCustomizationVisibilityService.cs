/*
 * Single query contract deciding whether the customization menu entry is shown.
 */
namespace Finetuner.Services.RemoteControlWidgetOrdering
{
	public interface IRemoteControlCustomizationVisibilityService
	{
		bool IsMenuEntryVisible();
	}
}
