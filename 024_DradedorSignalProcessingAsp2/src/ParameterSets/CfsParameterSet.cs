/*
 * Lays out the CFS parameters as fields added to the bank in construction order, with IncreaseSize
 * calls inserting gaps between groups. Six-entry arrays hold the per-channel enables, envelope
 * low-pass enables, CfsDsFactor values and CfsQuantization values. Six signed fixed-point
 * coefficients close the layout, each followed by its own gap.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    /// <seealso cref="Dradedor.SignalProcessing.Asp2.Banks.Bank" />
    class CfsParameterSet : Bank
    {
        #region Component Fields

        /// <summary>
        /// Holds six entries, one per channel, created by BoolField.CreateArray in index order.
        /// </summary>
        public readonly BoolField[] CfsChannelEnabled;
        public readonly BoolField BroadbandPulsatileEnabled;
        public readonly BoolField FwHwRectifiation;
        public readonly BoolField CfsEnabled;
        public readonly BoolField[] EnvelopeLowPassEnabled;
        public readonly UnsignedIntField CfsScalingA;
        public readonly UnsignedIntField CfsScalingIIR;
        public readonly UnsignedIntField[] CfsDsFactor;
        public readonly FixedPointNumberField CfsAlpha;
        public readonly UnsignedIntField CfsScalingK;
        public readonly UnsignedIntField[] CfsQuantization;
        public readonly UnsignedIntField CfsScalingInput;

        public readonly FixedPointNumberField CfsA1_1;
        public readonly FixedPointNumberField CfsA1_2;
        public readonly FixedPointNumberField CfsA2_1;
        public readonly FixedPointNumberField CfsA2_2;
        public readonly FixedPointNumberField CfsA3_1;
        public readonly FixedPointNumberField CfsA3_2;

        #endregion

        public CfsParameterSet(Bank parent)
            : base(parent)
        {
            #region Create the array fields

            CfsChannelEnabled = BoolField.CreateArray(this, 6);
            BroadbandPulsatileEnabled = new BoolField(this);
            FwHwRectifiation = new BoolField(this);
            CfsEnabled = new BoolField(this);

            EnvelopeLowPassEnabled = BoolField.CreateArray(this, 6);

            // Gap after the two enable arrays; removing or resizing any IncreaseSize call shifts
            // every field constructed after it.
            IncreaseSize(1);

            CfsScalingA = new UnsignedIntField(this, 2);
            CfsScalingIIR = new UnsignedIntField(this, 4);

            IncreaseSize(2);

            // Six four-bit factors come first, followed by CfsAlpha in an unsigned (12, 0) format
            // and then the ten-bit CfsScalingK.
            CfsDsFactor = UnsignedIntField.CreateArray(this, 6, 4);
            var unsignedFp = new UnsignedFixedPointNumberFormat(12, 0);
            CfsAlpha = new FixedPointNumberField(this, unsignedFp);
            CfsScalingK = new UnsignedIntField(this, 10);

            IncreaseSize(2);

            CfsQuantization = UnsignedIntField.CreateArray(this, 6, 3);
            CfsScalingInput = new UnsignedIntField(this, 2);

            IncreaseSize(4);
            // All six CfsA coefficients share one signed (15, 2) format, and each coefficient,
            // including the last, is followed by an IncreaseSize(1) gap.
            SignedFixedPointNumberFormat signedFp = new SignedFixedPointNumberFormat(15, 2);
            CfsA1_1 = new FixedPointNumberField(this, signedFp);
            IncreaseSize(1);
            CfsA1_2 = new FixedPointNumberField(this, signedFp);
            IncreaseSize(1);
            CfsA2_1 = new FixedPointNumberField(this, signedFp);
            IncreaseSize(1);
            CfsA2_2 = new FixedPointNumberField(this, signedFp);
            IncreaseSize(1);
            CfsA3_1 = new FixedPointNumberField(this, signedFp);
            IncreaseSize(1);
            CfsA3_2 = new FixedPointNumberField(this, signedFp);
            IncreaseSize(1);
            #endregion
        }
    }
}
