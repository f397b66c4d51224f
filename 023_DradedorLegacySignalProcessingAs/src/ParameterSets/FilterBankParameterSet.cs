/*
 * Describes a 12-channel filter bank as a bank of fields. For each channel it builds 29 in-phase
 * and 29 quadrature fixed-point coefficients, then per-channel update rates, quantization modes,
 * downsampling factors, kernel lengths, enable flags, delays and two checksum arrays. All fields
 * are created against this bank in the constructor, and the order of the statements there is the
 * order in which fields and IncreaseSize calls reach the bank. PreImageGet recomputes the CRCi and
 * CRCq entries from the coefficients stored at that moment, using each channel's KernelLength to
 * decide how many coefficients count.
 */
using Banks = Dradedor.Legacy.SignalProcessing.Asp2.Banks;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// FilterBankParameterSet.
    /// </summary>
    internal class FilterBankParameterSet : Banks.Bank
    {
        #region Fields

        /// <summary>
        /// Channel count shared by every per-channel array and by the outer loop in
        /// SetFilterCoefficientsChecksums.
        /// </summary>
        private const int numberOfChannels = 12;
        /// <summary>
        /// Each channel holds 29 coefficients per branch, and the KernelLength fields are also
        /// constructed with this value.
        /// </summary>
        private const int coeffNumberOfElements = 29;

        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.BoolField[] EnableChannels;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] Delay;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] DSFactor;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] KernelLength;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] QuantMode;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] UpdateRatesI;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] UpdateRatesQ;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] CRCi;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[] CRCq;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField[][] Coeffi;
        public readonly Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField[][] Coeffq;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Constructor for class FilterBankParameterSet.
        /// </summary>
        public FilterBankParameterSet(Banks.Bank parent) : base(parent)
        {
            // Declared outside the loops because the in-phase and quadrature inner loops both
            // reuse it.
            int column;
            Coeffi = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField[numberOfChannels][];
            Coeffq = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField[numberOfChannels][];
            // Per channel the sequence is 29 in-phase coefficients, IncreaseSize(6), 29 quadrature
            // coefficients, IncreaseSize(6), so channel 1's in-phase block follows channel 0's
            // quadrature block.
            for (int channel = 0; channel < numberOfChannels; channel++)
            {
                Coeffi[channel] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField[coeffNumberOfElements];
                Coeffq[channel] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField[coeffNumberOfElements];
                for (column = 0; column < coeffNumberOfElements; column++)
                {
                    // Every coefficient uses FixedPointNumber10b1 with value 0.0, and the checksum
                    // code reads values back through the same format.
                    Coeffi[channel][column] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField(this, FixedPointArithmetic.FixedPointNumberFormat.FixedPointNumber10b1, 0.0);
                }
                IncreaseSize(6);
                for (column = 0; column < coeffNumberOfElements; column++)
                {
                    Coeffq[channel][column] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.FixedPointNumberField(this, FixedPointArithmetic.FixedPointNumberFormat.FixedPointNumber10b1, 0.0);
                }
                IncreaseSize(6);
            }
            UpdateRatesI = Banks.Field.UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);
            UpdateRatesQ = Banks.Field.UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);
            QuantMode = Banks.Field.UnsignedIntField.CreateArray(this, numberOfChannels, 3, 0);
            IncreaseSize(4);
            DSFactor = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[numberOfChannels];
            KernelLength = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[numberOfChannels];
            // DSFactor and KernelLength are created alternately per channel (DSFactor[0],
            // KernelLength[0], DSFactor[1], ...), unlike the CreateArray calls, which create a
            // whole array at once.
            for (int channel = 0; channel < numberOfChannels; channel++)
            {
                DSFactor[channel] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 3);
                KernelLength[channel] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 5,
                    0, coeffNumberOfElements);
            }
            EnableChannels = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.BoolField[numberOfChannels];
            Delay = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField[numberOfChannels];
            for (int channel = 0; channel < numberOfChannels; channel++)
            {
                // EnableChannels and Delay are likewise created alternately per channel.
                EnableChannels[channel] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.BoolField(this);
                Delay[channel] = new Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field.UnsignedIntField(this, 5);
            }
            CRCi = Banks.Field.UnsignedIntField.CreateArray(this, numberOfChannels, 4, defaultValue: 0);
            CRCq = Banks.Field.UnsignedIntField.CreateArray(this, numberOfChannels, 4, defaultValue: 0);
        }
        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Runs the base hook first and then refreshes the checksum fields, so CRCi and CRCq
        /// reflect the current coefficients and kernel lengths rather than any value a caller set.
        /// </summary>
        protected override void PreImageGet()
        {
            base.PreImageGet();
            SetFilterCoefficientsChecksums();
        }

        /// <summary>
        /// For each channel, shifts coefficient bits, highest first, into a register and flips bits
        /// 0 and 1 (XOR 0x03) whenever bit 4 becomes set, which is a 4-bit CRC with feedback x^4 +
        /// x + 1. Bit 4 is never cleared, so the register keeps growing, but each feedback decision
        /// depends only on the previous bit 3, so the low nibble is unaffected. Example: shifting
        /// in 1,0,0,0,0 gives 1, 2, 4, 8, 0x10, then 0x10 ^ 0x03 = 0x13, whose low nibble is 3.
        /// </summary>
        private void SetFilterCoefficientsChecksums()
        {
            for (int channel = 0; channel < numberOfChannels; channel++)
            {
                // Both registers start at 0, so a channel with KernelLength 0 gets checksum 0 on
                // both branches.
                int sint = 0;
                int sout = 0;
                Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic.FixedPointNumberFormat fmt = FixedPointArithmetic.FixedPointNumberFormat.FixedPointNumber10b1;

                // KernelLength is read on each pass, and coefficients past the kernel length do
                // not affect the checksum.
                for (int n = 0; n < KernelLength[channel].Get(); n++)
                {
                    // Converts the coefficient to the format's unsigned integer form, truncating
                    // toward zero and saturating on overflow; the low 10 bits of the result are
                    // fed below.
                    ulong et = fmt.GetAsUnsignedInteger(Coeffi[channel][n].Get(),
                        FixedPointArithmetic.QuantizationMode.TruncateToZero,
                        FixedPointArithmetic.OverflowMode.Saturation);

                    for (int b = 9; b >= 0; b--)
                    {
                        // Shifts the register left and appends bit b of et, with b running from 9
                        // down to 0, so each coefficient contributes 10 bits.
                        sint = (sint << 1) | (((int)et & (1 << b)) >> b & 0x01);
                        if ((sint & 0x10) != 0)
                            sint ^= 0x03;
                    }
                }
                for (int n = 0; n < KernelLength[channel].Get() - 1; n++)
                {
                    ulong et = fmt.GetAsUnsignedInteger(Coeffq[channel][n].Get(),
                                FixedPointArithmetic.QuantizationMode.TruncateToZero,
                                FixedPointArithmetic.OverflowMode.Saturation);

                    for (int b = 9; b >= 0; b--)
                    {
                        sout = (sout << 1) | (((int)et & (1 << b)) >> b & 0x01);
                        if ((sout & 0x10) != 0)
                            sout ^= 0x03;
                    }
                }
                // Only the 4-bit remainder is kept, and the higher bits accumulated in sint and
                // sout are discarded.
                CRCi[channel].Set((int)(0xf & sint));
                CRCq[channel].Set((int)(0xf & sout));
            }
        }
        #endregion // Methods
    }
}
