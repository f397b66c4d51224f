/*
 * Builds the payload of control command 14, which runs a series of PIFT telemetry sequences. The
 * constructor packs everything once, and GetCommandData hands that array to the base framing. The
 * layout is a control byte, two config bytes, an optional burst-pulse byte, an optional
 * default-pulse byte, then one channel byte per sequence, each followed by its own pulse byte when
 * per-sequence amplitudes are selected. The command may run only under DP40 PP or PP-E in
 * telemetry mode.
 */
using Dradedor.Core.Pift;
using Dradedor.Core.Utility.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class PerformPiftSequenceSeriesCommand : ControlCommand
    {
        private readonly byte[] commandData;

        public PerformPiftSequenceSeriesCommand(bool selectPowerUpSequence,
                                                bool selectSynchronizationSequence,
                                                bool selectStimultationPulseAmplitude,
                                                byte numberOfTelemetrySequences,
                                                byte selectLoadStimulationBurst,
                                                TelemetrySignalRange telemetrySignalRange,
                                                short recordingDelayFilledWithLogicalZeros,
                                                byte burstPulseAmplitude,
                                                bool burstPulsePhaseSign,
                                                byte defaultStimulationPulseAmplitude,
                                                bool defaultStimulationPulsePhaseSign,
                                                byte[] stimulationChannelAdresses,
                                                byte[] recordingChannelAdresses,
                                                byte[] stimulationPulseAmplitude,
                                                bool[] stimulationPulsePhaseSign)
                                                : base(14)
        {
            // An unlisted range throws here, before any byte is built.
            var voltageRange = TelemetryRangeToVoltageRange(telemetrySignalRange);
            byte signalRange = voltageRange.currentRange;
            byte gain = voltageRange.sensGain;

            // Bit 7 is power-up, bit 6 synchronization, bit 5 per-sequence amplitudes, bit 4 stays
            // zero, and bits 3-0 hold the sequence count.
            int piftSequenceControl =
                (selectPowerUpSequence.ToInt() << 7) +
                (selectSynchronizationSequence.ToInt() << 6) +
                (selectStimultationPulseAmplitude.ToInt() << 5) +
                (numberOfTelemetrySequences & 0b0000_1111);

            // Bits 15-14 are burst select, 13-12 range, 11-10 gain, 8-0 delay, and bit 9 stays
            // zero; e.g. burst 3, FourPointFourVolts (range 0b11, gain 0) and delay 5 give
            // (3<<14)+(3<<12)+5 = 0xF005.
            int delayAndFittingConfig = ((selectLoadStimulationBurst & 0b11) << 14) +
                ((signalRange & 0b11) << 12) +
                ((gain & 0b11) << 10) +
                (recordingDelayFilledWithLogicalZeros & 0b1_1111_1111);

            byte[] delayAndFittingConfigBytes = ByteUtility.UInt32ToBytes((uint)delayAndFittingConfig);

            List<byte> buffer = new List<byte>();

            // building up the structure of the command

            buffer.Add((byte)piftSequenceControl);
            // Bytes 2 and 3 are the lower 16 bits, sliced the same way the base class slices its
            // header.
            buffer.Add(delayAndFittingConfigBytes[2]);
            buffer.Add(delayAndFittingConfigBytes[3]);

            // Anchor for the optional entries: 3 when a burst byte (select 0b11) is placed at
            // index 3, otherwise 2, which the offsets below still turn into positions right after
            // the three fixed bytes.
            int subStructIdx = selectLoadStimulationBurst == 0b11 ? 3 : 2;

            // inserting burst pulse amplitude if nessacary (all bursts must have minimum amplitude parameters)
            if (selectLoadStimulationBurst == 0b11)
            {
                // Amplitude goes into bits 7-1 and phase sign into bit 0; the byte cast drops any
                // higher amplitude bits, and the default pulse byte below uses the same packing.
                var burstParam = (burstPulseAmplitude << 1) + burstPulsePhaseSign.ToInt();
                buffer.Insert(subStructIdx, (byte)burstParam);
            }

            int stimElementsCount = selectStimultationPulseAmplitude.ToInt() == 0 ? 1 : 0;

            // inserting default pulse amplitude if nessacary
            if (selectStimultationPulseAmplitude.ToInt() == 0)
            {
                var stimParam = (defaultStimulationPulseAmplitude << 1) + defaultStimulationPulsePhaseSign.ToInt();
                buffer.Insert(subStructIdx + stimElementsCount, (byte)stimParam);
            }

            // One byte per sequence, or two when a pulse byte follows each channel byte.
            int channelElementsCount = 1 + selectStimultationPulseAmplitude.ToInt();
            // First channel position: 5 with both burst and default bytes, 4 with one of them, 3
            // with neither.
            int channelsStartIdx = subStructIdx + 1 + stimElementsCount;

            // inserting channels parameters and stimulation amplitude if nessacary
            for (int i = 0; i <= numberOfTelemetrySequences; i++)
            {
                // The loop runs numberOfTelemetrySequences + 1 times, so the address arrays, and
                // the amplitude and sign arrays when selected, need that many entries. Stimulation
                // address goes to the high nibble, and the recording address is added to the low
                // one.
                var channelSetting = (stimulationChannelAdresses[i] << 4) + recordingChannelAdresses[i];
                int channelSettingIdx = channelsStartIdx + i * channelElementsCount;

                // The zero appended first becomes the slot after channel i; e.g. with neither
                // optional byte, two sequences end as [ctrl, cfg, cfg, ch0, 0, ch1, 0].
                if (selectStimultationPulseAmplitude)
                    buffer.Add(0);

                buffer.Insert(channelSettingIdx, (byte)channelSetting);
            }

            if (selectStimultationPulseAmplitude)
            {
                for (int i = 0; i <= numberOfTelemetrySequences; i++)
                {
                    // the idx where the optional values are externally given is always the same for every item
                    int stimulationPulseSettingIdx = subStructIdx + 2 + 2 * i;
                    // subStructIdx + 2 + 2i equals channelsStartIdx + 2i + 1, the placeholder
                    // after channel i, because no default byte exists in this branch.
                    var stimulationPulseSetting = (stimulationPulseAmplitude[i] << 1) + stimulationPulsePhaseSign[i].ToInt();
                    buffer[stimulationPulseSettingIdx] = (byte)stimulationPulseSetting;
                }
            }

            commandData = buffer.ToArray();
        }

        /// <summary>
        /// The error flag is not consulted.
        /// </summary>
        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            if (dataProtocol != DataProtocol.Dp40Pp && dataProtocol != DataProtocol.Dp40PpE)
                throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
            if (mode != Mode.Telemetry)
                throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        protected override byte[] GetCommandData() => commandData;

        /// <summary>
        /// Every 1/2.2 V variant uses range 0b01 and differs only in gain, while 4.4 V uses range
        /// 0b11 with gain 0.
        /// </summary>
        private static (byte currentRange, byte sensGain) TelemetryRangeToVoltageRange(TelemetrySignalRange telemetrySignalRange)
        {
            switch (telemetrySignalRange)
            {
                case TelemetrySignalRange.OneAndTwoPointTwoVolts:
                    return (0b01, 0b00);
                case TelemetrySignalRange.OneAndTwoPointTwoVoltsWithModifiedProtTime:
                    return (0b01, 0b01);
                case TelemetrySignalRange.OneAndTwoPointTwoVoltsWithMostModifiedProtTime:
                    return (0b01, 0b10);
                case TelemetrySignalRange.OneAndTwoPointTwoVoltsWithMaxModifiedProtTime:
                    return (0b01, 0b11);
                case TelemetrySignalRange.FourPointFourVolts:
                    return (0b11, 0b00);
                default:
                    throw new ArgumentOutOfRangeException(nameof(telemetrySignalRange), telemetrySignalRange, null);
            }
        }
    }
}
