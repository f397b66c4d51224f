/*
 * Maps the transient-reduction parameters onto fields of a child bank, in the order the
 * constructor creates them. Six-element arrays of weights, indicators and flags come first. Then
 * come a few scalar settings and a gap of 1. Last are per-element scale and release arrays and
 * seven scalar fixed-point values. Every field is built with this bank as its owner, so adding,
 * removing or moving a line shifts every field created after it.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    internal class TransientReductionParameterSet : Bank
    {
        public readonly FixedPointNumberField[] InfluenceWeights;
        public readonly UnsignedIntField[] Indicator;
        public readonly BoolField[] IsSpecificWeight;
        public readonly BoolField[] GainApplicationMode;

        public readonly UnsignedIntField ChHighestSamplRate;
        public readonly BoolField TrMode;
        public readonly BoolField[] UsedFilterbands;

        public readonly FixedPointNumberField[] InfluenceScale;
        public readonly FixedPointNumberField[] ReleaseCoefficient;
        public readonly FixedPointNumberField GainLowerBound;
        public readonly FixedPointNumberField AttackCoefficient;
        public readonly FixedPointNumberField Alpha;
        public readonly FixedPointNumberField Eta;
        public readonly FixedPointNumberField Cnt;
        public readonly FixedPointNumberField MinGain;
        public readonly FixedPointNumberField MaxGain;

        /// <summary>
        /// The parent goes to the base Bank, so this set lives inside a larger bank rather than
        /// standing alone.
        /// </summary>
        public TransientReductionParameterSet(Bank parent) : base(parent)
        {
            InfluenceWeights = FixedPointNumberField.CreateArray(this, 6, FixedPointNumberFormat.FixedPointNumber8ugm1);
            Indicator = UnsignedIntField.CreateArray(this, 6, 2);
            IsSpecificWeight = BoolField.CreateArray(this, 6);
            GainApplicationMode = BoolField.CreateArray(this, 6);

            // ChHighestSamplRate, TrMode and the three UsedFilterbands flags are followed by
            // IncreaseSize(1), which adds size with no field, so InfluenceScale starts after that
            // space.
            ChHighestSamplRate = new UnsignedIntField(this, 3);
            TrMode = new BoolField(this);
            UsedFilterbands= BoolField.CreateArray(this, 3);
            IncreaseSize(1);

            // InfluenceScale and ReleaseCoefficient have six elements each, matching the
            // six-element arrays at the top of the set.
            InfluenceScale = FixedPointNumberField.CreateArray(this, 6, FixedPointNumberFormat.FixedPointNumber8ug0);
            ReleaseCoefficient = FixedPointNumberField.CreateArray(this, 6, FixedPointNumberFormat.FixedPointNumber8ugm5);
            // Every scalar fixed-point field passes 0 and true as its last two arguments, so only
            // the format tells them apart; MinGain and MaxGain share one format.
            GainLowerBound = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug0, 0, true);
            AttackCoefficient = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm5, 0, true);
            Alpha = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm8, 0, true);
            Eta = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm4, 0, true);
            Cnt = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug12, 0, true);
            MinGain = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug1, 0, true);
            MaxGain = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug1, 0, true);
        }
    }
}
