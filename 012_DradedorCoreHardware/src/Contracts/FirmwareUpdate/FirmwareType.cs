/*
 * Kinds of firmware image: one for the coil and one for the DSP.
 */
namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
    using System;

    public enum FirmwareType
    {
        // CoilFirmware Type
        CoilFirmware = 0,

        // DspFirmware Type 
        DspFirmware = 1,
    }
}
