using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads
{
    /// <summary>
    /// The relay's mix settings per audio source (HFP, analog, microphone), one byte each: bit 0
    /// mixes with the processor's own input, bits 1 and 2 hold the processor side it goes to.
    /// </summary>
    public class WirelessRelayStreamingSettings
    {
        /// <summary>
        /// One byte per source in the order HFP, analog, microphone; MemoryImage and SetFromImage
        /// keep that order.
        /// </summary>
        public const int Size = 3;

        public bool HfpMixExt { get; set; }
        public ProcessorSide HfpSideConfiguration { get; set; }
        public bool AnalogMixExt { get; set; }
        public ProcessorSide AnalogSideConfiguration { get; set; }
        public bool MicMixExt { get; set; }
        public ProcessorSide MicSideConfiguration { get; set; }

        /// <summary>
        /// Built anew on each read, so changing the returned array leaves the settings as they are.
        /// </summary>
        public byte[] MemoryImage => new[]
        {
            ToByte(HfpMixExt, HfpSideConfiguration), ToByte(AnalogMixExt, AnalogSideConfiguration), ToByte(MicMixExt, MicSideConfiguration)
        };

        public void SetFromImage(byte[] image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            if (image.Length != Size)
                throw new ArgumentOutOfRangeException(string.Format(ExceptionMessages.WrongArrayLengthMessageFormat, GetType().Name, Size, image.Length));

            HfpMixExt = image[0].GetBitValue(0);
            // Two bits give side values 0 to 3; 0x05 means mix on with side value 2.
            HfpSideConfiguration = (ProcessorSide) ((image[0] >> 1) & 0x03);
            AnalogMixExt = image[1].GetBitValue(0);
            AnalogSideConfiguration = (ProcessorSide) ((image[1] >> 1) & 0x03);
            MicMixExt = image[2].GetBitValue(0);
            MicSideConfiguration = (ProcessorSide) ((image[2] >> 1) & 0x03);
        }

        /// <summary>
        /// Inverse of the parse, with the side in bits 1 and 2 and the mix flag in bit 0; mix on
        /// with side 2 gives 0x05.
        /// </summary>
        private static byte ToByte(bool mixExt, ProcessorSide side) => ((byte) ((int) side << 1)).SetBitValue(0, mixExt);

        public override string ToString() =>
            $"{nameof(HfpMixExt)}={HfpMixExt}, {nameof(HfpSideConfiguration)}={HfpSideConfiguration}, {nameof(AnalogMixExt)}={AnalogMixExt}, " +
            $"{nameof(AnalogSideConfiguration)}={AnalogSideConfiguration}, {nameof(MicMixExt)}={MicMixExt}, {nameof(MicSideConfiguration)}={MicSideConfiguration}";
    }
}
