/*
 * Lays out a CFS parameter block on a Bank by creating its fields in sequence. The groups are
 * per-channel enable and envelope flags, scaling values, per-channel downsampling and quantization
 * arrays, an unsigned alpha and six signed fixed-point coefficients. IncreaseSize calls between
 * groups add extra size at fixed points, so the constructor's statement order decides where each
 * field lands.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    internal class CfsParameterSet : Bank
    {
        #region Fields

        // 15 bit CFSCONFIG

        // Enable CFS - Configures clinically useable CFS channels
        public readonly BoolField[] CfsChannelEnabled;

        // broadband_pulsatile_en
        public readonly BoolField BroadbandPulsatileEnabled;

        // fw_hw_rectifiation
        public readonly BoolField FwHwRectifiation;

        // CFS_enable - Toggle to enable CFS processing
        public readonly BoolField CfsEnabled;

        // Envelope LPF select
        public readonly BoolField[] EnvelopeLowPassEnabled;

        // 2 bit
        public readonly UnsignedIntField CfsScalingA;

        // 4 bit
        public readonly UnsignedIntField CfsScalingIIR;

        // Downsampling factor N for channel c1-c6; 4 bit each
        public readonly UnsignedIntField[] CfsDsFactor;

        // 12 bit
        public readonly FixedPointNumberField CfsAlpha;

        // 10 bit
        public readonly UnsignedIntField CfsScalingK;

        // 3 bit each
        public readonly UnsignedIntField[] CfsQuantization;

        // 2 bit
        public readonly UnsignedIntField CfsScalingInput;

        // 6 signed coefficients
        public readonly FixedPointNumberField CfsA1_1;
        public readonly FixedPointNumberField CfsA1_2;
        public readonly FixedPointNumberField CfsA2_1;
        public readonly FixedPointNumberField CfsA2_2;
        public readonly FixedPointNumberField CfsA3_1;
        public readonly FixedPointNumberField CfsA3_2;

        #endregion
        #region Constructors

        public CfsParameterSet(Bank parent):base(parent)
        {
            // Creates six flags, one per channel. Together with the three single flags and six
            // envelope flags below, this group holds the 15 one-bit settings named in the
            // CFSCONFIG comment.
            CfsChannelEnabled = CreateBoolFieldArray(6);
            BroadbandPulsatileEnabled = new BoolField(this);
            FwHwRectifiation = new BoolField(this);
            CfsEnabled = new BoolField(this);
            EnvelopeLowPassEnabled = CreateBoolFieldArray(6);

            // By their widths, the field groups before each IncreaseSize call total 15, 6, 46 and
            // 20 bits. Every call shifts all later fields, so adding or removing one moves
            // everything after it.
            IncreaseSize(1);

            CfsScalingA = new UnsignedIntField(this, 2);
            CfsScalingIIR = new UnsignedIntField(this, 4);

            IncreaseSize(2);

            CfsDsFactor = CreateUnsignedIntFieldArray(6, 4);
            // Alpha has 12 whole bits and no fractional bits. It therefore holds only whole
            // numbers from 0 to 4095, even though it uses a fixed-point type.
            CfsAlpha = new FixedPointNumberField(this, new UnsignedFixedPointNumberFormat(wholeNumberBits: 12, fractionalNumberBits: 0), 0d, true);
            CfsScalingK = new UnsignedIntField(this, 10);

            IncreaseSize(2);

            CfsQuantization = CreateUnsignedIntFieldArray(6, 3);
            CfsScalingInput = new UnsignedIntField(this, 2);
            IncreaseSize(4);

            // All six coefficients share one signed format with 2 fractional bits, so values step
            // in quarters: 1.75 fits exactly, while 1.3 does not. Each coefficient is followed by
            // IncreaseSize(1).
            var coefficientFormat = new SignedFixedPointNumberFormat(wholeNumberBits: 15, fractionalNumberBits: 2);
            CfsA1_1 = new FixedPointNumberField(this, coefficientFormat, 0d, true);
            IncreaseSize(1);
            CfsA1_2 = new FixedPointNumberField(this, coefficientFormat, 0d, true);
            IncreaseSize(1);
            CfsA2_1 = new FixedPointNumberField(this, coefficientFormat, 0d, true);
            IncreaseSize(1);
            CfsA2_2 = new FixedPointNumberField(this, coefficientFormat, 0d, true);
            IncreaseSize(1);
            CfsA3_1 = new FixedPointNumberField(this, coefficientFormat, 0d, true);
            IncreaseSize(1);
            CfsA3_2 = new FixedPointNumberField(this, coefficientFormat, 0d, true);
            IncreaseSize(1);
        }
        #endregion
    }
}
