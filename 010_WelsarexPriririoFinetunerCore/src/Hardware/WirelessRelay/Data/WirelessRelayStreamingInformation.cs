/*
 * Holds six streaming settings for a wireless relay, grouped as three pairs for HFP, analog and
 * mic, each made of a MixExt flag and a ProcessorSide value. Every property follows the same
 * pattern: compare with ==, return if equal, otherwise store the value and raise OnPropertyChanged
 * with the property's name. The class implements IData directly rather than a relay-specific
 * interface. Clone gives a shallow copy, and ToString lists the six values in declaration order.
 */
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data
{
    public class WirelessRelayStreamingInformation : BaseModel, IData
    {
        #region Private fields
        /// <summary>
        /// There are no initializers, so each flag starts false and each ProcessorSide starts at
        /// its type's default. Assigning those values first raises no event.
        /// </summary>
        private bool                _hfpMixExt;
        private ProcessorSide       _hfpSideConfiguration;

        private bool                _analogMixExt;
        private ProcessorSide       _analogSideConfiguration;

        private bool                _micMixExt;
        private ProcessorSide       _micSideConfiguration;
        #endregion

        #region Public properties
        public bool HfpMixExt
        {
            get => _hfpMixExt;
            set
            {
                if (_hfpMixExt == value)
                    return;
                _hfpMixExt = value;
                OnPropertyChanged(nameof(HfpMixExt));
            }
        }

        public ProcessorSide HfpSideConfiguration
        {
            get => _hfpSideConfiguration;
            set
            {
                // The comparison uses ProcessorSide's == operator, so sending the same side again
                // is ignored and only a different side notifies.
                if (_hfpSideConfiguration == value)
                    return;
                _hfpSideConfiguration = value;
                OnPropertyChanged(nameof(HfpSideConfiguration));
            }
        }

        public bool AnalogMixExt
        {
            get => _analogMixExt;
            set
            {
                if (_analogMixExt == value)
                    return;
                _analogMixExt = value;
                OnPropertyChanged(nameof(AnalogMixExt));
            }
        }

        public ProcessorSide AnalogSideConfiguration
        {
            get => _analogSideConfiguration;
            set
            {
                if (_analogSideConfiguration == value)
                    return;
                _analogSideConfiguration = value;
                OnPropertyChanged(nameof(AnalogSideConfiguration));
            }
        }

        public bool MicMixExt
        {
            get => _micMixExt;
            set
            {
                if (_micMixExt == value)
                    return;
                _micMixExt = value;
                OnPropertyChanged(nameof(MicMixExt));
            }
        }

        public ProcessorSide MicSideConfiguration
        {
            get => _micSideConfiguration;
            set
            {
                if (_micSideConfiguration == value)
                    return;
                _micSideConfiguration = value;
                OnPropertyChanged(nameof(MicSideConfiguration));
            }
        }
        #endregion

        #region Data related
        public IData Clone(CloneType cloneType)
        {
            // MemberwiseClone copies each of the six fields into a new instance. The result is
            // cast to the concrete class and then widened back to IData on return.
            return (WirelessRelayStreamingInformation)MemberwiseClone();
        }

        public override string ToString()
        {
            // Example: HFP mix on and the others off gives "WirelessRelayStreamingInformation:
            // HfpMixExt: True, HfpSideConfiguration: ..., AnalogMixExt: False, ...", with each
            // side shown in its ToString form.
            return nameof(WirelessRelayStreamingInformation) + ": "
                                                             + $"{nameof(HfpMixExt)}: {HfpMixExt}, "
                                                             + $"{nameof(HfpSideConfiguration)}: {HfpSideConfiguration}, "
                                                             + $"{nameof(AnalogMixExt)}: {AnalogMixExt}, "
                                                             + $"{nameof(AnalogSideConfiguration)}: {AnalogSideConfiguration}, "
                                                             + $"{nameof(MicMixExt)}: {MicMixExt}, "
                                                             + $"{nameof(MicSideConfiguration)}: {MicSideConfiguration}";
        }
        #endregion
    }
}
