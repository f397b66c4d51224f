namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    using Dradedor.SignalProcessing.Asp2.AudioProcessing.Filters;
    using Dradedor.SignalProcessing.Asp2.Banks;
    using Dradedor.SignalProcessing.Asp2.Banks.Field;
    using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;
    using Dradedor.SignalProcessing.Asp2.Log;

    internal class FilterBankParameterSet : Bank
    {
        // Arbitrary matching the GUI files
        private const int numberOfChannels = 12;

        // Matching dsp
        private const int coeffNumberOfElements = 29;

        public readonly BoolField[] EnableChannels;
        public readonly UnsignedIntField[] Delay;
        public readonly UnsignedIntField[] DSFactor;
        public readonly UnsignedIntField[] KernelLength;
        public readonly UnsignedIntField[] QuantMode;
        public readonly UnsignedIntField[] UpdateRatesI;
        public readonly UnsignedIntField[] UpdateRatesQ;
        public readonly UnsignedIntField[] CRCi;
        public readonly UnsignedIntField[] CRCq;
        public readonly FixedPointNumberField[][] Coeffi;
        public readonly FixedPointNumberField[][] Coeffq;

        public FilterBankParameterSet(Bank parent) : base(parent)
        {
            // Make arrays for coefficients
            this.Coeffi = new FixedPointNumberField[numberOfChannels][];
            this.Coeffq = new FixedPointNumberField[numberOfChannels][];

            for (int n = 0; n < numberOfChannels; n++)
            {
                // Make arrays of fields
                this.Coeffi[n] = new FixedPointNumberField[coeffNumberOfElements];
                this.Coeffq[n] = new FixedPointNumberField[coeffNumberOfElements];

                // Make the fields
                for (int j = 0; j < coeffNumberOfElements; j++)
                {
                    this.Coeffi[n][j] = new FixedPointNumberField(
                      this, FixedPointNumberFormat.FixedPointNumber10b1, 0.0);
                }

                // With 10-bit coefficients, which is what the hash below reads, 29 × 10 = 290
                // bits. Six more make 296, a whole 37 bytes, so the Q table begins on a byte
                // boundary.
                this.IncreaseSize(6);

                // Do it over again for the Q coefficients
                for (int j = 0; j < coeffNumberOfElements; j++)
                {
                    this.Coeffq[n][j] = new FixedPointNumberField(
                        this, FixedPointNumberFormat.FixedPointNumber10b1, 0.0);
                }

                this.IncreaseSize(6);
            }

            // Make the update rate fields
            this.UpdateRatesI = UnsignedIntField.CreateArray(
              this, numberOfChannels, 4, 0);
            this.UpdateRatesQ = UnsignedIntField.CreateArray(
              this, numberOfChannels, 4, 0);

            // Make the quantization mode fields
            this.QuantMode = UnsignedIntField.CreateArray(
              this, numberOfChannels, 3, 0);
            // Twelve 3-bit quantization modes take 36 bits, and four more round the group up to
            // 40, which is five whole bytes.
            this.IncreaseSize(4);

            // Make all the extra fields
            this.DSFactor = new UnsignedIntField[numberOfChannels];
            this.KernelLength = new UnsignedIntField[numberOfChannels];
            for (int n = 0; n < numberOfChannels; n++)
            {
                this.DSFactor[n] = new UnsignedIntField(this, 3, 0);
                // The hash loops index the 29-element coefficient arrays by this value, so it must
                // stay at or below 29.
                this.KernelLength[n] = new UnsignedIntField(
                  this, 5, 0, coeffNumberOfElements, 0);
            }

            // Make arrays of fields
            this.EnableChannels = new BoolField[numberOfChannels];
            this.Delay = new UnsignedIntField[numberOfChannels];
            for (int j = 0; j < numberOfChannels; j++)
            {
                this.EnableChannels[j] = new BoolField(this, false);
                this.Delay[j] = new UnsignedIntField(this, 5, 0);
            }

            // SetFilterCoefficientsChecksums overwrites both arrays on each PreImageGet, so values
            // written to them directly are replaced.
            this.CRCi = UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);
            this.CRCq = UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);
        }

        protected override void PreImageGet()
        {
            // The base hook runs first, and then the checksums are recomputed from the current
            // coefficients and kernel lengths.
            base.PreImageGet();
            this.SetFilterCoefficientsChecksums();
        }

        /// <summary>
        /// Each coefficient's raw 10 bits are shifted, most significant first, into an int
        /// register, and 0x03 is XORed in whenever bit 4 is set. Only bits 0-3 are kept at the end.
        /// Higher bits never feed back, because shifts go left and the XOR touches only bits 0-1,
        /// so their growth or overflow does not change the result. A kernel length of 0 runs no
        /// iterations and leaves both checksums at 0.
        /// </summary>
        private void SetFilterCoefficientsChecksums()
        {
            // Replication of algorithm DSP uses to compute these hashes
            for (int i = 0; i < numberOfChannels; i++)
            {
                // Initialize hash to 0
                int hashincrementali = 0;
                int hashincrementalq = 0;

                FixedPointNumberFormat format = FixedPointNumberFormat.FixedPointNumber10b1;
                for (int n = 0; n < this.KernelLength[i].Get(); n++)
                {
                    ulong temp = format.GetAsUnsignedInteger(this.Coeffi[i][n].Get());
                    // j counts down from 9 to 0, so each bit of the raw value lands in bit 0 of
                    // the register, most significant first; bits above 9 are ignored.
                    for (int j = 9; j >= 0; j--)
                    {
                        // Shift 1 more bit over
                        hashincrementali = (hashincrementali << 1) | ((((int)temp) &
                            (1 << j)) >> j);

                        // Do CRC
                        if ((hashincrementali & 0x10) != 0)
                        {
                            // Example: register 0x8 with an incoming 0 bit becomes 0x10. Bit 4 is
                            // set, so the XOR gives 0x13, whose low four bits are 0x3.
                            hashincrementali = hashincrementali ^ 0x03;
                        }
                    }
                }

                // Same register procedure for the Q coefficients, with its own running value
                // starting at 0.
                for (int n = 0; n < this.KernelLength[i].Get() - 1; n++)
                {
                    ulong temp = format.GetAsUnsignedInteger(this.Coeffq[i][n].Get());
                    for (int j = 9; j >= 0; j--)
                    {
                        // Shift 1 more bit over
                        hashincrementalq = (hashincrementalq << 1) | ((((int)temp) &
                            (1 << j)) >> j);

                        // Do CRC
                        if ((hashincrementalq & 0x10) != 0)
                        {
                            hashincrementalq = hashincrementalq ^ 0x03;
                        }
                    }
                }

                // Truncate to 4 bits
                this.CRCi[i].Set(0x0f & hashincrementali);
                // Masking with 0x0f leaves a value in 0-15, which fits the 4-bit CRC fields.
                this.CRCq[i].Set(0x0f & hashincrementalq);
            }
        }
    }
}
