using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;
using Dradedor.Core.Hardware.Processors.Banks.Interpreter;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    /// <summary>The STM dataword generator parameter set register bank.</summary>
    internal class DatawordGeneratorParameterSet : Bank
    {
        /// <summary>The static dataword.</summary>
        public readonly StaticDataWordBank StaticDataWord;
        /// <summary>The static dataword E values.</summary>
        public readonly UnsignedIntField[] StaticDataWordE;
        /// <summary>The reference current range</summary>
        public IntFieldIndexerRef ReferenceCurrentRange { get; set; }
        private readonly UnsignedIntField[] referenceCurrentRangeFields; // Reference current range

        /// <summary>The parity bits for the reference current range.</summary>
        internal readonly ParityBit[] ReferenceCurrentRangeParity;

        /// <summary>When in low power mode, this register sets power savings.</summary>
        public readonly UnsignedIntField PowerSaveMode;

        /// <summary>The data protocols DP40++ means support static dataword</summary>
        public readonly UnsignedIntField DataProtocol;

        /// <summary>Enables delivery of leading zeros in case of a DC offset pulse pair.</summary>
        public readonly BoolField EnableLeadingZeros;

        /// <summary>Initializes a new instance of the <see cref="DatawordGeneratorParameterSet"/> class.</summary>
        /// <param name="parent">The parent scope of this bank.</param>
        public DatawordGeneratorParameterSet(Bank parent) : base(parent)
        {
            int i;
            int rcRanges = 16; // Reference current range

            StaticDataWord = new StaticDataWordBank(this);
            StaticDataWordE = new UnsignedIntField[64];
            for (i = 0; i < 64; i++)
            {
                StaticDataWordE[i] = new UnsignedIntField(this, 3, 0);
            }
            ReferenceCurrentRange = new IntFieldIndexerRef(this);

            // The offset is read before the range fields are added, so it marks the bit where the
            // first two-bit range field starts.
            int rcOffset = SizeInBits();
            referenceCurrentRangeFields = new UnsignedIntField[rcRanges];
            for (i = 0; i < rcRanges; i++)
            {
                referenceCurrentRangeFields[i] = new UnsignedIntField(this, 2, 0);
            }
            ReferenceCurrentRangeParity = new ParityBit[rcRanges];
            for (i = 0; i < rcRanges; i++)
            {
                // Each parity bit covers the two bits of one range field, so entry i starts at
                // rcOffset + i * 2; with 16 ranges they span 32 bits.
                ReferenceCurrentRangeParity[i] = new ParityBit(this, true, rcOffset + i * 2, 2);
            }
            PowerSaveMode = new UnsignedIntField(this, 8, 0);
            DataProtocol = new UnsignedIntField(this, 3, 0);
            EnableLeadingZeros = new BoolField(this, false);
            // Adds four bits after the other fields so that the bank size comes out as a whole
            // number of 32-bit words.
            this.IncreaseSize(4); // So all 32-bit words are filled
        }

        /// <summary>Defines an Indexer so that you can work with no coding of the arrays.</summary>
        public class IntFieldIndexerRef
        {
            private readonly DatawordGeneratorParameterSet parent;

            /// <summary>Initializes a new instance of the <see cref="IntFieldIndexerRef"/> class.</summary>
            /// <param name="dwgenPs">The this P.</param>
            internal IntFieldIndexerRef(DatawordGeneratorParameterSet dwgenPs)
            {
                parent = dwgenPs;
            }

            /// <summary>Access a single one of these like a fixed int array.</summary>
            /// <param name="i">index input.</param>
            /// <returns>value of the one indexed.</returns>
            public int this[int i]
            {
                // Reads come only from this bank's own fields; the copy held in the static
                // dataword is never read back here.
                get => parent.referenceCurrentRangeFields[i].Get();
                set
                {
                    // Writing through the indexer keeps this bank and the static dataword in step.
                    // Writing referenceCurrentRangeFields directly leaves the static dataword's
                    // copy stale.
                    parent.referenceCurrentRangeFields[i].Set(value);
                    parent.StaticDataWord.ReferenceCurrentRange[i].Set(value);
                }
            }

            /// <summary>Gets the length of the array.</summary>
            /// <value>The length.</value>
            public int Length => parent.referenceCurrentRangeFields.Length;
        }
    }

    /// <summary>The STM static data word bank.</summary>
    public class StaticDataWordBank : Bank
    {
        /// <summary>The static DataWord ImplantId field.</summary>
        public readonly UnsignedIntField ImplantId;

        /// <summary>The Reference Current range array.</summary>
        internal readonly UnsignedIntField[] ReferenceCurrentRange;

        /// <summary>The static DataWord duration field.</summary>
        public readonly UnsignedIntField StaticDuration;

        /// <summary>The static DataWord checksum byte.</summary>
        internal readonly UnsignedIntField Checksum;

        private StmImplantOperationMode implantOperationMode;
        private StmInterPhaseGap interPhaseGap;
        private StmDatawordProtocol datawordProtocol;

        /// <summary>
        /// The CRC start value is chosen from this table. The row is given by ImplantOperationMode
        /// and the column by InterPhaseGap, so with two rows and four columns those enum values
        /// must stay within 0..1 and 0..3.
        /// </summary>
        private readonly byte[,] crcOffsets = { { 0x88, 0x17, 0x0B, 0x1D }, { 0xE4, 0xE8, 0xF4, 0xE2 } };

        /// <summary>The mode of operation for the implant.</summary>
        public StmImplantOperationMode ImplantOperationMode
        {
            private get => implantOperationMode;
            set
            {
                // Only negatives and values above the largest defined member are rejected. An
                // undefined value inside that range is still accepted.
                if ((int)value < 0 || (int)value > Enum.GetValues(typeof(StmImplantOperationMode)).Cast<StmImplantOperationMode>().Cast<int>().Max())
                {
                    throw new ArgumentOutOfRangeException(nameof(ImplantOperationMode), "ImplantOperationMode out of range: " + value);
                }
                implantOperationMode = value;
            }
        }

        /// <summary>The Inter phase gap.</summary>
        public StmInterPhaseGap InterPhaseGap
        {
            private get => interPhaseGap;
            set
            {
                if ((int)value < 0 || (int)value > Enum.GetValues(typeof(StmInterPhaseGap)).Cast<StmInterPhaseGap>().Cast<int>().Max())
                {
                    throw new ArgumentOutOfRangeException(nameof(InterPhaseGap), "InterPhaseGap out of range: " + value);
                }
                interPhaseGap = value;
            }
        }

        /// <summary>The Data protocol.</summary>
        public StmDatawordProtocol DatawordProtocol
        {
            private get => datawordProtocol;
            set
            {
                if ((int)value < 0 || (int)value > Enum.GetValues(typeof(StmDatawordProtocol)).Cast<StmDatawordProtocol>().Cast<int>().Max())
                {
                    throw new ArgumentOutOfRangeException(nameof(DatawordProtocol), "DatawordProtocol out of range: " + value);
                }
                datawordProtocol = value;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="StaticDataWordBank"/> class.</summary>
        /// <param name="parent">The parent scope of this bank.</param>
        public StaticDataWordBank(Bank parent) : base(parent)
        {
            // The field order fixes the byte layout that the checksum is computed over: 16-bit id,
            // sixteen 2-bit ranges, 8-bit duration, then the checksum byte last.
            ImplantId = new UnsignedIntField(this, 16, 0);
            ReferenceCurrentRange = this.CreateUnsignedIntFieldArray(16, 2, 0);
            StaticDuration = new UnsignedIntField(this, 8, 0);
            Checksum = new UnsignedIntField(this, 8, 0);
        }

        /// <summary>Pre image get method override.</summary>
        protected override void PreImageGet()
        {
            // Only DP40++ carries a static dataword. For every other protocol the whole bank,
            // checksum included, is cleared to zero bits before the image is read.
            if (DatawordProtocol == StmDatawordProtocol.Dp40PlusPlus)
            {
                var crc = new Crc8(crcOffsets[(int)ImplantOperationMode, (int)InterPhaseGap]);
                var bai = new ByteArrayInterpreter(this, true);
                // The hash covers the first seven bytes: 2 of id, 4 of ranges and 1 of duration.
                // The checksum byte itself is left out.
                var disp = crc.ComputeHash(bai.Get(), 0, 7);
                Checksum.Set(disp[0]);
                return;
            }
            SetBits(new BitArray(SizeInBits()));
        }
    }
}
