namespace Dradedor.Core.Hardware.Processors.Opus4
{
    /// <summary>
    /// Holds the on/off switches of the DSP setting; every flag defaults to false.
    /// </summary>
    internal class DspSettingInternals
    {
        public bool BeamFormingEnabled { get; set; }

        public bool InputExpanderEnabled { get; set; }

        public bool WindNoiseReductionEnabled { get; set; }

        public bool OmniOnBackMicrophone { get; set; }
    }
}
