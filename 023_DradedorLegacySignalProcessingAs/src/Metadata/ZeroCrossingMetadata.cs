/*
 * Holds zero-crossing settings as parallel arrays of six entries, where index i in every array
 * refers to the same channel. The constructor gives all channels the same defaults.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    public class ZeroCrossingMetadata
    {
        private const int zcChannels = 6;

        /// <summary>
        /// The arrays are get-only, so callers change settings element by element and cannot swap
        /// in an array of a different length.
        /// </summary>
        public ZcOperationMode[] OperationModes { get; } = new ZcOperationMode[zcChannels];

        public ZcLimitationMode[] LimitationModes { get; } = new ZcLimitationMode[zcChannels];

        public ZcSmoothingMode[] SmoothingModes { get; } = new ZcSmoothingMode[zcChannels];

        public uint[] InhibitionTimeInMs { get; } = new uint[zcChannels];

        public uint[] OnsetTimeInMs { get; } = new uint[zcChannels];

        public ZcSignalEventMode[] SignalEventModes { get; } = new ZcSignalEventMode[zcChannels];

        public ZcSignalEventAmplitudeThreshold[] SignalEventAmplitudeThresholds { get; } = new ZcSignalEventAmplitudeThreshold[zcChannels];

        public ZcSignalEventOnsetThreshold[] SignalEventOnsetThresholds { get; } = new ZcSignalEventOnsetThreshold[zcChannels];

        public ZeroCrossingMetadata()
        {
            // Without this loop, every entry would keep the enum zero value and times of 0. Each
            // channel instead gets ZC mode, soft smoothing, an inhibition time of 100 and an onset
            // time of 10, among the other defaults.
            for (int i = 0; i < zcChannels; i++)
            {
                OperationModes[i] = ZcOperationMode.ZC;
                LimitationModes[i] = ZcLimitationMode.CenterFrequencyNextChannel;
                SmoothingModes[i] = ZcSmoothingMode.Soft;
                InhibitionTimeInMs[i] = 100;
                OnsetTimeInMs[i] = 10;
                SignalEventModes[i] = ZcSignalEventMode.Onset;
                SignalEventAmplitudeThresholds[i] = ZcSignalEventAmplitudeThreshold.Low;
                SignalEventOnsetThresholds[i] = ZcSignalEventOnsetThreshold.Low;
            }
        }
    }
}
