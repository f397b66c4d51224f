/*
 * Declares the outside bank as twelve fields created in a fixed order with this bank as owner,
 * then calls IncreaseSize(6) once the last field exists.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    internal class OutsideParameterSet : Bank
    {
        public readonly UnsignedIntField TrigLogPhase;

        public readonly UnsignedIntField SelTrans;

        public readonly BoolField EnBuzzerM;

        public readonly UnsignedIntField TestConf;

        public readonly BoolField InhLow;

        public readonly BoolField MonitorEnabled;

        public readonly BoolField DefThrProg;

        public readonly BoolField DefVolProg;

        public readonly BoolField PrepCond;

        public readonly BoolField SwCoilActive;

        public readonly BoolField SwCoilMix;

        public readonly BoolField SwCoilRotTogz;

        public OutsideParameterSet(Bank parent)
            : base(parent)
        {
            // TrigLogPhase is the only integer field here with a nonzero default, 5.
            TrigLogPhase = new UnsignedIntField(this, 4, 5u);
            SelTrans = new UnsignedIntField(this, 3, 0u);
            EnBuzzerM = new BoolField(this, defaultValue: false);
            TestConf = new UnsignedIntField(this, 2, 0u);
            InhLow = new BoolField(this, defaultValue: false);
            // MonitorEnabled and PrepCond are the only flags in this bank that default to true.
            MonitorEnabled = new BoolField(this, defaultValue: true);
            DefThrProg = new BoolField(this, defaultValue: false);
            DefVolProg = new BoolField(this, defaultValue: false);
            PrepCond = new BoolField(this, defaultValue: true);
            SwCoilActive = new BoolField(this, defaultValue: false);
            SwCoilMix = new BoolField(this, defaultValue: false);
            SwCoilRotTogz = new BoolField(this, defaultValue: false);
            // This comes after every field has been created; moving it earlier would place the
            // call between field constructions.
            IncreaseSize(6);
        }
    }
}
