namespace Dradedor.SignalProcessing.Asp2
{
    /// <summary>
    /// Fixed values for the signal processor's settings image and processing.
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

        //  dB SPL output levels
        // Constant used to convert dBFS to dB SPL levels         
        public const double dBSPLfor0dBFS = 108.4;

        //  Add this term to compensate for log2 value of expander reference
        public const double inputExpanderLog2AddedTerm = -10.2;

        public const uint DatalogInterval = 1200000;
        public const uint DatalogPowerEstimationInterval = 125;
        /// <summary>
        /// The value is 1/(10*log10(2)) = log2(10)/10, so multiplying a dB value by it gives log2
        /// of the power ratio; 6.02 dB gives about 2.
        /// </summary>
        public const double dBtoLog2Factor = 0.3321928094887363;

    }

}
