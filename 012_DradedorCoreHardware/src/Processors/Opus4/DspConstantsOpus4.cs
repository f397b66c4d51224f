using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4
{
    /// <summary>
    /// Fixed signal processing constants. The derived values depend on SamplingFrequency and
    /// BlockLength.
    /// </summary>
    public static class DspConstantsOpus4
    {
        /// <summary>
        /// Audio sampling frequency.
        /// From static signal processing constant "Fs".
        /// </summary>
        public const uint SamplingFrequency = 20000;

        /// <summary>
        /// From static signal processing constant "M".
        /// </summary>
        public const uint BlockLength = 8;

        /// <summary>
        /// From static signal processing constant "numberOfSettings".
        /// </summary>
        public const int NumberOfSettings = 5;

        /// <summary>
        /// From static signal processing constant "maxNumberOfEepromSettings".
        /// </summary>
        public const uint MaxNumberOfEepromSettings = 5 * NumberOfSettings;  // This is not in the core but 5 cm/fitting system settings are supported for each fitting system setting in a setting record. 

        /// <summary>
        /// From static signal processing constant "NIC".
        /// </summary>
        public const uint NumberOfInputCalibrations = 2;

        /// <summary>
        /// From static signal processing constant "NOC".
        /// </summary>
        public const uint NumberOfOutputCalibrations = 2;

        /// <summary>
        /// From static signal processing constant "inputChannelNumberOfInputs".
        /// </summary>
        public const uint NumberOfInputs = 4;

        /// <summary>
        /// From static signal processing constant "numberOfBands".
        /// </summary>
        public const uint NumberOfBands = 9;

        /// <summary>
        /// From static signal processing constant "spectrumNumberOfBins".
        /// </summary>
        public const uint NumberOfBins = 32;

        /// <summary>
        /// From static signal processing constant "LHP".
        /// </summary>
        public const uint FbmPrefilterLength = 8;

        /// <summary>
        /// From static signal processing constant "LB".
        /// </summary>
        public const uint FbmAdaptivfilterLength = 64;
        
        /// <summary>
        /// From static signal processing constant "numberOfEepromAddresses".
        /// </summary>
        public const uint EepromAddressesLength = 46;

        /// <summary>
        /// From static signal processing constant "MGAINS".
        /// </summary>
        public const int NumberOfDatalogVolumeAreas = 9;

        /// <summary>
        /// From static signal processing constant "MTHRS".
        /// </summary>
        public const int NumberOfDatalogThrAreas = 9;

        /// <summary>
        /// From static signal processing constant "numberOfWeightedAreas".
        /// </summary>
        public const int NumberOfPowestWeightedAreas = 7;

        /// <summary>
        /// From static signal processing constant "numberOfClassificationClasses".
        /// </summary>
        public const int NumberOfClassificationClasses = 8;

        /// <summary>
        /// From static signal processing constant "dBSPLfor0dBFS".
        /// </summary>
        public const double dBSPLfor0dBFS = 108.4;

        /// <summary>
        /// From static signal processing constant "inputExpanderLog2AddedTerm".
        /// </summary>
        public const double inputExpanderLog2AddedTerm = -10.2;

        /// <summary>
        /// From static signal processing constant "datalogSamplingInterval" using signal processing blocklength of 8 samples but adapted to an 8 minutes interval. 
        /// </summary>
        public const uint DatalogInterval = (SamplingFrequency / BlockLength) * 60 * 8;

        /// <summary>
        /// From static signal processing constant "datalogPowerEstimationInstances" using signal processing blocklength of 8 samples but adapted to 50 msec. 
        /// </summary>
        public const uint DatalogPowerEstimationInterval = SamplingFrequency / BlockLength * 50 / 1000;

        /// <summary>
        /// dB to log2 factor
        /// </summary>
        public const double dBtoLog2Factor = 0.3321928094887363;
    }
}
