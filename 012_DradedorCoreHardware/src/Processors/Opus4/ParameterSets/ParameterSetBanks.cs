/*
 * Defines parameter banks as subclasses of Bank, each building its typed fields in the constructor
 * and attaching them to the bank with `this`, with IncreaseSize adding reserved gaps between them.
 * Because every field is created against the same bank in sequence, the order of construction
 * statements decides where each field sits, whatever the declaration order. FilterBankParameterSet
 * overrides PreImageGet so that its per-channel 4-bit checksums are recomputed from the current
 * coefficients just before an image is taken. NoiseReductionParameterSet routes its L values
 * through an indexer so that each write also sets the input length of the matching Crc4Checksum.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    #region Envelope Parameter bank

    /// <summary>
    /// Holds twelve 4-bit unsigned update-rate fields, one per channel, with no other state or
    /// behaviour.
    /// </summary>
    internal class EnvelopeCalculationParameterSet : Bank
    {
        public readonly UnsignedIntField[] UpdateRates;

        public EnvelopeCalculationParameterSet(Bank parent) : base(parent)
        {
            UpdateRates = CreateUnsignedIntFieldArray(12, 4, 0);
        }
    }
    #endregion

    #region Filter Parameter banks
    internal class FilterBankParameterSet : Bank
    {

        public readonly BoolField[] EnableChannels;
        public readonly UnsignedIntField[] Delay;
        public readonly UnsignedIntField[] DSFactor; // Downsampling factor
        public readonly UnsignedIntField[] KernelLength;
        /// <summary>
        /// Indexed [channel][coefficient], 12 by 29; Coeffq has the same shape.
        /// </summary>
        public readonly FixedPointNumberField[][] Coeffi;
        public readonly FixedPointNumberField[][] Coeffq;
        public readonly UnsignedIntField[] QuantMode;
        public readonly UnsignedIntField[] UpdateRatesI;
        public readonly UnsignedIntField[] UpdateRatesQ; // Filter data update rates
        public readonly UnsignedIntField[] CRCi;
        public readonly UnsignedIntField[] CRCq;
        private const int numberOfChannels = 12;
        private const int coeffNumberOfElements = 29;

        public FilterBankParameterSet(Bank parent) : base(parent)
        {
            Coeffi = new FixedPointNumberField[numberOfChannels][];
            Coeffq = new FixedPointNumberField[numberOfChannels][];
            for (int i = 0; i < numberOfChannels; i++)
            {
                Coeffi[i] = new FixedPointNumberField[coeffNumberOfElements];
                Coeffq[i] = new FixedPointNumberField[coeffNumberOfElements];
                for (int coeffix = 0; coeffix < coeffNumberOfElements; coeffix++)
                    Coeffi[i][coeffix] = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber10b1, 0, signed: true);
                this.IncreaseSize(6);
                for (int coeffix = 0; coeffix < coeffNumberOfElements; coeffix++)
                    Coeffq[i][coeffix] = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber10b1, 0, signed: true);
                this.IncreaseSize(6);
            }

            UpdateRatesI = CreateUnsignedIntFieldArray(numberOfChannels, 4, 0);
            UpdateRatesQ = CreateUnsignedIntFieldArray(numberOfChannels, 4, 0);
            QuantMode = CreateUnsignedIntFieldArray(numberOfChannels, 3, 0);
            this.IncreaseSize(4); //Reserved
            DSFactor = new UnsignedIntField[numberOfChannels];
            KernelLength = new UnsignedIntField[numberOfChannels];
            // DSFactor and KernelLength are created alternately per channel, so they interleave
            // rather than forming two contiguous runs.
            for (int i = 0; i < numberOfChannels; i++)
            {
                DSFactor[i] = new UnsignedIntField(this, 3);
                // The checksum loops use KernelLength as an index bound into the 29-element
                // coefficient arrays, so a value above 29 would make them throw
                // IndexOutOfRangeException.
                KernelLength[i] = new UnsignedIntField(this, 5, 0, coeffNumberOfElements, 0);
            }

            EnableChannels = new BoolField[numberOfChannels];
            Delay = new UnsignedIntField[numberOfChannels];
            // EnableChannels and Delay are likewise interleaved channel by channel.
            for (int i = 0; i < numberOfChannels; i++)
            {
                EnableChannels[i] = new BoolField(this, false);
                Delay[i] = new UnsignedIntField(this, 5);
            }

            // Created last; their values come only from SetFilterCoefficientsChecksums.
            CRCi = CreateUnsignedIntFieldArray(numberOfChannels, 4, 0);
            CRCq = CreateUnsignedIntFieldArray(numberOfChannels, 4, 0);
        }

        /// <summary>
        /// Base work runs first, then the checksums are refreshed, so the image always carries CRC
        /// values that match the coefficients and kernel lengths as they are at that moment;
        /// without this the CRC fields would keep stale values.
        /// </summary>
        protected override void PreImageGet()
        {
            base.PreImageGet();
            SetFilterCoefficientsChecksums();
        }

        private void SetFilterCoefficientsChecksums()
        {
            for (int chIx = 0; chIx < numberOfChannels; chIx++)
            {
                uint sr1 = 0x0;
                uint sr2 = 0x0;
                FixedPointNumberFormat LCM_REGULAR_FULLRESOLUTION_PS1_FORMAT = FixedPointNumberFormat.FixedPointNumber10b1;

                for (int i = 0; i < KernelLength[chIx].Get(); i++)
                {
                    // Rounds to nearest and saturates to get an integer code, of which only bits 9
                    // down to 0 are fed in.
                    ulong coeffVal = LCM_REGULAR_FULLRESOLUTION_PS1_FORMAT.GetAsUnsignedInteger(Coeffi[chIx][i].Get(), QuantizationMode.ROUND_TO_NEAREST, OverflowMode.SATURATE);

                    // Example: a single coefficient code of 1 shifts in nine zeros then a one,
                    // giving 1; a code of 0x200 ends with the register's low bits at 0xA, which
                    // matches x^9 reduced by x^4 + x + 1.
                    for (int z = 9; z >= 0; z--)
                    {
                        sr1 = (sr1 << 1) | (uint)(((coeffVal & (1u << z)) >> z) & 1u);
                        // Bit 4 is the bit just shifted out of the 4-bit register; XOR with 0x3
                        // applies the low terms of the polynomial. Higher bits are never cleared,
                        // but only bit 4 is tested and only the low four are kept, so they do not
                        // change the result.
                        if ((sr1 & 0x10) != 0)
                            sr1 = sr1 ^ 0x3;
                    }
                }

                // Covers the first KernelLength - 1 Q coefficients; with KernelLength 0 or 1 the
                // loop does not run and CRCq ends up 0.
                for (int i = 0; i < KernelLength[chIx].Get() - 1; i++)
                {
                    ulong coeffVal = LCM_REGULAR_FULLRESOLUTION_PS1_FORMAT.GetAsUnsignedInteger(Coeffq[chIx][i].Get(), QuantizationMode.ROUND_TO_NEAREST, OverflowMode.SATURATE);

                    for (int z = 9; z >= 0; z--)
                    {
                        sr2 = (sr2 << 1) | (uint)(((coeffVal & (1u << z)) >> z) & 1u);
                        if ((sr2 & 0x10) != 0)
                            sr2 = sr2 ^ 0x3;
                    }
                }
                // Only the low four bits form the checksum written into the 4-bit fields.
                CRCi[chIx].Set((int)(sr1 & 0xF));
                CRCq[chIx].Set((int)(sr2 & 0xF));
            }
        }
    }
    #endregion

    #region Gating parameter bank
    /// <summary>
    /// Twelve channels with seven per-channel arrays, created as contiguous runs in the order
    /// shown.
    /// </summary>
    internal class GatingParameterSet : Bank
    {
        public readonly BoolField[] Enabled;
        public readonly BoolField[] SyllableEnabled;
        public readonly UnsignedIntField[] Delay;
        public readonly UnsignedIntField[] RefractoryCounter;
        public readonly UnsignedIntField[] SuperCounter;
        public readonly UnsignedIntField[] EnvelopeThreshold;
        public readonly FixedPointNumberField[] IirCoefficient;

        public GatingParameterSet(Bank parent) : base(parent)
        {
            Enabled = CreateBoolFieldArray(12, false);
            SyllableEnabled = CreateBoolFieldArray(12, false);
            Delay = CreateUnsignedIntFieldArray(12, 2);
            RefractoryCounter = CreateUnsignedIntFieldArray(12, 12);
            SuperCounter = CreateUnsignedIntFieldArray(12, 8);
            EnvelopeThreshold = CreateUnsignedIntFieldArray(12, 8);
            IirCoefficient = CreateFixedPointNumberFieldArray(12, new UnsignedFixedPointNumberFormat(8, 0), 0);

        }
    }
    #endregion

    #region Noise Reduction bank
    /// <summary>
    /// Noise-reduction settings for 12 filters and 6 sub-band channels, each channel having a
    /// Crc4Checksum whose input length tracks that channel's L value.
    /// </summary>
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
        public readonly FixedPointNumberField[]  ThrSmoothing;
        public readonly FixedPointNumberField[]  ThrMultiplicative;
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

        public NoiseReductionParameterSet(Bank parent) : base(parent)
        {
            int i, j;
            // Read before any field is added, so it is the bank's size at the start of
            // construction in whole bytes (integer division drops any partial byte); it serves as
            // the base offset for the Crc4 checksums.
            int numBytesCrc = this.SizeInBits() / 8;

            // Six rows of eleven signed gains, indexed [row][element], all starting at 0.1.
            Gain = new FixedPointNumberField[6][];
            for (i = 0; i < Gain.Length; i++)
            {
                Gain[i] = new FixedPointNumberField[11];
                for (j = 0; j < Gain[i].Length; j++)
                {
                    Gain[i][j] = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8b1, 0.1, signed: true);
                }
            }
            NrEnabled = CreateBoolFieldArray(numFilters, false);
            SrSplitEnabled = CreateBoolFieldArray(numSfbChannels, false);
            var FP7dot9 = new UnsignedFixedPointNumberFormat(8, 12);
            this.CounterTerminal = new FixedPointNumberField(this, FP7dot9, 0, signed: true);
            var FP8dot3 = new UnsignedFixedPointNumberFormat(8, 1);
            this.MinGain = new FixedPointNumberField(this, FP8dot3, 0, signed: true);
            this. MaxGain = new FixedPointNumberField(this, FP8dot3, 0, signed: true);
            Mode = this.CreateBoolFieldArray(numFilters, false);
            ChnSupprEn = this.CreateBoolFieldArray(numSfbChannels, false);
            PdSel = new BoolField(this, false);
            HtSoftHard = new BoolField(this, false);
            SnrSel = new BoolField(this, false);
            AgcComp = new BoolField(this, false);

            // L exposes lFields through an indexer so that writes also update the checksum length;
            // lFields itself stays private.
            L = new IntFieldIndexerL(this);
            lFields = CreateUnsignedIntFieldArray(numSfbChannels, 4);
            N = this.CreateUnsignedIntFieldArray(numSfbChannels, 2);
            this.HysteresisMode = this.CreateUnsignedIntFieldArray(numSfbChannels, 2);

            // Creation alternates blocks: As[0..5], Gs[0..5], As[6..11], Gs[6..11], so the two
            // arrays are interleaved in six-element runs.
            this.As = new FixedPointNumberField[numFilters];
            this.Gs = new FixedPointNumberField[numFilters];
            var FP8dot0 = new UnsignedFixedPointNumberFormat(8, 0);
            for (i = 0; i < 6; i++)
                As[i] = new FixedPointNumberField(this, FP8dot0, 0, signed: true);
            for (i = 0; i < 6; i++)
                Gs[i] = new FixedPointNumberField(this, FP8dot0, 0, signed: true);
            for (i = 6; i < As.Length; i++)
                As[i] = new FixedPointNumberField(this, FP8dot0, 0, signed: true);
            for (i = 6; i < Gs.Length; i++)
                Gs[i] = new FixedPointNumberField(this, FP8dot0, 0, signed: true);
            Ds = new UnsignedIntField(this, 8);
            var FP8dot4 = new UnsignedFixedPointNumberFormat(8, 4);
            this.MinBs = new FixedPointNumberField(this, FP8dot4, 0, signed: true);
            this.VMin = new UnsignedIntField(this, 16);
            this.MaxBs = new FixedPointNumberField(this, FP8dot3, 0, signed: true);
            this.VMax = new UnsignedIntField(this, 8);
            this.ThrSmoothing = CreateFixedPointNumberFieldArray(numFilters, new UnsignedFixedPointNumberFormat(8, 1), 0);
            this.ThrMultiplicative = CreateFixedPointNumberFieldArray(numFilters, new UnsignedFixedPointNumberFormat(8, 5), 0);
            var FP8dot11 = new UnsignedFixedPointNumberFormat(8, -3);
            this.HtSlope = new FixedPointNumberField(this, FP8dot11, 0, signed: true);
            var FP8dot10 = new SignedFixedPointNumberFormat(8, 10);
            this.HtPt = new FixedPointNumberField(this, FP8dot10, 0, signed: true);
            this.HtSmoothing = new FixedPointNumberField(this, FP8dot3, 0, signed: true);
            this.Bc = CreateFixedPointNumberFieldArray(numFilters, new UnsignedFixedPointNumberFormat(8, 3), 0);
            this.SnrSm = new FixedPointNumberField(this, FP8dot3, 0, signed: true);
            this.Dg = CreateFixedPointNumberFieldArray(numFilters, new UnsignedFixedPointNumberFormat(8, 0), 0);
            this.Smg = CreateFixedPointNumberFieldArray(numFilters, new UnsignedFixedPointNumberFormat(8, 0), 0);
            this.SetSel = this.CreateUnsignedIntFieldArray(numFilters, 2);
            var FP14dot7Unsigned = new UnsignedFixedPointNumberFormat(14, 7);
            // Three sets of nine points, each point preceded by 2 reserved units, so padding and
            // points alternate.
            this.ScpwlPoints = new FixedPointNumberField[3][];
            for (i = 0; i < ScpwlPoints.Length; i++)
            {
                this.ScpwlPoints[i] = new FixedPointNumberField[9];
                for (j = 0; j < ScpwlPoints[i].Length; j++)
                {
                    this.IncreaseSize(2); //Reserved
                    this.ScpwlPoints[i][j] = new FixedPointNumberField(this, FP14dot7Unsigned, 0, signed: true);
                }
            }
            var FP16dot8Signed = new SignedFixedPointNumberFormat(16, 8);

            // Three sets of ten coefficients, one more than the point count per set, with no
            // padding between them.
            ScpwlCoefficients = new FixedPointNumberField[3][];
            for (i = 0; i < ScpwlCoefficients.Length; i++)
            {
                this.ScpwlCoefficients[i] = new FixedPointNumberField[10];
                for (j = 0; j < ScpwlCoefficients[i].Length; j++)
                {
                    this.ScpwlCoefficients[i][j] = new FixedPointNumberField(this, FP16dot8Signed, 0, signed: true);
                }
            }

            UpdateRates = CreateUnsignedIntFieldArray(numFilters, 4, 5);

            // One checksum per sub-band channel, with start offsets spaced 11 apart: channel 0 at
            // numBytesCrc, channel 5 at numBytesCrc + 55.
            Crc4 = new Crc4Checksum[numSfbChannels];
            for (i = 0; i < Crc4.Length; i++)
            {
                Crc4[i] = new Crc4Checksum(this, numBytesCrc + i * 11, 11, 3, 0);
            }
        }

        /// <summary>
        /// Thin view over the owning bank's private lFields and Crc4 arrays; it holds no state
        /// except the reference to that bank.
        /// </summary>
        public class IntFieldIndexerL
        {
            readonly NoiseReductionParameterSet parent;

            internal IntFieldIndexerL(NoiseReductionParameterSet nrPs)
            {
                parent = nrPs;
            }


            /// <summary>
            /// Valid indices are 0 to 5, matching both lFields and Crc4; anything else throws
            /// IndexOutOfRangeException.
            /// </summary>
            public int this[int i]
            {
                get { return parent.lFields[i].Get(); }
                set
                {
                    parent.lFields[i].Set(value);
                    // Keeps the checksum's input length equal to L for the same channel; it runs
                    // after the field write, so if Set throws, the checksum length is left
                    // unchanged.
                    parent.Crc4[i].ByteLengthOfHashInput = value;
                }
            }
        }
    }
    #endregion  noise reduction

    #region Outside Parameter bank
    /// <summary>
    /// A flat group of single control fields; MonitorEnabled and PrepCond are constructed with
    /// true, all other flags with false.
    /// </summary>
    internal class OutsideParameterSet : Bank
    {
        public readonly UnsignedIntField TrigLogPhase;
        public readonly UnsignedIntField SelTrans;
        public readonly BoolField EnBuzzerM;
        public readonly UnsignedIntField TestConf;
        public readonly BoolField InhLow;
        public readonly BoolField MonitorEnabled;
        public readonly BoolField DefThrProg;
        public readonly BoolField DefVolProg;
        public readonly BoolField PrepCond;
        public readonly BoolField SwCoilActive;
        public readonly BoolField SwCoilMix;
        public readonly BoolField SwCoilRotTogz;

        public OutsideParameterSet(Bank parent) : base(parent)
        {
            this.TrigLogPhase = new UnsignedIntField(this, 4, 5);
            this.SelTrans = new UnsignedIntField(this, 3);
            this.EnBuzzerM = new BoolField(this, false);
            this.TestConf = new UnsignedIntField(this, 2);
            this.InhLow = new BoolField(this, false);
            this.MonitorEnabled = new BoolField(this, true);
            this.DefThrProg = new BoolField(this, false);
            this.DefVolProg = new BoolField(this, false);
            this.PrepCond = new BoolField(this, true);
            this.SwCoilActive = new BoolField(this, false);
            this.SwCoilMix = new BoolField(this, false);
            this.SwCoilRotTogz = new BoolField(this, false);
            // Six reserved units close the bank after the last flag.
            this.IncreaseSize(6);//Reserved
        }
    }
    #endregion
}
