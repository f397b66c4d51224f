/*
 * Combines a wireless relay's connection state with its device, state and processors information
 * objects, so a view can bind to one model. The three information objects are created when the
 * model is constructed, so they are not null until a caller assigns null.
 */
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Model
{
    public class WirelessRelayModel : BaseModel, IWirelessRelayModel
    {
        #region Private fields
        private IWirelessRelayDeviceInformation       _deviceInformation    = new WirelessRelayDeviceInformation();
        private IWirelessRelayStateInformation        _stateInformation     = new WirelessRelayStateInformation();
        private IWirelessRelayProcessorsInformation   _processorsInformation = new WirelessRelayProcessorsInformation();
        /// <summary>
        /// This field has no initializer, so the connection starts at ConnectionState's default
        /// value.
        /// </summary>
        private ConnectionState _connectionState;
        #endregion

        #region Public properties
        public ConnectionState ConnectionState
        {
            get => _connectionState;
            set
            {
                if (_connectionState == value)
                    return;

                _connectionState = value;
                OnPropertyChanged(nameof(ConnectionState));
            }
        }

        public IWirelessRelayDeviceInformation DeviceInformation
        {
            get => _deviceInformation;
            set
            {
                // object.Equals falls back to reference equality unless the type overrides Equals,
                // and none of the information classes shown does. Assigning a new object with the
                // same contents therefore still notifies. Changes inside the current object raise
                // events on that object, not on this property.
                if (Equals(_deviceInformation, value))
                    return;
                _deviceInformation = value;
                OnPropertyChanged(nameof(DeviceInformation));
            }
        }

        public IWirelessRelayStateInformation StateInformation
        {
            get => _stateInformation;
            set
            {
                if (Equals(_stateInformation, value)) 
                    return;
                _stateInformation = value;
                OnPropertyChanged(nameof(StateInformation));
            }
        }

        public IWirelessRelayProcessorsInformation ProcessorsInformation
        {
            get => _processorsInformation;
            set
            {
                if(Equals(_processorsInformation, value))
                    return;
                _processorsInformation = value;
                OnPropertyChanged(nameof(ProcessorsInformation));
            }
        }
        #endregion
    }
}
