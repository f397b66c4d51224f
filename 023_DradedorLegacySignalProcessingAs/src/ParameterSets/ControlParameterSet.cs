/*
 * Lays out the control parameters as a fixed bit map inside a Bank. The constructor appends each
 * field to the bank in turn, so the order of statements in the constructor sets every field's bit
 * offset, not the order of the declarations above. SizeInBits() is read at several points to
 * record where an array starts, and IncreaseSize() inserts unnamed padding bits. Parity bits are
 * built from lists of bit offset and width pairs computed from those recorded offsets. Several of
 * them are created at the end, once every range they cover exists.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
{
    class ControlParameterSet : Banks.Bank
    {
        private const int sequenceRamLength = 192;
        private const int distanceLength = 16;
        private const int durationLength = 12;
        private const int maplawLookupTableLength = 128;
        /// <summary>
        /// Per-channel count used by the Maplaw, FbAdd and CsssCacheEn arrays; several other arrays
        /// in the constructor use the literal 12 instead.
        /// </summary>
        private const int numberOfChannels = 12;
        private const int inhibTtLength = 16;
        private const int inhibPpLength = 60;
        private const int inhibPpParityBitsLength = 12;
        private const int cicLeftRightLength = 11;
        private const int cicCenterLength = 41;
        private const int csssWeightLength = 8;

        public readonly UnsignedIntField PatGen;
        public readonly UnsignedIntField[] MaplawLookupTable;
        public readonly UnsignedIntField[] MaplawSec2_OffsetX;
        public readonly UnsignedIntField[] MaplawSec3_OffsetX;
        public readonly UnsignedIntField[] MaplawSec4_OffsetX;
        public readonly UnsignedIntField[] MaplawSec5_OffsetX;

        public readonly UnsignedIntField[] MaplawSec2_K1E;
        public readonly UnsignedIntField[] MaplawSec2_K1M;
        public readonly UnsignedIntField[] MaplawSec2_K2E;
        public readonly UnsignedIntField[] MaplawSec2_K2M;
        public readonly UnsignedIntField[] MaplawSec2_MaxY;

        public readonly UnsignedIntField[] MaplawSec3_SlopeE;
        public readonly UnsignedIntField[] MaplawSec3_SlopeM;

        public readonly UnsignedIntField[] MaplawSec4_K1E;
        public readonly UnsignedIntField[] MaplawSec4_K1M;
        public readonly UnsignedIntField[] MaplawSec4_K2E;
        public readonly UnsignedIntField[] MaplawSec4_K2M;
        public readonly UnsignedIntField[] MaplawSec4_OffsetY;
        public readonly UnsignedIntField VolMode;


        public readonly ParityBit[] ParitySlope;
        public readonly UnsignedIntField[] PssSlope;

        public readonly ParityBit[] ParityShift;
        public readonly UnsignedIntField[] PssShift;


        public readonly UnsignedIntField[] SequenceRam;

        public readonly UnsignedIntField[] Distance;
        public readonly UnsignedIntField[] Duration;

        public readonly ParityBit[] DistDurParity;


        public readonly BoolField EnZeroProfile;
        public readonly UnsignedIntField PrefereLf;
        public readonly UnsignedIntField SelIn;

        public readonly UnsignedIntField[][] CsssCoeff;
        public readonly BoolField[] CsssCacheEn;
        public readonly UnsignedIntField[] CicLeft;
        public readonly UnsignedIntField[] CicCenter;
        public readonly UnsignedIntField[] CicRight;
        public readonly UnsignedIntField CicTime;

        public readonly BoolField InhibEn;
        public readonly UnsignedIntField[] InhibTt;
        public readonly ParityBit[] InhibTtParity;
        public readonly UnsignedIntField[] InhibPp;
        public readonly ParityBit[] InhibPpParity;

        public readonly UnsignedIntField[] DpDistance;
        public readonly UnsignedIntField[] DpRepetition;
        public readonly UnsignedIntField DpMode;
        public readonly UnsignedIntField DpGatingConditionProfile;

        public readonly UnsignedIntField[] FbAdd;
        public readonly UnsignedIntField VcN;
        public readonly UnsignedIntField[] VcAlpha;
        public readonly UnsignedIntField[] VcFirstElectrode;
        public readonly UnsignedIntField[] VcSecondElectrode;
        public readonly ParityBit[] VcElectrodeParity;

        public readonly UnsignedIntField TrigRamAdd;
        public readonly UnsignedIntField TrigMode;
        public readonly UnsignedIntField TrigAdd;

        public readonly BoolField Softstart;

        public readonly BoolField AcsEn;
        public readonly UnsignedIntField AcsDs;
        public readonly UnsignedIntField[] AcsElAdd;
        public readonly BoolField AcsAlaw;
        public readonly UnsignedIntField NumberA;
        public readonly UnsignedIntField NumberB;

        /// <summary>
        /// Widths passed to the fields are in bits, which is how the offset arithmetic on
        /// SizeInBits() below treats them.
        /// </summary>
        public ControlParameterSet(Bank parent) : base(parent)
        {
            // Created before every other field here: 192 entries of 4 bits, 768 bits in all.
            SequenceRam = UnsignedIntField.CreateArray(this, sequenceRamLength, 4);

            // Offset recorded just before Distance, so DistDurParity can find Distance[i] at
            // distDurStart + 8*i.
            int distDurStart = SizeInBits();
            Distance = UnsignedIntField.CreateArray(this, distanceLength, 8);
            // Width of the Distance block as measured (16 x 8 = 128 bits if nothing else is
            // added). Duration is created directly after it, so distDurStart + distDurDif is where
            // Duration begins.
            int distDurDif = SizeInBits() - distDurStart;

            Duration = UnsignedIntField.CreateArray(this, durationLength, 8);
            MaplawLookupTable = UnsignedIntField.CreateArray(this, maplawLookupTableLength, 8);
            MaplawSec2_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8);
            MaplawSec3_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8);
            MaplawSec4_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8);
            MaplawSec5_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8);

            // Each channel's K1E (5 bits) and K1M (11 bits, the value of cicLeftRightLength) are
            // created in turn, giving 16 bits per channel in channel order. The CreateArray calls
            // above instead place one whole array after another.
            MaplawSec2_K1E = new UnsignedIntField[numberOfChannels];
            MaplawSec2_K1M = new UnsignedIntField[numberOfChannels];
            for (int j = 0; j < numberOfChannels; j++)
            {
                MaplawSec2_K1E[j] = new UnsignedIntField(this, 5);
                MaplawSec2_K1M[j] = new UnsignedIntField(this, cicLeftRightLength);
            }

            MaplawSec2_K2E = new UnsignedIntField[numberOfChannels];
            MaplawSec2_K2M = new UnsignedIntField[numberOfChannels];
            for (int j = 0; j < numberOfChannels; j++)
            {
                // Three padding bits plus K2E (4) and K2M (9) make each channel's entry 16 bits,
                // the same width as the K1 pair.
                IncreaseSize(3);
                MaplawSec2_K2E[j] = new UnsignedIntField(this, 4);
                MaplawSec2_K2M[j] = new UnsignedIntField(this, 9);
            }

            MaplawSec2_MaxY = UnsignedIntField.CreateArray(this, numberOfChannels, 8);


            MaplawSec3_SlopeE = new UnsignedIntField[numberOfChannels];
            MaplawSec3_SlopeM = new UnsignedIntField[numberOfChannels];
            // SlopeE (4 bits) and SlopeM (8 bits) alternate per channel, 12 bits for each channel.
            for (int j = 0; j < numberOfChannels; j++)
            {
                MaplawSec3_SlopeE[j] = new UnsignedIntField(this, 4);
                MaplawSec3_SlopeM[j] = new UnsignedIntField(this, 8);
            }


            // Same 5 + 11 bit interleaving as MaplawSec2_K1E and MaplawSec2_K1M.
            MaplawSec4_K1E = new UnsignedIntField[numberOfChannels];
            MaplawSec4_K1M = new UnsignedIntField[numberOfChannels];
            for (int j = 0; j < numberOfChannels; j++)
            {
                MaplawSec4_K1E[j] = new UnsignedIntField(this, 5);
                MaplawSec4_K1M[j] = new UnsignedIntField(this, cicLeftRightLength);
            }

            MaplawSec4_K2E = new UnsignedIntField[numberOfChannels];
            MaplawSec4_K2M = new UnsignedIntField[numberOfChannels];
            for (int j = 0; j < numberOfChannels; j++)
            {
                // Same 3-bit padding as the Sec2 K2 loop, keeping each channel at 16 bits.
                IncreaseSize(3);
                MaplawSec4_K2E[j] = new UnsignedIntField(this, 4);
                MaplawSec4_K2M[j] = new UnsignedIntField(this, 9);
            }
            MaplawSec4_OffsetY = UnsignedIntField.CreateArray(this, numberOfChannels, 8);


            ParitySlope = new ParityBit[12];
            PssSlope = new UnsignedIntField[12];
            for (int i = 0; i < 12; i++)
            {
                // The parity bit is placed before its field. Its range starts one past the current
                // size, which is where the 7-bit PssSlope[i] created next begins if the parity bit
                // takes a single bit.
                ParitySlope[i] = new ParityBit(this, true, new [] { SizeInBits()+1, 7 });
                PssSlope[i] = new UnsignedIntField(this, 7);
            }

            ParityShift = new ParityBit[12];
            PssShift = new UnsignedIntField[12];
            for (int i = 0; i < 12; i++)
            {
                // Same arrangement as ParitySlope: the parity bit, then the 7-bit PssShift[i] its
                // range points at.
                ParityShift[i] = new ParityBit(this, true, new[] { SizeInBits()+1, 7 });
                PssShift[i] = new UnsignedIntField(this, 7);
            }



            // Start offset kept for InhibTtParity, which is built near the end of the constructor.
            int InhibTtStart = SizeInBits();
            InhibTt = UnsignedIntField.CreateArray(this, inhibTtLength, 8);
            int InhibTtEnd = SizeInBits();

            // InhibPp is created directly after InhibTt, so its start equals InhibTt's end.
            int InhibPpStart = InhibTtEnd;
            InhibPp = UnsignedIntField.CreateArray(this, inhibPpLength, 8);

            CicLeft = UnsignedIntField.CreateArray(this, cicLeftRightLength, 12);
            // Four padding bits after the 11 twelve-bit CicLeft values (132 bits) bring the block
            // to 136, a multiple of 8. CicCenter's 492 bits likewise become 496, and CicRight also
            // ends at 136.
            IncreaseSize(4);
            CicCenter = UnsignedIntField.CreateArray(this, cicCenterLength, 12);
            IncreaseSize(4);
            CicRight = UnsignedIntField.CreateArray(this, cicLeftRightLength, 12);
            IncreaseSize(4);
            FbAdd = UnsignedIntField.CreateArray(this, numberOfChannels, 4);

            // Twelve rows of eight 4-bit coefficients, allocated row by row, so row i directly
            // follows row i-1 in the layout.
            CsssCoeff = new UnsignedIntField[12][];
            for (int i = 0; i < 12; i++)
                CsssCoeff[i] = UnsignedIntField.CreateArray(this, csssWeightLength, 4);

            DpDistance = UnsignedIntField.CreateArray(this, 12, 8);
            DpRepetition = UnsignedIntField.CreateArray(this, 12, 4);


            NumberA = new UnsignedIntField(this, 16);
            NumberB = new UnsignedIntField(this, 16);

            CicTime = new UnsignedIntField(this, 5);

            Softstart = new BoolField(this, false);
            EnZeroProfile = new BoolField(this, false);

            InhibEn = new BoolField(this, false);

            CsssCacheEn = BoolField.CreateArray(this, numberOfChannels, false);

            PrefereLf = new UnsignedIntField(this, 4);

            // Two-bit selectors, each holding a value from 0 to 3.
            PatGen = new UnsignedIntField(this, 2);
            VolMode = new UnsignedIntField(this, 2);
            SelIn = new UnsignedIntField(this, 2);
            DpMode = new UnsignedIntField(this, 2);

            DpGatingConditionProfile = new UnsignedIntField(this, 12);


            AcsEn = new BoolField(this, false);
            AcsDs = new UnsignedIntField(this, 3);
            // Two addresses of 4 bits each.
            AcsElAdd = UnsignedIntField.CreateArray(this, 2, 4);

            VcAlpha = UnsignedIntField.CreateArray(this, 12, 4);

            // Start of VcFirstElectrode. Its end is also the start of VcSecondElectrode, because
            // nothing is created between them.
            int VcElectrodesStart = SizeInBits();
            VcFirstElectrode = UnsignedIntField.CreateArray(this, 12, 4);
            int VcElectrodesEnd = SizeInBits();
            VcSecondElectrode = UnsignedIntField.CreateArray(this, 12, 4);
            // Parity i spans VcFirstElectrode[i] and VcSecondElectrode[i]. For i = 2 the ranges
            // start at VcElectrodesStart + 8 and VcElectrodesEnd + 8, each 4 bits wide.
            VcElectrodeParity = new ParityBit[12];
            for (int i = 0; i < 12; i++)
                VcElectrodeParity[i] = new ParityBit(this, true, new int[] { VcElectrodesStart + 4 * i, 4, VcElectrodesEnd + 4 * i, 4 });

            VcN = new UnsignedIntField(this, 4);

            AcsAlaw = new BoolField(this, false);
            TrigRamAdd = new UnsignedIntField(this, 7);
            TrigMode = new UnsignedIntField(this, 4, 15);
            TrigAdd = new UnsignedIntField(this, 4);


            // There is one parity per Distance entry. The first 12 also cover the Duration entry
            // with the same index, and the last 4 cover Distance alone because Duration has only
            // 12 entries. For i = 3 the ranges start at distDurStart + 24 and distDurStart +
            // distDurDif + 24.
            DistDurParity = new ParityBit[distanceLength];
            for (int i = 0; i < distanceLength; i++)
            {
                if (i < durationLength)
                    DistDurParity[i] = new ParityBit(this, true, new int[] { distDurStart + 8 * i, 8, (distDurStart + distDurDif) + 8 * i, 8 });
                else
                    DistDurParity[i] = new ParityBit(this, true, new int[] { distDurStart + 8 * i, 8 });
            }


            // One parity per InhibTt entry, each over the 8 bits starting at InhibTtStart + 8*i.
            InhibTtParity = new ParityBit[inhibTtLength];
            for (int i = 0; i < inhibTtLength; i++)
                InhibTtParity[i] = new ParityBit(this, true, new int[] { InhibTtStart + 8 * i, 8 });

            IncreaseSize(4);

            InhibPpParity = new ParityBit[inhibPpLength];
            for (int i = 0; i < 12; i++)
                InhibPpParity[i] = new ParityBit(this, true, new int[] { InhibPpStart + 0, 0 });


        }
    }

}
