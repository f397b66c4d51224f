/*
 * Processor input choices whose low two bits mark microphone (1) and telecoil (2), so both
 * together give 3. The other names alias these, and LINE, AUX and Bluetooth take plain values 4 to
 * 6.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common
{
    public enum ProcessorInputSelection
    {
        None =                  0x00, // = 0 
        Microphone =            0b01, // = 1
        Telecoil =              0b10, // = 2
        MicrophoneTelecoilMix = 0b11, // = 3
        MIC = Microphone,
        MagneticCoil = Telecoil,
        MicrophoneAndMagneticCoil = MicrophoneTelecoilMix,
        LINE = 4,
        AUX = 5,
        /// <summary>
        /// UNKNOWN is -1, outside every valid selection.
        /// </summary>
        UNKNOWN = -1,
        Input1 = Microphone,
        Input2 = Telecoil,
        Input1Input2 = MicrophoneTelecoilMix,
        InputMic = Microphone,
        MicTelMix = MicrophoneTelecoilMix,
        Mtmix = MicrophoneTelecoilMix,
        TMMix = MicrophoneTelecoilMix,
        MicrophoneTelecoilMixed = MicrophoneTelecoilMix,
        Bluetooth = 6
    }
}
