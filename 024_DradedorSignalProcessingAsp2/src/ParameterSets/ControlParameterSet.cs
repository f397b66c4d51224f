using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using System.Linq;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Control parameter set of the processor.
    /// </summary>
    class ControlParameterSet : Bank
    {
        /// <summary>
        /// Length of sequenceRam.
        /// </summary>
        private const int sequenceRamLength = 192;

        /// <summary>
        /// Length of distance.
        /// </summary>
        private const int distanceLength = 16;

        /// <summary>
        /// Length of duration.
        /// </summary>
        private const int durationLength = 12;

        /// <summary>
        /// Length of maplawLookupTable.
        /// </summary>
        private const int maplawLookupTableLength = 128;

        /// <summary>
        /// Number of channels.
        /// </summary>
        private const int numberOfChannels = 12;

        /// <summary>
        /// Length of inhibTt.
        /// </summary>
        private const int inhibTtLength = 16;

        /// <summary>
        /// Length of inhibPp.
        /// </summary>
        private const int inhibPpLength = 60;

        /// <summary>
        /// Length of inhibPpParityBits.
        /// </summary>
        private const int inhibPpParityBitsLength = 12;

        /// <summary>
        /// Length of cicLeft/cicRight.
        /// </summary>
        private const int cicLeftRightLength = 11;

        /// <summary>
        /// Length of cicCenterLength.
        /// </summary>
        private const int cicCenterLength = 41;

        /// <summary>
        /// Length of csssWeight.
        /// </summary>
        private const int csssWeightLength = 8;

        /// <summary>
        /// PAT generator. Used to trigger stimulation while coil-on is absent.
        /// </summary>
        public readonly UnsignedIntField PatGen;

        /// <summary>
        /// Lookup table for maplaw. MapLaw is originally located in PatParameters2.
        /// </summary>
        public readonly UnsignedIntField[] MaplawLookupTable;

        /// <summary>
        /// Section 2 offset x for maplaw. MapLaw offsets are originally located in PatParameters2.
        /// </summary>
        public readonly UnsignedIntField[] MaplawSec2_OffsetX;
        /// <summary>
        /// Section 3 offset x for maplaw. MapLaw offsets are originally located in PatParameters2.
        /// </summary>
        public readonly UnsignedIntField[] MaplawSec3_OffsetX;
        /// <summary>
        /// Section 4 offset x for maplaw. MapLaw offsets are originally located in PatParameters2.
        /// </summary>
        public readonly UnsignedIntField[] MaplawSec4_OffsetX;
        /// <summary>
        /// Section 5 offset x for maplaw. MapLaw offsets are originally located in PatParameters2.
        /// </summary>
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

        /// <summary>
        /// Parity bit of PssSlope.
        /// </summary>
        public readonly ParityBit[] ParitySlope;
        /// <summary>
        /// Slope of pulse shape (first pulse) of stimulation pulses.
        /// </summary>
        public readonly UnsignedIntField[] PssSlope;
        /// <summary>
        /// Parityt bit of PssShift.
        /// </summary>
        public readonly ParityBit[] ParityShift;
        /// <summary>
        /// Shift of pulse shape (first pulse) of stimulation pulses.
        /// </summary>
        public readonly UnsignedIntField[] PssShift;

        /// <summary>
        /// Resource sequencer.
        /// </summary>
        public readonly UnsignedIntField[] SequenceRam;

        /// <summary>
        /// Defines the distance between the current session pulse(s) and the next resource command.
        /// </summary>
        public readonly UnsignedIntField[] Distance;
        /// <summary>
        /// Defines the duration of the resource pulse window.
        /// </summary>
        public readonly UnsignedIntField[] Duration;
        /// <summary>
        /// Parity bit of Dist/Dur.
        /// </summary>
        public readonly ParityBit[] DistDurParity;

        /// <summary>
        /// Zero profiled right electrode. Sequencer uses next sequencer commands as
        /// empty resource pulse.
        /// </summary>
        public readonly BoolField EnZeroProfile;

        /// <summary>
        /// Preferred Logarithmic Sync. Timing of LogS trigger.
        /// </summary>
        public readonly UnsignedIntField PrefereLf;

        /// <summary>
        /// Selects between 10 and 20 bits maplaw input.
        /// </summary>
        public readonly UnsignedIntField SelIn;

        /// <summary>
        /// Coefficients for CSSS.
        /// </summary>
        public readonly UnsignedIntField[][] CsssCoeff;
        /// <summary>
        /// Forces use of even indexed coefficients in CSSS to be the same (CW3 + CW1 = 4.8) Might
        /// be needed for improved stability.
        /// </summary>
        public readonly BoolField[] CsssCacheEn;

        /// <summary>
        /// Left part of Continuous Interleaved Sampling stimulation, per channel.
        /// </summary>
        public readonly UnsignedIntField[] CicLeft;

        /// <summary>
        /// Center part of Continuous Interleaved Sampling stimulation.
        /// </summary>
        public readonly UnsignedIntField[] CicCenter;

        /// <summary>
        /// Same as "cicLeft" but on "right" channel. Note that "right" simply means "next channel"
        /// as one never uses two actual adjacent electrodes for cic (all are active resources).
        /// </summary>
        public readonly UnsignedIntField[] CicRight;

        /// <summary>
        /// Defines the var settings for cic.
        /// </summary>
        public readonly UnsignedIntField CicTime;

        /// <summary>
        /// Inhibition. Inhibiting part of processor.
        /// </summary>
        public readonly BoolField InhibEn;

        /// <summary>
        /// TT levels for inhibition.
        /// </summary>
        public readonly UnsignedIntField[] InhibTt;

        /// <summary>
        /// Parity bits for inhibTt.
        /// </summary>
        public readonly ParityBit[] InhibTtParity;

        /// <summary>
        /// PP levels for inhibition.
        /// </summary>
        public readonly UnsignedIntField[] InhibPp;

        /// <summary>
        /// Parity bits for inbibPp.
        /// </summary>
        public readonly ParityBit[] InhibPpParity;

        /// <summary>
        /// Electrode spacing for DP pulses.
        /// </summary>
        public readonly UnsignedIntField[] DpDistance;

        /// <summary>
        /// Per channel repetition count.
        /// </summary>
        public readonly UnsignedIntField[] DpRepetition;

        /// <summary>
        /// Number of times a dp burst should be repeated.
        /// </summary>
        public readonly UnsignedIntField NumberA;
        /// <summary>
        /// Number of times a dp burst should be repeated after NumberA repetitions.
        /// </summary>
        public readonly UnsignedIntField NumberB;

        /// <summary>
        /// Defines the current method: "undirected" (non directed DP), "continousAntiDP" (directed) or "methodB".
        /// MethodB is not to be used.
        /// </summary>
        public readonly UnsignedIntField DpMode;

        /// <summary>
        /// Subset selection for DP pulses. Because DP requires multiple channels lower profile levels &amp;
        /// "missing" high profile levels are needed. Use this bits to select per selected channel what profile
        /// to be used during DP.
        /// </summary>
        public readonly UnsignedIntField DpGatingConditionProfile;

        /// <summary>
        /// Value to be added to the TT levels when DP pulses are generated. High profile high.
        /// Add the same to all channels in a case of DP.
        /// </summary>
        public readonly UnsignedIntField[] FbAdd;

        public readonly UnsignedIntField VcN;

        /// <summary>
        /// Per-channel interleave factor multiplier for DP.
        /// </summary>
        public readonly UnsignedIntField[] VcAlpha;

        /// <summary>
        /// First DP pulse electrode.
        /// </summary>
        public readonly UnsignedIntField[] VcFirstElectrode;

        /// <summary>
        /// Second DP pulse electrode.
        /// </summary>
        public readonly UnsignedIntField[] VcSecondElectrode;

        /// <summary>
        /// Parity bits for VcFirstElectrode/VcSecondElectrode.
        /// </summary>
        public readonly ParityBit[] VcElectrodeParity;

        /// <summary>
        /// Coil-off trigger memory starting address.
        /// </summary>
        public readonly UnsignedIntField TrigRamAdd;

        /// <summary>
        /// Defines if the trigger options is active in the transcutaneous stimulation or in both the transcutaneous
        /// stimulation and the backtelemetry session.
        /// </summary>
        public readonly UnsignedIntField TrigMode;

        /// <summary>
        /// The electrode used for generating synchronous trigger pulse.
        /// </summary>
        public readonly UnsignedIntField TrigAdd;

        /// <summary>
        /// Software start
        /// </summary>
        public readonly BoolField Softstart;

        /// <summary>
        ///Enable alternating amplitude clipping.
        /// </summary>
        public readonly BoolField AcsEn;

        /// <summary>
        /// Duration of the amplitude clipping alternation.
        /// </summary>
        public readonly UnsignedIntField AcsDs;

        /// <summary>
        /// Electrodes alternating amplitude clipping.
        /// </summary>
        public readonly UnsignedIntField[] AcsElAdd;

        /// <summary>
        /// Specifies whether to use new maplaw output amplitude limitation functions.
        /// </summary>
        public readonly BoolField AcsAlaw;

        /// <summary>
        /// Initializes a new instance of the ControlParameterSet class.
        /// </summary>
        /// <param name="parent">Bank parent.</param>
        public ControlParameterSet(Bank parent) : base(parent)
        {
            // Fields are laid out in the order they are created, so the order of these statements
            // is the bit layout of the bank. Reordering, inserting or resizing any field shifts
            // every later field. That includes the offsets captured below for the parity bits.
            this.SequenceRam = UnsignedIntField.CreateArray(this, sequenceRamLength, 4, 0);

            // The bit offset of Distance is captured before it is created, because DistDurParity
            // near the end refers back to each 8-bit Distance entry by absolute position.
            int distanceOffset = this.SizeInBits();
            this.Distance = UnsignedIntField.CreateArray(this, distanceLength, 8, 0);
            // Duration starts right after the 16 Distance entries. With Distance at offset 768
            // (192 entries of 4 bits), Duration begins at 768 + 16 * 8 = 896.
            int durationOffset = this.SizeInBits();
            this.Duration = UnsignedIntField.CreateArray(this, durationLength, 8, 0);
            this.MaplawLookupTable = UnsignedIntField.CreateArray(this, maplawLookupTableLength, 8, 0);
            this.MaplawSec2_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8, 0);
            this.MaplawSec3_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8, 0);
            this.MaplawSec4_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8, 0);
            this.MaplawSec5_OffsetX = UnsignedIntField.CreateArray(this, numberOfChannels, 8, 0);

            // K1E and K1M are interleaved per channel, so each channel takes 5 + 11 = 16
            // consecutive bits. K1M reuses cicLeftRightLength (11) only as a bit width, not as a
            // count.
            this.MaplawSec2_K1E = new UnsignedIntField[numberOfChannels];
            this.MaplawSec2_K1M = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                this.MaplawSec2_K1E[i] = new UnsignedIntField(this, 5);
                this.MaplawSec2_K1M[i] = new UnsignedIntField(this, cicLeftRightLength);
            }
            // Each channel here takes 3 unused bits, then K2E (4 bits), then K2M (9 bits), for 16
            // bits per channel in total.
            this.MaplawSec2_K2E = new UnsignedIntField[numberOfChannels];
            this.MaplawSec2_K2M = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                // Reserves 3 bits ahead of each K2E/K2M pair. Removing it shifts every later field
                // by 36 bits in total.
                this.IncreaseSize(3);
                this.MaplawSec2_K2E[i] = new UnsignedIntField(this, 4);
                this.MaplawSec2_K2M[i] = new UnsignedIntField(this, 9);
            }

            this.MaplawSec2_MaxY = UnsignedIntField.CreateArray(this, numberOfChannels, 8, 0);

            // SlopeE and SlopeM are interleaved per channel, 4 + 8 = 12 bits each.
            this.MaplawSec3_SlopeE = new UnsignedIntField[numberOfChannels];
            this.MaplawSec3_SlopeM = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                this.MaplawSec3_SlopeE[i] = new UnsignedIntField(this, 4);
                this.MaplawSec3_SlopeM[i] = new UnsignedIntField(this, 8);
            }


            // This is the same 16-bit-per-channel layout as MaplawSec2_K1E/K1M, with 5-bit
            // exponents and 11-bit mantissas.
            this.MaplawSec4_K1E = new UnsignedIntField[numberOfChannels];
            this.MaplawSec4_K1M = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                this.MaplawSec4_K1E[i] = new UnsignedIntField(this, 5);
                this.MaplawSec4_K1M[i] = new UnsignedIntField(this, cicLeftRightLength);
            }
            // This is the same padded 3 + 4 + 9 layout as the section 2 K2 pair above.
            this.MaplawSec4_K2E = new UnsignedIntField[numberOfChannels];
            this.MaplawSec4_K2M = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                this.IncreaseSize(3);
                this.MaplawSec4_K2E[i] = new UnsignedIntField(this, 4);
                this.MaplawSec4_K2M[i] = new UnsignedIntField(this, 9);
            }
            this.MaplawSec4_OffsetY = UnsignedIntField.CreateArray(this, numberOfChannels, 8, 0);

            // Each channel's parity bit directly precedes its 7-bit PssSlope value, forming one
            // 8-bit unit. The covered range starts one bit past the parity bit's own position,
            // which is where the value that follows it begins.
            ParitySlope = new ParityBit[numberOfChannels];
            PssSlope = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                // The position is read before the parity bit is created, so SizeInBits() + 1 is
                // the start of the PssSlope field created on the next line.
                ParitySlope[i] = new ParityBit(this, true, this.SizeInBits() + 1, 7);
                PssSlope[i] = new UnsignedIntField(this, 7);
            }
            // This is the same parity-then-value 8-bit pairing as ParitySlope/PssSlope.
            ParityShift = new ParityBit[numberOfChannels];
            PssShift = new UnsignedIntField[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
            {
                ParityShift[i] = new ParityBit(this, true, this.SizeInBits() + 1, 7);
                PssShift[i] = new UnsignedIntField(this, 7);
            }

            // The offsets of InhibTt and InhibPp are recorded for the parity bits appended at the
            // end of the bank.
            int inhibTtOffset = this.SizeInBits();
            this.InhibTt = UnsignedIntField.CreateArray(this, inhibTtLength, 8, 0);
            int inhibPpOffset = this.SizeInBits();
            this.InhibPp = UnsignedIntField.CreateArray(this, inhibPpLength, 8, 0);

            // Each CIC block is followed by 4 unused bits. These keep the blocks at fixed
            // positions, and the later fields depend on them.
            this.CicLeft = UnsignedIntField.CreateArray(this, cicLeftRightLength, 12, 0);
            this.IncreaseSize(4);
            this.CicCenter = UnsignedIntField.CreateArray(this, cicCenterLength, 12, 0);
            this.IncreaseSize(4);
            this.CicRight = UnsignedIntField.CreateArray(this, cicLeftRightLength, 12, 0);
            this.IncreaseSize(4);

            this.FbAdd = UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);

            // This is a jagged array: 12 channels of 8 coefficients, 4 bits each, laid out channel
            // by channel, 384 bits in total.
            this.CsssCoeff = new UnsignedIntField[numberOfChannels][];
            for (int i = 0; i < numberOfChannels; i++)
                this.CsssCoeff[i] = UnsignedIntField.CreateArray(this, csssWeightLength, 4, 0);

            this.DpDistance = UnsignedIntField.CreateArray(this, numberOfChannels, 8, 0);
            this.DpRepetition = UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);
            this.NumberA = new UnsignedIntField(this, 16);
            this.NumberB = new UnsignedIntField(this, 16);
            this.CicTime = new UnsignedIntField(this, 5);

            this.Softstart = new BoolField(this, false);
            this.EnZeroProfile = new BoolField(this, false);
            this.InhibEn = new BoolField(this, false);
            this.CsssCacheEn = BoolField.CreateArray(this, numberOfChannels, false);
            this.PrefereLf = new UnsignedIntField(this, 4);

            this.PatGen = new UnsignedIntField(this, 2);
            this.VolMode = new UnsignedIntField(this, 2);
            this.SelIn = new UnsignedIntField(this, 2);
            this.DpMode = new UnsignedIntField(this, 2);
            // The width equals the channel count, 12 bits, which suggests one bit per channel.
            this.DpGatingConditionProfile = new UnsignedIntField(this, numberOfChannels);

            this.AcsEn = new BoolField(this, false);
            this.AcsDs = new UnsignedIntField(this, 3);
            this.AcsElAdd = UnsignedIntField.CreateArray(this, 2, 4, 0);

            this.VcAlpha = UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);

            // The start offsets of the two electrode arrays are captured so that each parity bit
            // can cover the matching 4-bit entries in both arrays.
            int ofsVcFirstElectrode = this.SizeInBits();
            this.VcFirstElectrode = UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);
            int ofsVcSecondElectrode = this.SizeInBits();
            this.VcSecondElectrode = UnsignedIntField.CreateArray(this, numberOfChannels, 4, 0);
            this.VcElectrodeParity = new ParityBit[numberOfChannels];
            for (int i = 0; i < numberOfChannels; i++)
                this.VcElectrodeParity[i] = new ParityBit(this, true, new int[] { ofsVcFirstElectrode + i * 4, 4, ofsVcSecondElectrode + i * 4, 4 });
            this.VcN = new UnsignedIntField(this, 4);
            this.AcsAlaw = new BoolField(this, false);

            this.TrigRamAdd = new UnsignedIntField(this, 7);
            // TrigMode is created with an extra argument of 0b1111 that the other fields in this
            // bank do not get.
            this.TrigMode = new UnsignedIntField(this, 4, 0b1111);
            this.TrigAdd = new UnsignedIntField(this, 4);

            // There are 16 parity bits, one per Distance entry. Only the first 12 also cover the
            // Duration entry with the same index, because Duration has 12 entries.
            this.DistDurParity = new ParityBit[distanceLength];
            for (int i = 0; i < distanceLength; i++)
            {
                // For i from 12 to 15 there is no Duration entry, so the parity covers the 8-bit
                // Distance value alone.
                if(i < durationLength)
                    this.DistDurParity[i] = new ParityBit(this, true, distanceOffset + 8 * i, 8, durationOffset + 8 * i, 8);
                else
                    this.DistDurParity[i] = new ParityBit(this, true, distanceOffset + 8 * i, 8);
            }
            // There is one parity bit per 8-bit InhibTt entry, placed after all the data fields.
            this.InhibTtParity = new ParityBit[inhibTtLength];
            for (int i = 0; i < inhibTtLength; i++)
                this.InhibTtParity[i] = new ParityBit(this, true, inhibTtOffset + 8 * i, 8);
            // Inserts 4 bits between the InhibTt parity bits and the InhibPp parity bits.
            this.IncreaseSize(4);
            // There are only 12 parity bits for the 60 InhibPp entries.
            this.InhibPpParity = new ParityBit[inhibPpParityBitsLength];
            for (int i = 0; i < inhibPpParityBitsLength; i++)
                this.InhibPpParity[i] = new ParityBit(this, true, inhibPpOffset, 0);
        }
    }
}
