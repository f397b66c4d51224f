namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Zero crossing settings per channel; every array has one entry per zero crossing channel.
    /// </summary>
    public class ZeroCrossingMetadata
    {
        private const int zcChannels = 6;

        public ZcOperationMode[] OperationModes { get; } = new ZcOperationMode[zcChannels];
        public ZcLimitationMode[] LimitationModes { get; } = new ZcLimitationMode[zcChannels];
        public ZcSmoothingMode[] SmoothingModes { get; } = new ZcSmoothingMode[zcChannels];
        public uint[] InhibitionTime_ms { get; } = new uint[zcChannels];
        public uint[] OnsetTime_ms { get; } = new uint[zcChannels];
        public ZcSignalEventMode[] SignalEventModes { get; } = new ZcSignalEventMode[zcChannels];
        public ZcSignalEventAmplitudeThreshold[] SignalEventAmplitudeThresholds { get; } = new ZcSignalEventAmplitudeThreshold[zcChannels];
        public ZcSignalEventOnsetThreshold[] SignalEventOnsetThresholds { get; } = new ZcSignalEventOnsetThreshold[zcChannels];

        public ZeroCrossingMetadata()
        {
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
    }
}
