/*
 * Holds a program's per-channel processing settings, sized for twelve channels plus a six-entry
 * subband table. The constructor allocates every array and fills in the defaults, and each
 * property's setter can swap in a different array afterwards.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>ChannelProcessing's MetaData.</summary>
    public class ChannelProcessingMetadata
    {
        /// <summary>Original name: dsrEnv.</summary>
        public uint[] DesiredEnvelopeRate { get; set; }

        /// <summary>Original name: cpChannelMode.</summary>
        public CpChannelOperationMode[] ChannelOperationMode { get; set; }

        /// <summary>Original name: cpGatingMode.</summary>
        public CpGatingOperationMode[] GatingOperationMode { get; set; }

        /// <summary>Range: 0~1</summary>
        /// <summary>Original name: CPgainseq.</summary>
        public double[][] ChannelSpecificSamplingSequence { get; set; }

        /// <summary>Range: 1~4</summary>
        /// <summary>Original name: NRnCS.</summary>
        public uint[] NrSubbandSplitting { get; set; }

        /// <summary>Ctor.</summary>
        public ChannelProcessingMetadata()
        {
            // Every per-channel array gets 12 entries, indexed by channel 0 to 11.
            DesiredEnvelopeRate = new uint[12];
            ChannelOperationMode = new CpChannelOperationMode[12];
            GatingOperationMode = new CpGatingOperationMode[12];
            ChannelSpecificSamplingSequence = new double[12][];
            for (int i = 0; i < ChannelSpecificSamplingSequence.Length; i++)
            {
                // Each channel gets its own 8-value row, so writing one channel's row leaves the
                // other channels unchanged.
                ChannelSpecificSamplingSequence[i] = new double[8];
            }
            NrSubbandSplitting = new uint[6];

            // Per-channel defaults: desired rate 20000, Env mode, gating off and an all-zero
            // sequence.
            for (int ch = 0; ch < 12; ch++)
            {
                DesiredEnvelopeRate[ch] = 20_000;
                ChannelOperationMode[ch] = CpChannelOperationMode.Env;
                GatingOperationMode[ch] = CpGatingOperationMode.Off;
                for (int i = 0; i < 8; i++)
                    ChannelSpecificSamplingSequence[ch][i] = 0.0;
            }
            // The subband table has 6 entries, not 12, and all of them start at 0.
            for (int i = 0; i < 6; i++)
                NrSubbandSplitting[i] = 0;
        }
    }
}
