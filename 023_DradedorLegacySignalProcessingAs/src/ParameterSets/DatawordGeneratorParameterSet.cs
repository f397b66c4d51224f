using System;
using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Class to represent the DWGENS parameter set.
    /// </summary>
    /// <remarks>
    /// The parameter set consists of the static data word followed by sixty-four 3 bit values and
    /// the parts below.
    /// 
    /// Part 1:  Sixteen 2 bit reference current range values shadowing the range used in the
    /// Static Data Word.
    /// 
    /// Part 2:  Sixteen parity bits, one for each reference current range from part 1.
    /// 
    /// Part 3:  The power saving mode, the data telemetry protocol and whether to have leading
    /// zeros in telemetry frames, followed by four further bits.
    /// </remarks>
    internal class DatawordGeneratorParameterSet : Banks.Bank
    {

        #region Properties
        /// <summary>
        /// Produce the same data as the implant 
        /// </summary>
        public readonly StaticDataWordBank StaticDataWord;
        /// <summary>
        /// Sixty-four 3-bit values, 192 bits, placed directly after the static data word.
        /// </summary>
        public readonly UnsignedIntField[] StaticDataWordE = new UnsignedIntField[4 * 16];
        public IntFieldIndexerRef ReferenceCurrentRange { get; set; }
        private readonly UnsignedIntField[] ref_2Ug2;
        internal readonly ParityBit[] ReferenceCurrentRangeParity;
        public readonly UnsignedIntField PowerSaveMode;
        public readonly UnsignedIntField DataProtocol;
        public readonly BoolField EnableLeadingZeros;
        #endregion
        #region Class Constructors

        public DatawordGeneratorParameterSet(Banks.Bank parent)
            : base(parent)
        {
            // Sixteen reference current range groups, one per range entry in the static data word.
            int i, RefCurrGrps = 2 * 8;
            StaticDataWord = new StaticDataWordBank(this);
            for (i = 0; i < 64; i++)
                StaticDataWordE[i] = new UnsignedIntField(this, 3);
            ReferenceCurrentRange = new IntFieldIndexerRef(this);
            // Define the fields (not the values) for the 16 2-bit Reference Current Range fields
            int sizeInBits = SizeInBits(); // Fields (parameters) allocated up to this point
            ref_2Ug2 = new UnsignedIntField[RefCurrGrps];
            for (i = 0; i < RefCurrGrps; i++) ref_2Ug2[i] = new UnsignedIntField(this, 2);
            ReferenceCurrentRangeParity = new ParityBit[RefCurrGrps];
            for (i = 0; i < RefCurrGrps; i++)
                ReferenceCurrentRangeParity[i] = new ParityBit(this, true, new int[2] { sizeInBits + i * 2, 2 });
            PowerSaveMode = new UnsignedIntField(this, 8);
            DataProtocol = new UnsignedIntField(this, 3);
            EnableLeadingZeros = new BoolField(this, false);
            // Pads the set with four trailing bits after the leading-zero flag, matching the four
            // further bits in part 3.
            IncreaseSize(4);
        }
        #endregion

        #region Indexer classes

        /// <summary>
        /// Keeps the local range copy and the static data word's range in step; writing through
        /// this indexer is what keeps the two copies equal.
        /// </summary>
        public class IntFieldIndexerRef
        {
            private readonly DatawordGeneratorParameterSet parent;
            internal IntFieldIndexerRef(DatawordGeneratorParameterSet dwgenPs)
            {
                parent = dwgenPs;
            }
            public int this[int i]
            {
                get { return parent.ref_2Ug2[i].Get(); }
                set
                {
                    // The same value goes to both copies; setting either field directly leaves the
                    // two out of step.
                    parent.ref_2Ug2[i].Set(value);
                    parent.StaticDataWord.ReferenceCurrentRange[i].Set(value);
                }
            }
            public int Length => parent.ref_2Ug2.Length;
        }
        #endregion
    }
}
