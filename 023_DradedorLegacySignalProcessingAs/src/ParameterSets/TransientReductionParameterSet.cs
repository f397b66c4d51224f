using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Represents the impulse noise parameters for the ASP, which is transmitted via the Transient Reduction command.
    /// </summary>
    internal class TransientReductionParameterSet : Bank
    {
        #region Fields
        /// <summary>
        /// The influence weights (Gamma) that will be applied to each filter band for impulse detection.
        /// </summary>
        public readonly FixedPointNumberField[] InfluenceWeights;    // Gamma

        /// <summary>
        /// The indication strength for each filter band which should be used for impulse detection.
        /// </summary>
        public readonly UnsignedIntField[] Indicator;    // Source
            
        /// <summary>
        /// Should a specific gain reduction value (K) be used for each weighted band?
        /// </summary>
        public readonly BoolField[] IsSpecificWeight;   // SpecificWeight

        /// <summary>
        /// Determines whether the gain reduction should be applied to parallel (BP) or serial filter chains.
        /// </summary>
        public readonly BoolField[] GainApplicationMode;

        /// <summary>
        /// Which filter bank will be used as source of the highest sampling rate.
        /// </summary>
        public readonly UnsignedIntField ChHighestSamplRate;

        /// <summary>
        /// Optimization mode.
        /// </summary>
        public readonly BoolField TrMode;

        /// <summary>
        /// (Unused) Denotes whether a specific filter bank has been used in the gain application for transient reduction.
        /// </summary>
        public readonly BoolField[] UsedFilterbands;

        /// <summary>
        /// Denotes the linear costant that should get subtracted from the filter band value upon impulse detection,
        /// which represents the impulse removal for each filter band.
        /// </summary>
        public readonly FixedPointNumberField[] InfluenceScale;     // "Weight of influence function"

        /// <summary>
        /// Denotes the coefficient that determines the speed of release of the impulse.
        /// </summary>
        public readonly FixedPointNumberField[] ReleaseCoefficient;

        /// <summary>
        /// Denotes the minumum gain.
        /// </summary>
        public readonly FixedPointNumberField GainLowerBound;

        /// <summary>
        /// Denotes how fast an impuls should be removed when it is detected.
        /// </summary>
        public readonly FixedPointNumberField AttackCoefficient;

        /// <summary>
        /// The forgetting factor determines how much the sample counter will decrease each sample.
        /// </summary>
        public readonly FixedPointNumberField Alpha;      // Forgetting factor in histogram log (short time)

        /// <summary>
        /// Threshold percentage parameter to determine when an auditory event begins.
        /// </summary>
        public readonly FixedPointNumberField Eta;        // threshold of the percentage histogram

        /// <summary>
        /// The value of the highest point in the histogram determines the limit over which an auditory event has detected.
        /// </summary>
        public readonly FixedPointNumberField Cnt;        // value of the highest point of the histogram

        public readonly FixedPointNumberField MinGain;

        public readonly FixedPointNumberField MaxGain;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="TransientReductionParameterSet"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public TransientReductionParameterSet(Bank parent) : base(parent)
        {
            // The fields are laid out in declaration order. Six per-band entries come first, and
            // the bands must number exactly six to match the format.
            InfluenceWeights = FixedPointNumberField.CreateArray(this, 6, FixedPointNumberFormat.FixedPointNumber8ugm1);
            // Each band indicator is 2 bits wide, so it ranges from 0 to 3.
            Indicator = UnsignedIntField.CreateArray(this, 6, 2);
            IsSpecificWeight = BoolField.CreateArray(this, 6);
            GainApplicationMode = BoolField.CreateArray(this, 6);
            // This is a 3-bit field, so the value ranges from 0 to 7.
            ChHighestSamplRate = new UnsignedIntField(this, 3);
            TrMode = new BoolField(this);
            UsedFilterbands = BoolField.CreateArray(this, 3);

            // Reserved padding that places the fixed-point section after it at its expected
            // offset. It must stay between UsedFilterbands and InfluenceScale.
            IncreaseSize(1);

            // Each fixed-point field takes its scaling from the named format; changing the format
            // changes how a stored byte maps to a value.
            InfluenceScale = FixedPointNumberField.CreateArray(this, 6, FixedPointNumberFormat.FixedPointNumber8ug0);
            ReleaseCoefficient = FixedPointNumberField.CreateArray(this, 6, FixedPointNumberFormat.FixedPointNumber8ugm5);
            // The single fixed-point fields use the same creation arguments throughout, and their
            // creation order sets their offset in the block.
            GainLowerBound = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug0, 0, true);
            AttackCoefficient = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm5, 0, true);
            Alpha = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm8, 0, true);
            Eta = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ugm4, 0, true);
            Cnt = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug12, 0, true);
            // MinGain and MaxGain share a format, so both are encoded on the same scale.
            MinGain = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug1, 0, true);
            MaxGain = new FixedPointNumberField(this, FixedPointNumberFormat.FixedPointNumber8ug1, 0, true);
        }
        #endregion
    }
}
