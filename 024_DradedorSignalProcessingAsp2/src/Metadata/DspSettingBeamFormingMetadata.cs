/*
 * Holds beamforming defaults: Natural operation mode, a High auto-level threshold, both omni
 * attenuations at -6 dB, and the back-mic omni and auto power flags off.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class DspSettingBeamFormingMetadata
    {
        public BfAbfAutoLevelThreshold AbfAutoLevelThreshold { get; set; } = BfAbfAutoLevelThreshold.High;
        public bool AbfAutoPowPos { get; set; } = false;

        public double AbfOmniAttenuation_dB { get; set; } = -6;
        public double FbfOmniAttenuation_dB { get; set; } = -6;

        public bool OmniOnBackMic { get; set; } = false;
        public BfOperationMode OperationMode { get; set; } = BfOperationMode.Natural;
    }
}
