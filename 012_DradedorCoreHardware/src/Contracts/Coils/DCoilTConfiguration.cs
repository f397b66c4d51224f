/*
 * Flag set of coil configuration options decoded from state frames, one bit per option, so members
 * combine bitwise.
 */
namespace Dradedor.Core.Hardware.Contracts.Coils
{
    using System;

    [Flags]
    public enum DCoilTConfiguration : byte
    {
        PowerOff = 0x01,

        LinkLed = 0x02,

        LinkCheck = 0x04,

        Tele = 0x08,

        Flash = 0x10,

        Id = 0x20,

        StatusLed = 0x40,

        UpdateFirmware = 0x80
    }
}
