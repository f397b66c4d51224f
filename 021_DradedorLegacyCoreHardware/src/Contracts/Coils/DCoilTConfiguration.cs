/*
 * Flag bits for coil configuration; DecodeStateSequence shifts its byte right by four before
 * casting.
 */
using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Coils
{
    [Flags]
    public enum DCoilTConfiguration : byte
    {
        PowerOff = 1,
        LinkLed = 2,
        LinkCheck = 4,
        Tele = 8,
        Flash = 16,
        Id = 32,
        StatusLed = 64,
        UpdateFirmware = 128
    }
}
