/*
 * Holds per-channel zero-crossing settings for six channels, one array element per channel for
 * each setting. The constructor fills each channel with the same default values.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class ZeroCrossingMetadata
    {
        /// <summary>
        /// This constant sets both the length of every array and the loop bound in the constructor,
        /// so changing it resizes both together.
        /// </summary>
        private const int zcChannels = 6;

        public ZeroCrossingMetadata()
        {
            // The property initializers have already allocated the arrays when this body runs, so
            // indexing them is valid. The arrays are get-only, so they cannot be replaced, but
            // callers can still change their elements.
            for (var i = 0; i < zcChannels; i++)
            {
                OperationModes[i] = ZcOperationMode.ZC;
                LimitationModes[i] = ZcLimitationMode.CenterFrequencyNextChannel;
                SmoothingModes[i] = ZcSmoothingMode.Soft;
                InhibitionTime_ms[i] = 100;
                OnsetTime_ms[i] = 10;
                SignalEventModes[i] = ZcSignalEventMode.Onset;
                SignalEventAmplitudeThresholds[i] = ZcSignalEventAmplitudeThreshold.Low;
                SignalEventOnsetThresholds[i] = ZcSignalEventOnsetThreshold.Low;
            }
        }

        public ZcOperationMode[] OperationModes { get; } = new ZcOperationMode[zcChannels];
        public ZcLimitationMode[] LimitationModes { get; } = new ZcLimitationMode[zcChannels];
        public ZcSmoothingMode[] SmoothingModes { get; } = new ZcSmoothingMode[zcChannels];
        public uint[] InhibitionTime_ms { get; } = new uint[zcChannels];
        public uint[] OnsetTime_ms { get; } = new uint[zcChannels];
        public ZcSignalEventMode[] SignalEventModes { get; } = new ZcSignalEventMode[zcChannels];

        public ZcSignalEventAmplitudeThreshold[] SignalEventAmplitudeThresholds { get; } =
            new ZcSignalEventAmplitudeThreshold[zcChannels];

        public ZcSignalEventOnsetThreshold[] SignalEventOnsetThresholds { get; } =
            new ZcSignalEventOnsetThreshold[zcChannels];
    }
}
