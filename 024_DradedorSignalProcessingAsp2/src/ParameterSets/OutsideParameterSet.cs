/*
 * Lays out a child bank of three unsigned-integer fields and nine boolean fields under a parent
 * bank, each created with a width or a default value, and then grows the bank through
 * IncreaseSize(6) after the last field.
 */
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;

// ReSharper disable InconsistentNaming

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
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

        #region Implementation of Bank

        /// <summary>
        /// Every field is handed this bank as owner in the order written, and IncreaseSize runs
        /// after all of them. Inserting or moving a field statement changes where that field falls
        /// relative to the others and to the added size.
        /// </summary>
        public OutsideParameterSet(Bank parent) : base(parent)
        {
            TrigLogPhase = new UnsignedIntField(this, 4, 5);
            SelTrans = new UnsignedIntField(this, 3);
            EnBuzzerM = new BoolField(this, false);
            TestConf = new UnsignedIntField(this, 2);
            InhLow = new BoolField(this, false);
            MonitorEnabled = new BoolField(this, true);
            DefThrProg = new BoolField(this, false);
            DefVolProg = new BoolField(this, false);
            PrepCond = new BoolField(this, true);
            SwCoilActive = new BoolField(this, false);
            SwCoilMix = new BoolField(this, false);
            SwCoilRotTogz = new BoolField(this, false);
            IncreaseSize(6);
        }

        #endregion
    }
}
