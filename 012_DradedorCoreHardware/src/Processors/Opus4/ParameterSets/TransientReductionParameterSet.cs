/*
 * Defines the field layout of the transient-reduction parameter block inside a parent bank. The
 * constructor declares the fields in a fixed sequence. First come six-element arrays of weights,
 * indicators and flags, then a scalar rate, a mode flag and three filter-band flags. One unit of
 * size is added with no field, followed by six-element scale and coefficient arrays and seven
 * scalar fixed-point values. The fields carry no values of their own. TransientReductionModule
 * fills them through the parent ProgramBankParameterSet.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common;
using FixedPointNumberFormat = Dradedor.Core.Utility.Common.FixedPointArithmetic.FixedPointNumberFormat;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets {
  class TransientReductionParameterSet : Bank {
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

    public TransientReductionParameterSet(Bank parent) : base(parent) {
      // The six-element arrays here line up by index with IsSpecificWeight, GainApplicationMode,
      // InfluenceScale and ReleaseCoefficient, each of which also has six entries.
      InfluenceWeights = CreateFixedPointNumberFieldArray(6, FixedPointNumberFormat.FixedPointNumber8ugm1);
      Indicator = CreateUnsignedIntFieldArray(6, 2);
      IsSpecificWeight = CreateBoolFieldArray(6);
      GainApplicationMode = CreateBoolFieldArray(6);
      ChHighestSamplRate = new UnsignedIntField(this, 3);
      TrMode = new BoolField(this);
      UsedFilterbands = CreateBoolFieldArray(3);
      // Grows the bank by one unit without attaching a field, so InfluenceScale starts after that
      // gap and not directly after UsedFilterbands.
      IncreaseSize(1);
      InfluenceScale = CreateFixedPointNumberFieldArray(6, FixedPointNumberFormat.FixedPointNumber8ug0);
      ReleaseCoefficient =
        CreateFixedPointNumberFieldArray(6, FixedPointNumberFormat.FixedPointNumber8ugm5);
      // Unlike the array fields above, each of the seven scalar fixed-point fields from here on
      // passes interpretLiterally: true.
      GainLowerBound = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug0,
        interpretLiterally: true);
      AttackCoefficient = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm5,
        interpretLiterally: true);
      Alpha = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm8,
        interpretLiterally: true);
      Eta = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm4,
        interpretLiterally: true);
      Cnt = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug12,
        interpretLiterally: true);
      MinGain = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug1,
        interpretLiterally: true);
      MaxGain = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug1,
        interpretLiterally: true);
    }
  }
}
