using System.Security.Cryptography;

namespace Dradedor.Legacy.SignalProcessing.Asp2
{
    /// <summary>
    /// Fixed dimensions and scale factors of the signal processing chain.
    /// </summary>
    public static class DspConstants
    {
        public const uint SamplingFrequency = 20000;
        public const uint BlockLength = 8;
        public const int NumberOfSettings = 5;
        public const uint MaxNumberOfEepromSettings = 25;
        public const uint NumberOfInputCalibrations = 2;
        public const uint NumberOfOutputCalibrations = 2;
        public const uint NumberOfInputs = 4;
        public const uint NumberOfBands = 9;
        public const uint NumberOfBins = 32;
        public const uint FbmPrefilterLength = 8;
        public const uint FbmAdaptivfilterLength = 64;
        public const uint EepromAddressesLength = 46;
        public const int NumberOfDatalogVolumeAreas = 9;
        public const int NumberOfDatalogThrAreas = 9;
        public const int NumberOfPowestWeightedAreas = 7;
        public const int NumberOfClassificationClasses = 8;
        public const double dBSPLfor0dBFS = 108.4;
        public const double inputExpanderLog2AddedTerm = -10.2;

        /// <summary>
        /// Time interval between sending datalog items using Radio.SendDatalogItems
        /// Set to once per minute
        /// </summary>
        public const uint DatalogInterval = 20000 * 60;

        public const uint DatalogPowerEstimationInterval = 125;
        /// <summary>
        /// Multiplying a dB value by this gives log2 of the power ratio, since this equals
        /// log2(10) / 10; for example 6.02 dB gives about 2.
        /// </summary>
        public const double dBtoLog2Factor = 0.3321928094887363;

    }
}
