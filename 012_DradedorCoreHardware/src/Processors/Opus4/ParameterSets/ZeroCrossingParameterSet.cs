/*
 * Lays out a zero-crossing parameter block inside the given parent bank. The block starts with
 * twelve enable/factor pairs, followed by six-entry arrays for the remaining settings in
 * declaration order, and ends with a 4-wide pad.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets {
	internal class ZeroCrossingParameterSet : Bank {
		public readonly BoolField[] CsssEn;
		public readonly UnsignedIntField[] ZcDsFactor;
		public readonly UnsignedIntField[] ZcTauUp;
		public readonly FixedPointNumberField[] ZcBeta;
		public readonly FixedPointNumberField[] ZcEnvThr;
		public readonly FixedPointNumberField[] ZcDenvThr;
		public readonly UnsignedIntField[] ZcStimOnset;
		public readonly UnsignedIntField[] ZcStimInhib;
		public readonly UnsignedIntField[] ZcSel;

		public ZeroCrossingParameterSet(Bank parent) : base(parent) {
			CsssEn = new BoolField[12];
			ZcDsFactor = new UnsignedIntField[12];

			// Interleaved: each index adds its enable flag and then its 3-wide factor, so the two
			// arrays alternate in the layout rather than forming two blocks.
			for (var i = 0; i < 12; i++) {
				CsssEn[i] = new BoolField(this, false);
				ZcDsFactor[i] = new UnsignedIntField(this, 3);
			}

			// Each remaining array is created in full before the next, so reordering these calls
			// moves every later setting.
			ZcTauUp = CreateUnsignedIntFieldArray(6, 8);
			ZcBeta =
				CreateFixedPointNumberFieldArray(6,
					new UnsignedFixedPointNumberFormat(8, 1));
			ZcEnvThr =
				CreateFixedPointNumberFieldArray(6,
					new UnsignedFixedPointNumberFormat(8, 9));
			ZcDenvThr =
				CreateFixedPointNumberFieldArray(6,
					new UnsignedFixedPointNumberFormat(8, 9));
			ZcStimOnset = CreateUnsignedIntFieldArray(6, 8);
			ZcStimInhib = CreateUnsignedIntFieldArray(6, 8);
			ZcSel = CreateUnsignedIntFieldArray(6, 2);

			IncreaseSize(4);
		}
	}
}
