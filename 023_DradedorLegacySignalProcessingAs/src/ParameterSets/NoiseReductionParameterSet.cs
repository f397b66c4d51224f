/*
 * Builds the noise reduction block of a program bank as a fixed sequence of boolean, unsigned
 * integer and fixed-point fields, all created in the constructor with this bank as their owner.
 * Most arrays have 6 or 12 entries, and there are two-level tables for gains and for
 * piecewise-linear points and coefficients. After the fields come six CRC-4 checksums, placed at
 * 11-byte strides counted from the size the bank had when the constructor started. The nested L
 * indexer ties each channel's stored length to the number of bytes its checksum hashes, so writing
 * through L keeps the two in step.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    internal class NoiseReductionParameterSet : Bank
    {
        private const int numFilters = 12;

        private const int numSfbChannels = 6;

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

        public readonly FixedPointNumberField[][] ScpwlPoints;

        public readonly FixedPointNumberField[][] ScpwlCoefficients;

        public readonly UnsignedIntField[] UpdateRates;

        public readonly Crc4Checksum[] Crc4;

        public NoiseReductionParameterSet(Bank parent)
            : base(parent)
        {
            // This is read before any field of this bank is created, so it is the bank's size at
            // that moment, turned from bits into whole bytes by integer division (20 bits gives
            // 2). The checksum offsets at the end of the constructor are counted from this value.
            int size = SizeInBits() / 8;
            // Six rows of eleven gains each, all in the same format and all defaulting to 0.1,
            // unlike the 0.0 default used by every other fixed-point field here.
            Gain = new FixedPointNumberField[6][];
            for (int i = 0; i < Gain.Length; i++)
            {
                Gain[i] = new FixedPointNumberField[11];
                for (int j = 0; j < Gain[i].Length; j++)
                {
                    Gain[i][j] = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8b1, 0.1);
                }
            }
            NrEnabled = BoolField.CreateArray(this, 12, defaultValue: false);
            SrSplitEnabled = BoolField.CreateArray(this, 6, defaultValue: false);
            UnsignedFixedPointNumberFormat format = new UnsignedFixedPointNumberFormat(8, 12);
            CounterTerminal = new FixedPointNumberField(this, format, 0.0);
            // format2 is reused for MinGain, MaxGain, MaxBs, HtSmoothing and SnrSm, so a change to
            // it affects all five.
            UnsignedFixedPointNumberFormat format2 = new UnsignedFixedPointNumberFormat(8, 1);
            MinGain = new FixedPointNumberField(this, format2, 0.0);
            MaxGain = new FixedPointNumberField(this, format2, 0.0);
            Mode = BoolField.CreateArray(this, 12, defaultValue: false);
            ChnSupprEn = BoolField.CreateArray(this, 6, defaultValue: false);
            PdSel = new BoolField(this, defaultValue: false);
            HtSoftHard = new BoolField(this, defaultValue: false);
            SnrSel = new BoolField(this, defaultValue: false);
            AgcComp = new BoolField(this, defaultValue: false);
            // L has no storage of its own and only keeps a reference to this bank. Creating it
            // before lFields and Crc4 is harmless because it touches those arrays only when it is
            // indexed.
            L = new IntFieldIndexerL(this);
            lFields = UnsignedIntField.CreateArray(this, 6, 4, 0u);
            N = UnsignedIntField.CreateArray(this, 6, 2, 0u);
            HysteresisMode = UnsignedIntField.CreateArray(this, 6, 2, 0u);
            As = new FixedPointNumberField[12];
            Gs = new FixedPointNumberField[12];
            UnsignedFixedPointNumberFormat format3 = new UnsignedFixedPointNumberFormat(8, 0);
            // These four loops build As 0–5, then Gs 0–5, then As 6–11, then Gs 6–11. Folding them
            // into one loop per array would construct the same fields in a different order.
            for (int k = 0; k < 6; k++)
            {
                As[k] = new FixedPointNumberField(this, format3, 0.0);
            }
            for (int l = 0; l < 6; l++)
            {
                Gs[l] = new FixedPointNumberField(this, format3, 0.0);
            }
            for (int m = 6; m < As.Length; m++)
            {
                As[m] = new FixedPointNumberField(this, format3, 0.0);
            }
            for (int n = 6; n < Gs.Length; n++)
            {
                Gs[n] = new FixedPointNumberField(this, format3, 0.0);
            }
            Ds = new UnsignedIntField(this, 8, 0u);
            UnsignedFixedPointNumberFormat format4 = new UnsignedFixedPointNumberFormat(8, 4);
            MinBs = new FixedPointNumberField(this, format4, 0.0);
            VMin = new UnsignedIntField(this, 16, 0u);
            MaxBs = new FixedPointNumberField(this, format2, 0.0);
            VMax = new UnsignedIntField(this, 8, 0u);
            ThrSmoothing = FixedPointNumberField.CreateArray(this, 12, new UnsignedFixedPointNumberFormat(8, 1), 0.0);
            ThrMultiplicative = FixedPointNumberField.CreateArray(this, 12, new UnsignedFixedPointNumberFormat(8, 5), 0.0);
            // The fraction argument here is negative (-3), unlike every other format in this
            // constructor.
            UnsignedFixedPointNumberFormat format5 = new UnsignedFixedPointNumberFormat(8, -3);
            HtSlope = new FixedPointNumberField(this, format5, 0.0);
            SignedFixedPointNumberFormat format6 = new SignedFixedPointNumberFormat(8, 10);
            HtPt = new FixedPointNumberField(this, format6, 0.0);
            HtSmoothing = new FixedPointNumberField(this, format2, 0.0);
            Bc = FixedPointNumberField.CreateArray(this, 12, new UnsignedFixedPointNumberFormat(8, 3), 0.0);
            SnrSm = new FixedPointNumberField(this, format2, 0.0);
            Dg = FixedPointNumberField.CreateArray(this, 12, new UnsignedFixedPointNumberFormat(8, 0), 0.0);
            Smg = FixedPointNumberField.CreateArray(this, 12, new UnsignedFixedPointNumberFormat(8, 0), 0.0);
            SetSel = UnsignedIntField.CreateArray(this, 12, 2, 0u);
            UnsignedFixedPointNumberFormat format7 = new UnsignedFixedPointNumberFormat(14, 7);
            ScpwlPoints = new FixedPointNumberField[3][];
            for (int i = 0; i < ScpwlPoints.Length; i++)
            {
                ScpwlPoints[i] = new FixedPointNumberField[9];
                for (int j = 0; j < ScpwlPoints[i].Length; j++)
                {
                    // IncreaseSize(2) runs before each of the 3 × 9 = 27 point fields, so it is
                    // called 27 times. The coefficient table below makes no such call.
                    IncreaseSize(2);
                    ScpwlPoints[i][j] = new FixedPointNumberField(this, format7, 0.0);
                }
            }
            SignedFixedPointNumberFormat format8 = new SignedFixedPointNumberFormat(16, 8);
            ScpwlCoefficients = new FixedPointNumberField[3][];
            for (int i = 0; i < ScpwlCoefficients.Length; i++)
            {
                ScpwlCoefficients[i] = new FixedPointNumberField[10];
                for (int j = 0; j < ScpwlCoefficients[i].Length; j++)
                {
                    ScpwlCoefficients[i][j] = new FixedPointNumberField(this, format8, 0.0);
                }
            }
            // The twelve update rates default to 5, while the other integer fields here default to
            // 0.
            UpdateRates = UnsignedIntField.CreateArray(this, 12, 4, 5u);
            Crc4 = new Crc4Checksum[6];
            for (int i = 0; i < Crc4.Length; i++)
            {
                // Each checksum starts at size + i * 11, so channel 0 starts at size and channel 5
                // at size + 55. A later write through L[i] overwrites this checksum's
                // ByteLengthOfHashInput with the stored length.
                Crc4[i] = new Crc4Checksum(this, size + i * 11, 11, 3, 0);
            }
        }

        /// <summary>
        /// Exposes the six private lFields as ints by channel index and ties every write to that
        /// channel's checksum.
        /// </summary>
        public class IntFieldIndexerL
        {
            private readonly NoiseReductionParameterSet parent;

            internal IntFieldIndexerL(NoiseReductionParameterSet nrPs)
            {
                parent = nrPs;
            }

            public int this[int i]
            {
                get
                {
                    // The stored unsigned value is cast to int. Any i outside 0–5 throws
                    // IndexOutOfRangeException from the array access.
                    return (int)parent.lFields[i].Get();
                }
                set
                {
                    // The field is set before the checksum length, so if Set throws, the checksum
                    // keeps its old length. For example, L[3] = 7 stores 7 in lFields[3] and makes
                    // Crc4[3] hash 7 bytes.
                    parent.lFields[i].Set(value);
                    parent.Crc4[i].ByteLengthOfHashInput = value;
                }
            }
        }
    }
}
