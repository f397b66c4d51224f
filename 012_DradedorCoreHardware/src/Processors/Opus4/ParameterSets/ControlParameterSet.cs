/*
 * Builds the layout of one control parameter block inside a parent Bank by creating every field in
 * a fixed order, so that order sets each field's bit position. Plain values are appended as single
 * fields or arrays, IncreaseSize inserts spare bits, and SizeInBits is read at chosen points to
 * record where a group begins. Parity fields are created either just before the 7-bit value they
 * cover or after the whole group, pointing back at recorded offsets. Moving, resizing or inserting
 * any field therefore shifts every later position and can misalign the parity ranges.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    internal class ControlParameterSet : Bank
    {
        private const int sequenceRamLength = 192;
        private const int distanceLength = 16;
        private const int durationLength = 12;
        private const int maplawLookupTableLength = 128;
        /// <summary>
        /// Twelve per-channel entries. It also sets how many DistDurParity entries cover a Duration
        /// value as well as a Distance value.
        /// </summary>
        private const int numberOfChannels = 12;
        private const int inhibTtLength = 16;
        private const int inhibPpLength = 60;
        private const int inhibPpParityBitsLength = 12;
        /// <summary>
        /// Serves both as the element count of CicLeft and CicRight and as the 11-bit width of
        /// MaplawSec2_K1M and MaplawSec4_K1M, so changing it alters both layouts.
        /// </summary>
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
        public readonly UnsignedIntField[] Distance, Duration;
        public readonly ParityBit[] DistDurParity;
        public readonly BoolField EnZeroProfile;
        public readonly UnsignedIntField PrefereLf;
        public readonly UnsignedIntField SelIn;
        /// <summary>
        /// Indexed as [channel][weight]: twelve channels, each with eight 4-bit coefficients.
        /// </summary>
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
        public readonly UnsignedIntField NumberA, NumberB;

        public ControlParameterSet(Bank parent) : base(parent)
        {
            // 192 × 4 = 768 bits, created first, so every offset recorded later in this
            // constructor lies after them.
            SequenceRam = CreateUnsignedIntFieldArray(sequenceRamLength, 4);


            // Offset where Distance begins. DistDurParity later finds Distance[i] at
            // prefereLfStart + 8 × i.
            int prefereLfStart = SizeInBits();
            Distance = CreateUnsignedIntFieldArray(distanceLength, 8);
            // Read right after the 16 × 8 = 128 Distance bits, so this is where Duration begins.
            // DistDurParity reads Duration[i] at prefereLfStop + 8 × i.
            int prefereLfStop = SizeInBits();
            Duration = CreateUnsignedIntFieldArray(durationLength, 8);


            MaplawLookupTable = CreateUnsignedIntFieldArray(maplawLookupTableLength, 8);
            MaplawSec2_OffsetX = CreateUnsignedIntFieldArray(numberOfChannels, 8);
            MaplawSec3_OffsetX = CreateUnsignedIntFieldArray(numberOfChannels, 8);
            MaplawSec4_OffsetX = CreateUnsignedIntFieldArray(numberOfChannels, 8);
            MaplawSec5_OffsetX = CreateUnsignedIntFieldArray(numberOfChannels, 8);

            MaplawSec2_K1E = new UnsignedIntField[numberOfChannels];
            MaplawSec2_K1M = new UnsignedIntField[numberOfChannels];
            // Each channel gets a 5-bit K1E followed directly by an 11-bit K1M, 16 bits per
            // channel, interleaved rather than stored as two separate runs.
            for (int i = 0; i < numberOfChannels; i++)
            {
                MaplawSec2_K1E[i] = new UnsignedIntField(this, 5);
                MaplawSec2_K1M[i] = new UnsignedIntField(this, cicLeftRightLength);
            }
            MaplawSec2_K2E = new UnsignedIntField[numberOfChannels];
            MaplawSec2_K2M = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                // Three spare bits come first, so each channel's entry is 3 + 4 + 9 = 16 bits, the
                // same step as the K1 pairs.
                IncreaseSize(3);
                MaplawSec2_K2E[i] = new UnsignedIntField(this, 4);
                MaplawSec2_K2M[i] = new UnsignedIntField(this, 9);
            }

            MaplawSec2_MaxY = CreateUnsignedIntFieldArray(numberOfChannels, 8);

            MaplawSec3_SlopeE = new UnsignedIntField[numberOfChannels];
            MaplawSec3_SlopeM = new UnsignedIntField[numberOfChannels];
            // A 4-bit SlopeE then an 8-bit SlopeM per channel gives 12 bits each, 144 bits for all
            // twelve channels.
            for (int i = 0; i < numberOfChannels; i++)
            {
                MaplawSec3_SlopeE[i] = new UnsignedIntField(this, 4);
                MaplawSec3_SlopeM[i] = new UnsignedIntField(this, 8);
            }

            MaplawSec4_K1E = new UnsignedIntField[numberOfChannels];
            MaplawSec4_K1M = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                MaplawSec4_K1E[i] = new UnsignedIntField(this, 5);
                MaplawSec4_K1M[i] = new UnsignedIntField(this, cicLeftRightLength);
            }
            MaplawSec4_K2E = new UnsignedIntField[numberOfChannels];
            MaplawSec4_K2M = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                // Same 3-bit spacer as in section 2, again giving 16 bits per channel.
                IncreaseSize(3);
                MaplawSec4_K2E[i] = new UnsignedIntField(this, 4);
                MaplawSec4_K2M[i] = new UnsignedIntField(this, 9);
            }

            MaplawSec4_OffsetY = CreateUnsignedIntFieldArray(numberOfChannels, 8);

            ParitySlope = new ParityBit[numberOfChannels];
            PssSlope = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                // The parity field is created before its data. The + 1 steps past the bit it takes
                // itself, so its 7-bit range lands on the PssSlope[i] created on the next line,
                // and each channel is one parity bit plus seven data bits.
                ParitySlope[i] = new ParityBit(this, true, SizeInBits() + 1, 7);
                PssSlope[i] = new UnsignedIntField(this, 7);
            }


            ParityShift = new ParityBit[numberOfChannels];
            PssShift = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                // Same parity-before-data pattern as the slope loop, here covering PssShift[i].
                ParityShift[i] = new ParityBit(this, true, SizeInBits() + 1, 7);
                PssShift[i] = new UnsignedIntField(this, 7);
            }

            // Recorded so that InhibTtParity, built near the end, can cover InhibTt[i] at
            // inhibTtStart + 8 × i.
            int inhibTtStart = SizeInBits();
            InhibTt = CreateUnsignedIntFieldArray(inhibTtLength, 8);

            // Start of the 60 × 8 = 480 InhibPp bits.
            int inhibPpStart = SizeInBits();
            InhibPp = CreateUnsignedIntFieldArray(inhibPpLength, 8);
            CicLeft = CreateUnsignedIntFieldArray(cicLeftRightLength, 12);
            // Four spare bits after each CIC array bring it to a multiple of 8. For CicLeft and
            // CicRight that is 11 × 12 = 132, plus 4, giving 136. For CicCenter it is 41 × 12 =
            // 492, plus 4, giving 496.
            IncreaseSize(4);
            CicCenter = CreateUnsignedIntFieldArray(cicCenterLength, 12);
            IncreaseSize(4);
            CicRight = CreateUnsignedIntFieldArray(cicLeftRightLength, 12);
            IncreaseSize(4);
            FbAdd = CreateUnsignedIntFieldArray(numberOfChannels, 4);

            CsssCoeff = new UnsignedIntField[numberOfChannels][];
            for (int i = 0; i < numberOfChannels; i++)
            {
                CsssCoeff[i] = CreateUnsignedIntFieldArray(csssWeightLength, 4);
            }

            DpDistance = CreateUnsignedIntFieldArray(numberOfChannels, 8);
            DpRepetition = CreateUnsignedIntFieldArray(numberOfChannels, 4);
            NumberA = new UnsignedIntField(this, 16);
            NumberB = new UnsignedIntField(this, 16);
            CicTime = new UnsignedIntField(this, 5);
            Softstart = new BoolField(this, false);
            EnZeroProfile = new BoolField(this, false);
            InhibEn = new BoolField(this, false);
            CsssCacheEn = CreateBoolFieldArray(numberOfChannels, false);
            PrefereLf = new UnsignedIntField(this, 4);
            PatGen = new UnsignedIntField(this, 2);
            VolMode = new UnsignedIntField(this, 2);
            SelIn = new UnsignedIntField(this, 2);
            DpMode = new UnsignedIntField(this, 2);
            DpGatingConditionProfile = new UnsignedIntField(this, 12);
            AcsEn = new BoolField(this, false);
            AcsDs = new UnsignedIntField(this, 3);
            AcsElAdd = CreateUnsignedIntFieldArray(2, 4);
            VcAlpha = CreateUnsignedIntFieldArray(numberOfChannels, 4);

            // Both electrode start offsets are kept so the parity loop below can address element i
            // of each array at start + 4 × i.
            int vcFirstElectrodeStart = SizeInBits();
            VcFirstElectrode = CreateUnsignedIntFieldArray(numberOfChannels, 4);

            int vcSecondElectrodeStart = SizeInBits();
            VcSecondElectrode = CreateUnsignedIntFieldArray(numberOfChannels, 4);

            VcElectrodeParity = new ParityBit[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                // Each parity bit spans two separate 4-bit ranges, VcFirstElectrode[i] and
                // VcSecondElectrode[i]. For i = 2 these start at vcFirstElectrodeStart + 8 and
                // vcSecondElectrodeStart + 8.
                VcElectrodeParity[i] = new ParityBit(
                    this, true,
                    vcFirstElectrodeStart + i * 4, 4,
                    vcSecondElectrodeStart + i * 4, 4);
            }

            VcN = new UnsignedIntField(this, 4);
            AcsAlaw = new BoolField(this, false);
            TrigRamAdd = new UnsignedIntField(this, 7);
            // The extra argument 0xF is the largest value a 4-bit field can hold. The neighbouring
            // trigger fields pass no such argument.
            TrigMode = new UnsignedIntField(this, 4, 0xF);
            TrigAdd = new UnsignedIntField(this, 4);

            // Sized by distanceLength (16), not by the channel count, so every Distance entry gets
            // a parity bit.
            DistDurParity = new ParityBit[distanceLength];
            for (int i = 0; i < distanceLength; i++)
            {
                // Only the first twelve Distance entries have a matching Duration entry. For i = 3
                // the bit covers prefereLfStart + 24 and prefereLfStop + 24, while i = 12 to 15
                // cover Distance alone.
                if (i < numberOfChannels)
                {
                    DistDurParity[i] = new ParityBit(
                        this, true, prefereLfStart + 8 * i, 8,
                        prefereLfStop + 8 * i, 8);
                }
                else
                {
                    DistDurParity[i] = new ParityBit(this, true, prefereLfStart + 8 * i, 8);
                }
            }
            // One parity bit per 8-bit InhibTt entry, appended after all data fields and pointing
            // back to the recorded start.
            InhibTtParity = new ParityBit[inhibTtLength];
            for (int i = 0; i < inhibTtLength; i++)
            {
                InhibTtParity[i] = new ParityBit(this, true, inhibTtStart + 8 * i, 8);
            }
            // Four spare bits sit between the InhibTt parity bits and the InhibPp parity bits.
            IncreaseSize(4);
            InhibPpParity = new ParityBit[inhibPpLength];
            for (int i = 0; i < inhibPpParityBitsLength; i++)
            {
                InhibPpParity[i] = new ParityBit(this, true, inhibPpStart, 0);
            }
        }
    }
}
