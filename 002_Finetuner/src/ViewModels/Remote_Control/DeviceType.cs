/*
 * Distinguishes a processor from a wireless relay; Processor is the default zero value.
 */
namespace Finetuner.ViewModels.Remote_Control
{
	public enum DeviceType
	{
		Processor,
		WirelessRelay
	}
}
