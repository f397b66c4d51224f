/*
 * Byte-backed codes for the source of an initial MCL, with None as zero.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum InitialMclSourceType : byte
    {
        None = 0,
        ARTFit = 1, 
        WizART = 2, 
        ESRT = 3,
    }
}
