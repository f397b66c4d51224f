/*
 * Holds a static data word made of an implant ID, reference current ranges, a pulse phase duration
 * and a checksum byte, plus three enum settings kept outside the fields. Before an image is taken,
 * PreImageGet acts on DatawordProtocol. For Dp40PlusPlus it fills Checksum with a CRC-8 over the
 * first seven image bytes, seeded from a table entry picked by operation mode and inter-phase gap.
 * For any other protocol it clears every bit.
 */
using System;
using System.Collections;
using System.Linq;
using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using Dradedor.SignalProcessing.Asp2.Banks.Interpreter;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.Utility;

// ReSharper disable InconsistentNaming

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    public class StaticDataWordBank : Bank
    {
        internal readonly UnsignedIntField ImplantId;

        internal readonly UnsignedIntField[] ReferenceCurrentRanges;

        internal readonly UnsignedIntField PulsePhaseDuration;

        internal readonly UnsignedIntField Checksum;

        private StmImplantOperationMode implantOperationMode;
        /// <summary>
        /// The getter is private, so the property is write-only from outside. The setter casts to
        /// int and rejects values below zero or above the largest defined member, so a value inside
        /// that range that names no member still passes.
        /// </summary>
        internal StmImplantOperationMode ImplantOperationMode
        {
            private get { return implantOperationMode; }
            set
            {
                int value_int = (int)value;
                if (value_int < 0 || value_int > (int)Enum.GetValues(typeof(StmImplantOperationMode)).Cast<StmImplantOperationMode>().Max())
                    throw new ArgumentOutOfRangeException("ImplantOperationMode", "ImplantOperationMode out of range: " + value);
                implantOperationMode = value;
            }
        }

        private StmInterPhaseGap interPhaseGap;
        internal StmInterPhaseGap InterPhaseGap
        {
            private get{
                return interPhaseGap;
            }
            set
            {
                int value_int = (int)value;
                if (value_int < 0 || value_int > (int)Enum.GetValues(typeof(StmInterPhaseGap)).Cast<StmInterPhaseGap>().Max())
                    throw new ArgumentOutOfRangeException("InterPhaseGap", "InterPhaseGap out of range: " + value);
                interPhaseGap = value;
            }
        }

        private StmDatawordProtocol datawordProtocol;
        internal StmDatawordProtocol DatawordProtocol {
            private get{
                return datawordProtocol;
            }
            set
            {
                int value_int = (int)value;
                if (value_int < 0 || value_int > (int)Enum.GetValues(typeof(StmDatawordProtocol)).Cast<StmDatawordProtocol>().Max())
                    throw new ArgumentOutOfRangeException("DatawordProtocol", "DatawordProtocol out of range: " + value);
                datawordProtocol = value;
            }
        }

        /// <summary>
        /// Indexed as [ImplantOperationMode, InterPhaseGap] in PreImageGet, so mode values must
        /// stay below 2 and gap values below 4.
        /// </summary>
        private readonly byte[,] crcOffsets = new byte[2, 4] { { 0x88, 0x17, 0x0B, 0x1D }, { 0xE4, 0xE8, 0xF4, 0xE2 } };

        #region public

        /// <summary>
        /// Every ReferenceCurrentRanges entry gets the same currentRange value. The three enums are
        /// fixed to Dp40PlusPlus, Sequential and Ipg2_1, so PreImageGet takes the CRC path.
        /// </summary>
        public StaticDataWordBank (UInt16 implantId, int currentRange, int pulsePhaseDuration) : this(null)
        {
            DatawordProtocol = StmDatawordProtocol.Dp40PlusPlus;

            ImplantId.Set(implantId);
		    foreach(var currentRangeField in ReferenceCurrentRanges) {
                currentRangeField.Set(currentRange);
            }
            PulsePhaseDuration.Set(pulsePhaseDuration);
            ImplantOperationMode = StmImplantOperationMode.Sequential;
            InterPhaseGap = StmInterPhaseGap.Ipg2_1;
        }

        #endregion

        #region private

        internal StaticDataWordBank(Bank parent) : base(parent)
        {
            ImplantId = new UnsignedIntField(this, 16);
            ReferenceCurrentRanges = UnsignedIntField.CreateArray(this, 16, 2);
            PulsePhaseDuration = new UnsignedIntField(this, 8);
            Checksum = new UnsignedIntField(this, 8);
        }

        protected override void PreImageGet()
        {
            if (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus)
            {
                // The enum values index the offset table directly. The CRC covers bytes 0 to 6 of
                // the byte view of this bank, and its first result byte becomes Checksum.
                Crc8 crc = new Crc8(7, crcOffsets[(int)ImplantOperationMode, (int)InterPhaseGap], true);
                ByteArrayInterpreter dp40PlusPlus = new ByteArrayInterpreter(this, true);
                byte value = crc.Compute(dp40PlusPlus.Get(), 0, 7)[0];
                Checksum.Set(value);
            }
            else
            {
                // A fresh BitArray of SizeInBits() entries is all false, so this sets every bit of
                // the bank, checksum included, to zero.
                SetBits(new BitArray(SizeInBits()));
            }
        }

        public override string ToString()
{
            // The CreateImage(true) bytes are written as two uppercase hex digits joined by comma
            // and space, so 0x0A and 0xFF give "0A, FF".
            string asp2DataWord = string.Join(", ", CreateImage(true)
                .Select(b => $"{b:X2}"));
            return asp2DataWord;
        }

        #endregion
    }
}
