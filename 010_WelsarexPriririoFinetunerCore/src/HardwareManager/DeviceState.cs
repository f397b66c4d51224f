/*
 * States of a device; DeviceActivated and PreparingDeviceForDeactivation are aliases and compare
 * equal to Connected and Disconnected.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareManager
{
    public enum DeviceState
    {
	    Active,
	    ActiveDisabled,
	    ActiveNotPaired,
	    Inactive,
	    Connected,
	    ConnectionLost,
	    Disabled,
	    Disconnected,
	    NotFound,
	    Unpaired,
	    DeviceActivated = Connected,
	    PreparingDeviceForDeactivation = Disconnected
    }
}
