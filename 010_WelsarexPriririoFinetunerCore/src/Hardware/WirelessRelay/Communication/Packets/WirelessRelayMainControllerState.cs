/*
 * Byte values for the relay main controller's state; NotSet uses 0xFF, outside the 0x00 to 0x0E
 * range of the real states.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets
{
    public enum WirelessRelayMainControllerState : byte
    {
        NotSet                        = 0xFF,
        UnInitialized                 = 0x00,
        AuthenticationIdle            = 0x01,
        AuthenticationRequest         = 0x02,
        ApplicationIdle               = 0x03,
        /// <summary>
        /// The NrfA, NrfB and NrfAB suffixes tell whether the state concerns RF transceiver A, B or
        /// both.
        /// </summary>
        SendRemoteControlCommandNrfA  = 0x04,
        SendRemoteControlCommandNrfB  = 0x05,
        SendRemoteControlCommandNrfAB = 0x06,
        Inquiry                       = 0x07,
        Wi2cSessionNrfA               = 0x08,
        Wi2cSessionNrfAStopping       = 0x09,
        Wi2cSessionNrfB               = 0x0A,
        Wi2cSessionNrfBStopping       = 0x0B,
        /// <summary>
        /// Only the stopping phase has a combined AB value; there is no AB session state and no AB
        /// packet state.
        /// </summary>
        Wi2cSessionNrfABStopping      = 0x0C,
        SendWi2cPacketNrfA            = 0x0D,
        SendWi2cPacketNrfB            = 0x0E
    }
}
