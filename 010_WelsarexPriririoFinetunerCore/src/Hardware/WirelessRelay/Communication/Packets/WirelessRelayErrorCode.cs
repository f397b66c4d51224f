/*
 * Error bytes the relay can report: 0 means success and 1 to 9 name failures.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
    public enum WirelessRelayErrorCode : byte
    {
        NoError                 =  0,
        /// <summary>
        /// Values 1 to 4 name faults in a packet's fields; values 5 to 9 name conditions of the
        /// relay itself, such as state, queue or pairing.
        /// </summary>
        PidError                =  1,
        TagError                =  2,
        LengthError             =  3,
        CrcError                =  4,
        WrongSystemState        =  5,
        CommandQueueFull        =  6,
        NoAudioProcessorPaired  =  7,
        CommandTimeout          =  8,
        CommandNotAllowed       =  9
    }
}
