/*
 * Groups the relay's connection state with its device, state and processors information; the model
 * and each information object implement INotifyPropertyChanged.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Model
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
    using System.ComponentModel;

    public interface IWirelessRelayModel : INotifyPropertyChanged
    {
        ConnectionState ConnectionState { get; set; }

        IWirelessRelayDeviceInformation DeviceInformation { get; set; }

        IWirelessRelayStateInformation StateInformation { get; set; }

        IWirelessRelayProcessorsInformation ProcessorsInformation { get; set; }
    }
}
