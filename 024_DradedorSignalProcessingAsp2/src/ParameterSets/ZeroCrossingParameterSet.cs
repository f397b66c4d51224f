/*
 * Lays out zero-crossing parameters as a child bank whose field order follows the order of
 * creation here. Twelve CsssEn flags and ZcDsFactor values come first, interleaved in one loop.
 * Six-element arrays of time, beta, threshold, onset, inhibit and select values follow, and a gap
 * of 4 ends the bank.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    internal class ZeroCrossingParameterSet : Bank
    {
        public readonly BoolField[] CsssEn;
        public readonly UnsignedIntField[] ZcDsFactor;
        public readonly UnsignedIntField[] ZcTauUp;
        public readonly FixedPointNumberField[] ZcBeta;
        public readonly FixedPointNumberField[] ZcEnvThr;
        public readonly FixedPointNumberField[] ZcDenvThr;
        public readonly UnsignedIntField[] ZcStimOnset;
        public readonly UnsignedIntField[] ZcStimInhib;
        public readonly UnsignedIntField[] ZcSel;

        public ZeroCrossingParameterSet(Bank parent) : base(parent)
        {
            // One loop fills both arrays, so each flag is directly followed by its 3-size factor,
            // giving 12 alternating pairs rather than a block of flags then a block of factors.
            CsssEn = new BoolField[12];
            ZcDsFactor = new UnsignedIntField[12];
            for (int k=0; k<12;k++)
            {
                CsssEn[k] = new BoolField(this);
                ZcDsFactor[k] = new UnsignedIntField(this, 3);
            }
            ZcTauUp = UnsignedIntField.CreateArray(this, 6, 8);
            // ZcBeta uses format arguments 8 and 1, while ZcEnvThr and ZcDenvThr share 8 and 9.
            ZcBeta = FixedPointNumberField.CreateArray(this, 6, new UnsignedFixedPointNumberFormat(8, 1));
            ZcEnvThr = FixedPointNumberField.CreateArray(this, 6, new UnsignedFixedPointNumberFormat(8, 9));
            ZcDenvThr = FixedPointNumberField.CreateArray(this, 6, new UnsignedFixedPointNumberFormat(8, 9));
            ZcStimOnset = UnsignedIntField.CreateArray(this, 6, 8);
            ZcStimInhib = UnsignedIntField.CreateArray(this, 6, 8);
            ZcSel = UnsignedIntField.CreateArray(this, 6, 2);
            // A trailing gap of 4, with no field, closes the bank after the six 2-size ZcSel
            // values.
            IncreaseSize(4);
        }
    }
}
