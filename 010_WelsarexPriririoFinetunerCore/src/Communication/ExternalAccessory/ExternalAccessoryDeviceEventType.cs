/*
 * External accessory events: only connection and disconnection are reported.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    public enum ExternalAccessoryDeviceEventType
    {
        Connected,
        Disconnected
    }
}
