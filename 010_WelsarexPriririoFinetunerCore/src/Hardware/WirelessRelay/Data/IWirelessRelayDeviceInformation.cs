/*
 * Holds the relay's serial number, hardware revision and firmware revision as settable strings,
 * observable through INotifyPropertyChanged and cloneable as IData.
 */
using Welsarex.Core;
using System.ComponentModel;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data
{
    public interface IWirelessRelayDeviceInformation : IData, IService, INotifyPropertyChanged, ICloneable<IData>
    {
        string SerialNumber { get; set; }
        string HardwareRevision { get; set; }
        string FirmwareRevision { get; set; }
    }
}
