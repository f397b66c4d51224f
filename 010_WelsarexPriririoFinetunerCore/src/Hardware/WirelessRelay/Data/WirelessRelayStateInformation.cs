/*
 * Tracks the live state reported for a wireless relay: battery level, charging state, whether
 * audio is streaming, the main controller's state, and the RF transceiver state for the left and
 * right processors. Each setter compares with == and raises OnPropertyChanged only on a change, so
 * repeated identical status reports cause no notifications. The three state fields start at a
 * sentinel cast from byte.MaxValue rather than at zero. Clone returns a shallow copy, and ToString
 * lists all six values.
 */
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data
{
    public class WirelessRelayStateInformation : BaseModel, IWirelessRelayStateInformation
    {
        #region Private fields
        /// <summary>
        /// _batteryLevel starts at 0.0, _chargingState at its type's default and _audioStreaming at
        /// false. A first report of those same values therefore raises no event.
        /// </summary>
        private double                             _batteryLevel;
        private WirelessRelayChargingState         _chargingState;
        private bool                               _audioStreaming;
        /// <summary>
        /// Starting at 255 instead of the default 0 means the first assignment of a state whose
        /// numeric value is 0 still differs from the stored value and raises OnPropertyChanged.
        /// </summary>
        private WirelessRelayMainControllerState   _wirelessRelayState = (WirelessRelayMainControllerState) byte.MaxValue;
        private WirelessRelayRfTransceiverState    _leftProcessorNrfState = (WirelessRelayRfTransceiverState) byte.MaxValue;
        private WirelessRelayRfTransceiverState    _rightProcessorNrfState = (WirelessRelayRfTransceiverState) byte.MaxValue;
        #endregion

        #region Public properties
        public double BatteryLevel
        {
            get => _batteryLevel;
            set
            {
                // Double equality is exact. Setting 50.0 over 50.0 is skipped, but NaN never
                // equals itself, so assigning NaN raises the event every time.
                if (_batteryLevel == value)
                    return;
                _batteryLevel = value;
                OnPropertyChanged(nameof(BatteryLevel));
            }
        }

        public WirelessRelayChargingState ChargingState
        {
            get => _chargingState;
            set
            {
                if(_chargingState == value)
                    return;
                _chargingState = value;
                OnPropertyChanged(nameof(ChargingState));
            }
        }

        public bool AudioStreaming
        {
            get => _audioStreaming;
            set
            {
                if (_audioStreaming == value) 
                    return;
                _audioStreaming = value;
                OnPropertyChanged(nameof(AudioStreaming));
            }
        }

        public WirelessRelayMainControllerState WirelessRelayState
        {
            get => _wirelessRelayState;
            set
            {
                if (_wirelessRelayState == value) 
                    return;
                _wirelessRelayState = value;
                OnPropertyChanged(nameof(WirelessRelayState));
            }
        }

        public WirelessRelayRfTransceiverState LeftProcessorNrfState
        {
            get => _leftProcessorNrfState;
            set
            {
                if (_leftProcessorNrfState == value) 
                    return;
                _leftProcessorNrfState = value;
                OnPropertyChanged(nameof(LeftProcessorNrfState));
            }
        }

        public WirelessRelayRfTransceiverState RightProcessorNrfState
        {
            get => _rightProcessorNrfState;
            set
            {
                if (_rightProcessorNrfState == value)
                    return;
                _rightProcessorNrfState = value;
                OnPropertyChanged(nameof(RightProcessorNrfState));
            }
        }
        #endregion

        #region Data related
        public IData Clone(CloneType cloneType)
        {
            // The copy is cast to the concrete class and returned as IData. MemberwiseClone copies
            // all six fields into the new instance.
            return (WirelessRelayStateInformation) MemberwiseClone();
        }

        public override string ToString()
        {
            // A state that was never assigned prints as 255 if its enum type has no member with
            // that value, because enum formatting falls back to the number.
            return nameof(WirelessRelayStateInformation) + ": " 
                                                         + $"{nameof(BatteryLevel)}: {BatteryLevel}, "
                                                         + $"{nameof(ChargingState)}: {ChargingState}, "
                                                         + $"{nameof(AudioStreaming)}: {AudioStreaming}, "
                                                         + $"{nameof(WirelessRelayState)}: {WirelessRelayState}, "
                                                         + $"{nameof(LeftProcessorNrfState)}: {LeftProcessorNrfState}, "
                                                         + $"{nameof(RightProcessorNrfState)}: {RightProcessorNrfState}";
        }
        #endregion
    }
}
