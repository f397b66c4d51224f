/*
 * Holds per-channel processing defaults for twelve channels. Each channel starts with an envelope
 * rate of 20000, Env channel mode, gating Off and an eight-entry sampling sequence of zeros,
 * alongside a six-entry subband splitting array of zeros. The constructor builds every array, and
 * the public setters let callers replace an array with one of another length.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public class ChannelProcessingMetadata
    {
        #region Constructors

        public ChannelProcessingMetadata()
        {
            DesiredEnvelopeRate = new uint[12];
            ChannelOperationMode = new CpChannelOperationMode[12];
            GatingOperationMode = new CpGatingOperationMode[12];

            // This is a jagged array, and each of the twelve rows gets its own eight-element
            // array, so changing one channel's sequence leaves the other channels unchanged.
            ChannelSpecificSamplingSequence = new double[12][];
            for (int i = 0; i < ChannelSpecificSamplingSequence.Length; i++)
            {
                ChannelSpecificSamplingSequence[i] = new double[8];
            }

            NrSubbandSplitting = new uint[6];
            // The loop bound is the fixed count 12, not the array lengths, so it relies on the
            // twelve-element arrays created just above.
            for (int i = 0; i < 12; i++)
            {
                DesiredEnvelopeRate[i] = 20000;
                ChannelOperationMode[i] = CpChannelOperationMode.Env;
                GatingOperationMode[i] = CpGatingOperationMode.Off;
                for (int j = 0; j < 8; j++)
                    ChannelSpecificSamplingSequence[i][j] = 0;
            }
            for (int i = 0; i < 6; i++)
                NrSubbandSplitting[i] = 0;
        }

        #endregion Constructors

        #region Properties

        public uint[] DesiredEnvelopeRate { get; set; }
        public CpChannelOperationMode[] ChannelOperationMode { get; set; }
        public CpGatingOperationMode[] GatingOperationMode { get; set; }
        public double[][] ChannelSpecificSamplingSequence { get; set; }
        public uint[] NrSubbandSplitting { get; set; }

        #endregion Properties
    }
}
