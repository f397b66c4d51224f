/*
 * Builds the noise-reduction parameter bank: gain tables for the six wide channels, enable and
 * mode flags, threshold and smoothing values, piecewise-linear tables, update rates and six 4-bit
 * checksums. SizeInBits is read before any field is added, and the checksum windows are placed
 * from that byte offset, so each window is fixed relative to the start of this bank's own fields.
 * The nested L indexer ties each of the six L values to the byte length its checksum hashes, and
 * it is the only public path to the private lFields array. Keep the field creation order as
 * written, including the interleaved As/Gs loops and the IncreaseSize calls.
 */
using Dradedor.SignalProcessing.Asp2.Utility;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    using Dradedor.SignalProcessing.Asp2.Banks;
    using Dradedor.SignalProcessing.Asp2.Banks.Field;
    using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

    internal class NoiseReductionParameterSet : Bank
    {
        private const int numFilters = 12;
        private const int numSfbChannels = 6;
        /// <summary>
        /// Indexed as [wide channel 0-5][gain 0-10].
        /// </summary>
        public readonly FixedPointNumberField[][] Gain;
        public readonly BoolField[] NrEnabled;
        public readonly BoolField[] SrSplitEnabled;
        public readonly FixedPointNumberField CounterTerminal;
        public readonly FixedPointNumberField MinGain;
        public readonly FixedPointNumberField MaxGain;
        public readonly BoolField[] Mode;
        public readonly BoolField[] ChnSupprEn;
        public readonly BoolField PdSel;
        public readonly BoolField HtSoftHard;
        public readonly BoolField SnrSel;
        public readonly BoolField AgcComp;
        public readonly IntFieldIndexerL L;
        /// <summary>
        /// Backing store for L. It is private, so outside writes go through L and keep the Crc4
        /// lengths in step.
        /// </summary>
        private readonly UnsignedIntField[] lFields;
        public readonly UnsignedIntField[] N;
        public readonly UnsignedIntField[] HysteresisMode;
        public readonly FixedPointNumberField[] As;
        public readonly FixedPointNumberField[] Gs;
        public readonly UnsignedIntField Ds;
        public readonly FixedPointNumberField MinBs;
        public readonly UnsignedIntField VMin;
        public readonly FixedPointNumberField MaxBs;
        public readonly UnsignedIntField VMax;
        public readonly FixedPointNumberField[] ThrSmoothing;
        public readonly FixedPointNumberField[] ThrMultiplicative;
        public readonly FixedPointNumberField HtSlope;
        public readonly FixedPointNumberField HtPt;
        public readonly FixedPointNumberField HtSmoothing;
        public readonly FixedPointNumberField[] Bc;
        public readonly FixedPointNumberField SnrSm;
        public readonly FixedPointNumberField[] Dg;
        public readonly FixedPointNumberField[] Smg;
        public readonly UnsignedIntField[] SetSel;
        /// <summary>
        /// Three sets of nine points; ScpwlCoefficients holds ten per set, one more than the
        /// points.
        /// </summary>
        public readonly FixedPointNumberField[][] ScpwlPoints;
        public readonly FixedPointNumberField[][] ScpwlCoefficients;
        public readonly UnsignedIntField[] UpdateRates;
        public readonly Crc4Checksum[] Crc4;

        public NoiseReductionParameterSet(Bank parent) : base(parent)
        {
            // Get a bit count
            int bitCount = this.SizeInBits();
            // Integer division drops any partial byte: 0 bits gives offset 0, and 20 bits would
            // give 2.
            int byteOffset = bitCount / 8;

            int n;

            // Make 6 sets of 11 fields for handling the gains for each wide filter
            this.Gain = new FixedPointNumberField[numSfbChannels][];
            // Gain fields are created first. With one byte per gain, the six 11-field tables fill
            // the 66 bytes covered by the six 11-byte checksum windows.
            for (n = 0; n < this.Gain.Length; n++)
            {
                this.Gain[n] = new FixedPointNumberField[11];
                for (int j = 0; j < this.Gain[n].Length; j++)
                {
                    this.Gain[n][j] = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8b1, 0.1);
                }
            }

            this.NrEnabled = BoolField.CreateArray(this, numFilters, false);
            this.SrSplitEnabled = BoolField.CreateArray(this, numSfbChannels, false);
            UnsignedFixedPointNumberFormat f = new UnsignedFixedPointNumberFormat(8, numFilters);
            this.CounterTerminal = new FixedPointNumberField(this, f, 0.0);
            UnsignedFixedPointNumberFormat h = new UnsignedFixedPointNumberFormat(8, 1);
            this.MinGain = new FixedPointNumberField(this, h, 0.0);
            this.MaxGain = new FixedPointNumberField(this, h, 0.0);
            this.Mode = BoolField.CreateArray(this, numFilters, false);
            this.ChnSupprEn = BoolField.CreateArray(this, numSfbChannels, false);
            this.PdSel = new BoolField(this, false);
            this.HtSoftHard = new BoolField(this, false);
            this.SnrSel = new BoolField(this, false);
            this.AgcComp = new BoolField(this, false);

            // These is a 4-bit block of memory called L1.x corresponding to n = 6-11 that is variable in size.
            // These fields are the first 6 L1.x fields.
            // Wrap the array with an indexer, so setting a value also updates the checksum input length.
            this.L = new IntFieldIndexerL(this);

            // Make separate array to hold the 6 L fields, must be used in conjunction with the L indexer
            this.lFields = UnsignedIntField.CreateArray(this, numSfbChannels, 4, 0);
            this.N = UnsignedIntField.CreateArray(this, numSfbChannels, 2, 0);
            this.HysteresisMode = UnsignedIntField.CreateArray(this, numSfbChannels, 2, 0);

            // Make arrays for the remaining L1.x memory block
            this.As = new FixedPointNumberField[numFilters];
            this.Gs = new FixedPointNumberField[numFilters];
            UnsignedFixedPointNumberFormat ape = new UnsignedFixedPointNumberFormat(8, 0);

            // Four loops fill As and Gs in interleaved halves: As[0-5], then Gs[0-5], then
            // As[6-11], then Gs[6-11]. The creation sequence therefore differs from index order,
            // and merging them into two loops would reorder the fields.
            for (n = 0; n < numSfbChannels; n++)
            {
                this.As[n] = new FixedPointNumberField(this, ape, 0.0);
            }
            for (n = 0; n < numSfbChannels; n++)
            {
                this.Gs[n] = new FixedPointNumberField(this, ape, 0.0);
            }
            for (n = numSfbChannels; n < this.As.Length; n++)
            {
                this.As[n] = new FixedPointNumberField(this, ape, 0.0);
            }
                
            for (n = numSfbChannels; n < this.Gs.Length; n++)
            {
              this.Gs[n] = new FixedPointNumberField(this, ape, 0.0);
            }

            this.Ds = new UnsignedIntField(this, 8, 0);
            UnsignedFixedPointNumberFormat aq = new UnsignedFixedPointNumberFormat(8, 4);
            this.MinBs = new FixedPointNumberField(this, aq, 0.0);
            this.VMin = new UnsignedIntField(this, 16, 0);
            this.MaxBs = new FixedPointNumberField(this, h, 0.0);
            this.VMax = new UnsignedIntField(this, 8, 0);
            this.ThrSmoothing = FixedPointNumberField.CreateArray(this, numFilters, new UnsignedFixedPointNumberFormat(8, 1), 0.0);
            this.ThrMultiplicative = FixedPointNumberField.CreateArray(this, numFilters, new UnsignedFixedPointNumberFormat(8, 5), 0.0);
            UnsignedFixedPointNumberFormat fourBitUnsigned = new UnsignedFixedPointNumberFormat(8, -3);
            this.HtSlope = new FixedPointNumberField(this, fourBitUnsigned, 0.0);
            SignedFixedPointNumberFormat g = new SignedFixedPointNumberFormat(8, 10);
            this.HtPt = new FixedPointNumberField(this, g, 0.0);
            this.HtSmoothing = new FixedPointNumberField(this, h, 0.0);
            this.Bc = FixedPointNumberField.CreateArray(this, numFilters, new UnsignedFixedPointNumberFormat(8, 3), 0.0);
            this.SnrSm = new FixedPointNumberField(this, h, 0.0);
            this.Dg = FixedPointNumberField.CreateArray(this, numFilters, new UnsignedFixedPointNumberFormat(8, 0), 0.0);
            this.Smg = FixedPointNumberField.CreateArray(this, numFilters, new UnsignedFixedPointNumberFormat(8, 0), 0.0);
            this.SetSel = UnsignedIntField.CreateArray(this, numFilters, 2, 0);
            UnsignedFixedPointNumberFormat k = new UnsignedFixedPointNumberFormat(14, 7);
            this.ScpwlPoints = new FixedPointNumberField[3][];
            for (n = 0; n < this.ScpwlPoints.Length; n++)
            {
                this.ScpwlPoints[n] = new FixedPointNumberField[9];
                for (int j = 0; j < this.ScpwlPoints[n].Length; j++)
                {
                    // IncreaseSize(2) runs before each of the 27 points, so every 14-bit point is
                    // preceded by a 2-unit gap; counted in bits, each slot is 16 bits.
                    this.IncreaseSize(2);
                    this.ScpwlPoints[n][j] = new FixedPointNumberField(this, k, 0.0);
                }
            }

            SignedFixedPointNumberFormat u = new SignedFixedPointNumberFormat(16, 8);
            this.ScpwlCoefficients = new FixedPointNumberField[3][];
            for (n = 0; n < this.ScpwlCoefficients.Length; n++)
            {
                this.ScpwlCoefficients[n] = new FixedPointNumberField[10];
                for (int j = 0; j < this.ScpwlCoefficients[n].Length; j++)
                {
                    this.ScpwlCoefficients[n][j] = new FixedPointNumberField(this, u, 0.0);
                }
            }

            this.UpdateRates = UnsignedIntField.CreateArray(this, numFilters, 4, 5);

            // Create these 6 4-bit fields each representing a checksum of L1.i
            this.Crc4 = new Crc4Checksum[numSfbChannels];
            // Window n starts at byteOffset + 11n and hashes 11 bytes at first. For example, n = 0
            // covers offset to offset+10, and n = 5 starts at offset+55. The L indexer can later
            // replace each window's length.
            for (n = 0; n < this.Crc4.Length; n++)
            {
                this.Crc4[n] = new Crc4Checksum(
                  this,
                  byteOffset + (n * 11),
                  11,
                  3,
                  0);
            }
        }

        /// <summary>
        /// Exposes the six L values by index. Every write also sets the matching checksum's
        /// hash-input byte length, and a read returns the stored field value.
        /// </summary>
        public class IntFieldIndexerL
        {
            private readonly NoiseReductionParameterSet parent;
            internal IntFieldIndexerL(NoiseReductionParameterSet nrPs)
            {
                this.parent = nrPs;
            }

            /// <summary>
            /// An index outside 0-5 throws IndexOutOfRangeException from the six-element arrays.
            /// </summary>
            public int this[int i]
            {
                get
                {
                    return this.parent.lFields[i].Get();
                }
                set
                {
                    this.parent.lFields[i].Set(value);

                    // The raw L value becomes the byte count directly. For example, L[2] = 7 makes
                    // Crc4[2] hash 7 bytes from byteOffset + 22 instead of the initial 11. The
                    // field is written first, so the length changes only after Set returns.
                    this.parent.Crc4[i].ByteLengthOfHashInput = value;
                }
            }
        }
    }
}
