/*
 * Lays out zero-crossing parameters as a child bank. It holds twelve interleaved pairs of enable
 * flag and 3-size factor, then seven arrays of six fields each, then 4 units of padding. The order
 * in which the constructor creates the fields is their order inside the parent.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
	internal class ZeroCrossingParameterSet : Bank
	{
		public readonly BoolField[] CsssEn;
		public readonly UnsignedIntField[] ZcDsFactor;
		//reg_sel_7_0 zc_tau_up();
		public readonly UnsignedIntField[] ZcTauUp;
		//reg_sel_7_0 zc_beta();
		public readonly FixedPointNumberField[] ZcBeta;
		//reg_sel_7_0 zc_env_thr();
		public readonly FixedPointNumberField[] ZcEnvThr;
		//reg_sel_7_0 zc_denv_thr();
		public readonly FixedPointNumberField[] ZcDenvThr;
		//reg_sel_7_0 zc_stim_onset();
		public readonly UnsignedIntField[] ZcStimOnset;
		//reg_sel_7_0 zc_stim_inhib();
		public readonly UnsignedIntField[] ZcStimInhib;
		//MSB_7_0 zc_sel();
		public readonly UnsignedIntField[] ZcSel;

		/// <summary>
		/// The parent is passed to base, so this set sits inside another bank rather than standing
		/// alone.
		/// </summary>
		public ZeroCrossingParameterSet(Bank parent)
			: base(parent)
		{

			//reg_sel_b0_0 zc_ds_factor_b0();
			CsssEn = new BoolField[12];
			ZcDsFactor = new UnsignedIntField[12];

			// Each pass adds a flag and then a factor, so CsssEn[i] and ZcDsFactor[i] alternate
			// instead of forming two separate blocks.
			for (var i = 0; i < 12; i++)
			{
				CsssEn[i] = new BoolField(this);
				ZcDsFactor[i] = new UnsignedIntField(this, 3);
			}
			//reg_sel_7_0 zc_tau_up();
			ZcTauUp = UnsignedIntField.CreateArray(this, 6, 8);
			//reg_sel_7_0 zc_beta();
			ZcBeta = FixedPointNumberField.CreateArray(this, 6, new UnsignedFixedPointNumberFormat(8, 1));
			//reg_sel_7_0 zc_env_thr();
			ZcEnvThr = FixedPointNumberField.CreateArray(this, 6, new UnsignedFixedPointNumberFormat(8, 9));
			//reg_sel_7_0 zc_denv_thr();
			ZcDenvThr = FixedPointNumberField.CreateArray(this, 6, new UnsignedFixedPointNumberFormat(8, 9));
			//reg_sel_7_0 zc_stim_onset();
			ZcStimOnset = UnsignedIntField.CreateArray(this, 6, 8);
			//reg_sel_7_0 zc_stim_inhib();
			ZcStimInhib = UnsignedIntField.CreateArray(this, 6, 8);
			//MSB_7_0 zc_sel();
			ZcSel = UnsignedIntField.CreateArray(this, 6, 2);


			// Trailing padding: after ZcSel's 6 × 2 = 12 it brings that run to 16.
			IncreaseSize(4);

		}
	}
}
