using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using System;
using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Class to represent the Static Data Word parameter set.
    /// </summary>
    public class StaticDataWordBank : Bank
    {
        #region Properties

        /// <summary>
        /// The Id or name of the implant.
        /// </summary>
        public readonly UnsignedIntField ImplantId;

        /// <summary>
        /// The reference current ranges for the implant.
        /// </summary>
        internal readonly UnsignedIntField[] ReferenceCurrentRange;

        private StmImplantOperationMode implantOperationMode;
        public StmImplantOperationMode ImplantOperationMode
        {
            private get { return implantOperationMode; }
            set
            {
                int i = (int)value;
                // Accepts 0 through the largest defined enum value, so a gap in the enum's values
                // would still be let through.
                if (i < 0 || i > (int)Enum.GetValues(typeof(StmImplantOperationMode)).Cast<StmImplantOperationMode>().Max())
                {
                    throw new ArgumentOutOfRangeException("ImplantOperationMode", "ImplantOperationMode out of range: " + value);
                }
                implantOperationMode = value;
            }
        }

        private StmInterPhaseGap interPhaseGap;
        public StmInterPhaseGap InterPhaseGap
        {
            private get { return interPhaseGap; }
            set
            {
                int i = (int)value;
                if (i < 0 || i > (int)Enum.GetValues(typeof(StmInterPhaseGap)).Cast<StmInterPhaseGap>().Max())
                {
                    throw new ArgumentOutOfRangeException("InterPhaseGap", "InterPhaseGap out of range: " + value);
                }
                interPhaseGap = value;
            }
        }

        /// <summary>
        /// Static duration.
        /// </summary>
        public readonly UnsignedIntField StaticDuration;

        private StmDatawordProtocol datawordProtocol;
        public StmDatawordProtocol DatawordProtocol
        {
            private get { return datawordProtocol; }
            set
            {
                int i = (int)value;
                if (i < 0 || i > (int)Enum.GetValues(typeof(StmDatawordProtocol)).Cast<StmDatawordProtocol>().Max())
                {
                    throw new ArgumentOutOfRangeException("DatawordProtocol", "DatawordProtocol out of range: " + value);
                }
                datawordProtocol = value;
            }
        }

        /// <summary>
        /// Checksum of the data word parameter set.
        /// </summary>
        /// <remarks>
        /// The value is a CRC8 computed over the data word when the Dp40PlusPlus protocol is used.
        /// </remarks>
        internal readonly UnsignedIntField Checksum;

        // Crc8 offsets corresponding to ASP parameter sets.
        readonly byte[,] crcOffsets = new byte[2, 4] { 
                                                            { 136, 23, 11, 29}, 
                                                            { 228, 232, 244, 226}
                                                          };

        #endregion
        #region Class Constructors

        public StaticDataWordBank(Bank parent) : base(parent)
        {
            // Define the fields (not the values) for the static data word fields
            ImplantId = new UnsignedIntField(this, 0x10);
            // Sixteen 2-bit ranges follow the 16-bit implant id; the layout and order must match
            // the generator's local copies.
            ReferenceCurrentRange = UnsignedIntField.CreateArray(this, 0x10, 2);
            StaticDuration = new UnsignedIntField(this, 8);
            // The checksum is the last byte, after 16 + 32 + 8 = 56 data bits, i.e. the seven
            // bytes hashed below.
            Checksum = new UnsignedIntField(this, 8);
        }
        #endregion

        #region Method(s)
        /// <summary>
        /// Method to be called prior to encoding a parameter set.
        /// It computes the checksum for the Dp40PlusPlus protocol and clears all bits otherwise.
        /// </summary>
        protected override void PreImageGet()
        {
            if (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus)
            {
                // The CRC start value depends on operation mode (row, 0 or 1) and inter-phase gap
                // (column, 0 to 3); any other mode value falls outside the table and throws.
                Crc8 crcCalc = new Crc8((uint)crcOffsets[(int)ImplantOperationMode, (int)InterPhaseGap]);
                ByteArrayInterpreter bai = new ByteArrayInterpreter(this, true);
                byte[] lengthArray = bai.Get();

                // Only the first seven bytes are hashed so the checksum byte itself is left out.
                byte[] checksumArray = crcCalc.ComputeHash(lengthArray, 0, 7);
                byte checksum = checksumArray[0];
                Checksum.Set(checksum);
            }
            else
            {
                // For any other protocol the whole word, id and ranges included, is cleared to
                // zero bits before encoding.
                SetBits(new System.Collections.BitArray(SizeInBits()));
            }
        }
        #endregion
    }
}
