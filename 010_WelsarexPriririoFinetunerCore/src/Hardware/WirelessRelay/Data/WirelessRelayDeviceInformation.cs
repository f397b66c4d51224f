/*
 * Keeps a wireless relay's serial number and its hardware and firmware revisions as a model that
 * notifies listeners of changes. Each setter compares the new text with the stored text and calls
 * OnPropertyChanged only when they differ, so listeners get one event per distinct value. Clone
 * returns a shallow copy, and ToString puts all three values on one line for logging.
 */
using Welsarex.Core;
using Welsarex.Core.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data
{
    public class WirelessRelayDeviceInformation : BaseModel, IWirelessRelayDeviceInformation
    {
        #region Private fields
        private string _serialNumber;
        private string _hardwareRevision;
        private string _firmwareRevision;
        #endregion

        #region Public properties
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                // The static string.Equals is ordinal and case-sensitive, and it treats two nulls
                // as equal. Changing "A1" to "a1" therefore notifies, while setting null over null
                // does not.
                if (string.Equals(_serialNumber, value))
                    return;
                _serialNumber = value;
                OnPropertyChanged(nameof(SerialNumber));
            }
        }

        public string HardwareRevision
        {
            get => _hardwareRevision;
            set
            {
                if (string.Equals(_hardwareRevision, value))
                    return;
                _hardwareRevision = value;
                OnPropertyChanged(nameof(HardwareRevision));
            }
        }

        public string FirmwareRevision
        {
            get => _firmwareRevision;
            set
            {
                if (string.Equals(_firmwareRevision, value))
                    return;
                _firmwareRevision = value;
                OnPropertyChanged(nameof(FirmwareRevision));
            }
        }
        #endregion

        #region Data related
        public IData Clone(CloneType cloneType)
        {
            return (IWirelessRelayDeviceInformation) MemberwiseClone();
        }

        public override string ToString()
        {
            // With serial "X" and both revisions null, the result is
            // "WirelessRelayDeviceInformation: SerialNumber: X, HardwareRevision: ,
            // FirmwareRevision: ", because interpolating null yields empty text.
            return nameof(WirelessRelayDeviceInformation) + ": " 
                                                          + $"{nameof(SerialNumber)}: {SerialNumber}, "
                                                          + $"{nameof(HardwareRevision)}: {HardwareRevision}, "
                                                          + $"{nameof(FirmwareRevision)}: {FirmwareRevision}";
        }
        #endregion
    }
}
