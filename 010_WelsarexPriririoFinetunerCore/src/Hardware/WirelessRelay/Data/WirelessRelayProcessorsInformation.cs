/*
 * Records pairing facts for the left and right processors served by a wireless relay: whether each
 * is paired, its numeric id and the RF transceiver assigned to it. The two sides are stored
 * separately and nothing here ties them together, so a caller can mark one side paired while the
 * other keeps its defaults. Each setter skips equal values and otherwise raises OnPropertyChanged
 * with its own property name, which lets a bound view refresh one field at a time. Clone returns a
 * shallow copy, and ToString lists all six values.
 */
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data
{
    public class WirelessRelayProcessorsInformation : BaseModel, IWirelessRelayProcessorsInformation
    {
        #region Private fields
        /// <summary>
        /// Until a caller sets them, each side reads as unpaired with id 0. The explicit
        /// initializers match the C# defaults.
        /// </summary>
        private bool    _leftProcessorPaired                   = false;
        private int     _leftProcessorId                       = 0;
        
        /// <summary>
        /// This field has no initializer, so the assigned transceiver starts at its type's default
        /// value on both sides.
        /// </summary>
        private WirelessRelayRfTransceiver _leftProcessorAssignedRfTransceiver;

        private bool    _rightProcessorPaired                  = false;
        private int     _rightProcessorId                      = 0;
       
        private WirelessRelayRfTransceiver _rightProcessorAssignedRfTransceiver;
        #endregion

        #region Public properties
        public bool LeftProcessorPaired
        {
            get => _leftProcessorPaired;
            set
            {
                if (_leftProcessorPaired == value) 
                    return;
                _leftProcessorPaired = value;
                OnPropertyChanged(nameof(LeftProcessorPaired));
            }
        }

        public int LeftProcessorId
        {
            get => _leftProcessorId;
            set
            {
                if (_leftProcessorId == value)
                    return;
                _leftProcessorId = value;
                OnPropertyChanged(nameof(LeftProcessorId));
            }
        }

        public WirelessRelayRfTransceiver LeftProcessorAssignedRfTransceiver
        {
            get => _leftProcessorAssignedRfTransceiver;
            set
            {
                // The guard uses the == operator of WirelessRelayRfTransceiver. Whether a new but
                // equal value is skipped therefore depends on how that type defines ==.
                if (_leftProcessorAssignedRfTransceiver == value)
                    return;
                _leftProcessorAssignedRfTransceiver = value;
                OnPropertyChanged(nameof(LeftProcessorAssignedRfTransceiver));
            }
        }

        public bool RightProcessorPaired
        {
            get => _rightProcessorPaired;
            set
            {
                if (_rightProcessorPaired == value)
                    return;
                _rightProcessorPaired = value;
                OnPropertyChanged(nameof(RightProcessorPaired));
            }
        }

        public int RightProcessorId
        {
            get => _rightProcessorId;
            set
            {
                if (_rightProcessorId == value)
                    return;
                _rightProcessorId = value;
                OnPropertyChanged(nameof(RightProcessorId));
            }
        }

        public WirelessRelayRfTransceiver RightProcessorAssignedRfTransceiver
        {
            get => _rightProcessorAssignedRfTransceiver;
            set
            {
                if (_rightProcessorAssignedRfTransceiver == value)
                    return;
                _rightProcessorAssignedRfTransceiver = value;
                OnPropertyChanged(nameof(RightProcessorAssignedRfTransceiver));
            }
        }
        #endregion

        #region Data related
        public IData Clone(CloneType cloneType)
        {
            // MemberwiseClone copies the flags and ids by value. If WirelessRelayRfTransceiver is
            // a reference type, the original and the clone share the same transceiver instances.
            return (IWirelessRelayProcessorsInformation)MemberwiseClone();
        }

        public override string ToString()
        {
            // Example: left paired with id 5 and right unpaired with id 0 gives
            // "...LeftProcessorPaired: True, LeftProcessorId: 5, ..., RightProcessorPaired: False,
            // RightProcessorId: 0, ...", with bools printed as True or False.
            return  nameof(WirelessRelayProcessorsInformation) + ": "
                                                               + $"{nameof(LeftProcessorPaired)}: {LeftProcessorPaired}, "
                                                               + $"{nameof(LeftProcessorId)}: {LeftProcessorId}, "
                                                               + $"{nameof(LeftProcessorAssignedRfTransceiver)}: {LeftProcessorAssignedRfTransceiver}, "
                                                               + $"{nameof(RightProcessorPaired)}: {RightProcessorPaired}, "
                                                               + $"{nameof(RightProcessorId)}: {RightProcessorId}, "
                                                               + $"{nameof(RightProcessorAssignedRfTransceiver)}: {RightProcessorAssignedRfTransceiver}";
        }
        #endregion
    }
}
