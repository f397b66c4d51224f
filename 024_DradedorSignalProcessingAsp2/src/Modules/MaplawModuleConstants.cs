// The frequency tables are not in the source: modelled as in the legacy part (pre-emphasis 3 dB/octave above 650 Hz, dB HL to dB SPL reference thresholds).
using System;
using System.Linq;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Frequency-indexed tables of the maplaw module, indexed by frequency in Hz (0 = channel not
    /// connected). The pre-emphasis is the front end's 3 dB/octave above 650 Hz.
    /// </summary>
    internal partial class MaplawModuleConstants
    {
        private const double PreemphasisCornerHz = 650.0;

        /// <summary>Microphone shaping gain in dB: 0 up to 650 Hz, then 3 dB/octave.</summary>
        public static readonly FrequencyTable MicShapingSensitivity =
            new FrequencyTable(f => 10.0 * Math.Log10(Math.Max(1.0, f / PreemphasisCornerHz)));

        /// <summary>Linear input factor undoing the pre-emphasis gain (1 up to 650 Hz, below 1 above).</summary>
        public static readonly FrequencyTable CoefficientsForPreemphasis =
            new FrequencyTable(f => Math.Pow(10.0, -MicShapingSensitivity[(long)f] / 20.0));

        /// <summary>Factor that brings the pre-emphasis coefficient to half its effect in dB.</summary>
        public static readonly FrequencyTable PreemphasisCorrection =
            new FrequencyTable(f => 1.0 / Math.Sqrt(CoefficientsForPreemphasis[(long)f]));

        private static readonly double[] RetsplHz = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        private static readonly double[] RetsplDb = { 22.1, 11.4, 4.4, 2.4, 2.4, 2.4, -1.3, -5.8, -5.4, 4.3, 12.6 };

        /// <summary>
        /// dB(SPL) of 0 dB(HL): free-field reference hearing thresholds, interpolated over
        /// log frequency and held constant outside 125..8000 Hz.
        /// </summary>
        public static readonly FrequencyTable ConversionVectorDbhlToDbspl = new FrequencyTable(f =>
        {
            if (f <= RetsplHz[0]) return RetsplDb[0];
            int i = Array.FindIndex(RetsplHz, h => h >= f);
            if (i < 0) return RetsplDb.Last();
            double t = Math.Log(f / RetsplHz[i - 1]) / Math.Log(RetsplHz[i] / RetsplHz[i - 1]);
            return RetsplDb[i - 1] + t * (RetsplDb[i] - RetsplDb[i - 1]);
        });

        internal sealed class FrequencyTable
        {
            private readonly Func<double, double> valueAt;

            public FrequencyTable(Func<double, double> valueAt)
            {
                this.valueAt = valueAt;
            }

            public double this[long frequencyHz] => valueAt(frequencyHz);
        }
    }
}
