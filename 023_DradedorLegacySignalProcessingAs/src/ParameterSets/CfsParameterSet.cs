/*
 * Lays out a block of settings as a Bank that is filled field by field in its constructor. The
 * fields are flags, six-entry flag arrays, unsigned integer fields and arrays, and fixed point
 * fields that use two formats. IncreaseSize calls sit between groups of fields. Moving a field or
 * a call changes the sequence the Bank receives.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
    using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
    using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;
    
    internal class CfsParameterSet : Bank
    {
        /// <summary>
        /// Six entries created together by BoolField.CreateArray, indexed 0 to 5.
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

        /// <summary>
        /// Initializes a new instance of the <see cref="CfsParameterSet"/> class.
        /// </summary>
        /// <param name="parent">Parent bank.</param>
        public CfsParameterSet(Bank parent) : base(parent)
        {
            // Six channel flags come first, then three single flags, then another six-entry array.
            CfsChannelEnabled = BoolField.CreateArray(this, 6);
            BroadbandPulsatileEnabled = new BoolField(this);
            FwHwRectifiation = new BoolField(this);
            CfsEnabled = new BoolField(this);
            EnvelopeLowPassEnabled = BoolField.CreateArray(this, 6);
            // Each IncreaseSize call keeps its place between field groups, so the fields after it
            // stay in the same sequence.
            IncreaseSize(1);
            CfsScalingA = new UnsignedIntField(this, 2);
            CfsScalingIIR = new UnsignedIntField(this, 4);
            IncreaseSize(2);
            // One call makes six fields; the 6 matches the six-entry flag arrays above.
            CfsDsFactor = UnsignedIntField.CreateArray(this, 6, 4);
            // c1 is unsigned and used only by CfsAlpha.
            var c1 = new UnsignedFixedPointNumberFormat(12, 0);
            CfsAlpha = new FixedPointNumberField(this, c1);
            CfsScalingK = new UnsignedIntField(this, 10);
            IncreaseSize(2);
            CfsQuantization = UnsignedIntField.CreateArray(this, 6, 3);
            CfsScalingInput = new UnsignedIntField(this, 2);
            IncreaseSize(4);
            // c2 is signed and shared by all six CfsA fields below.
            var c2 = new SignedFixedPointNumberFormat(15, 2);
            // Each CfsA field is followed by IncreaseSize(1), including the last, CfsA3_2.
            CfsA1_1 = new FixedPointNumberField(this, c2);
            IncreaseSize(1);
            CfsA1_2 = new FixedPointNumberField(this, c2);
            IncreaseSize(1);
            CfsA2_1 = new FixedPointNumberField(this, c2);
            IncreaseSize(1);
            CfsA2_2 = new FixedPointNumberField(this, c2);
            IncreaseSize(1);
            CfsA3_1 = new FixedPointNumberField(this, c2);
            IncreaseSize(1);
            CfsA3_2 = new FixedPointNumberField(this, c2);
            IncreaseSize(1);
        }
    }
}
