namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule
{
    /// <summary>
    /// Backed by byte. NotSet is 0, which is the default of an uninitialised field.
    /// </summary>
    internal enum DataProtocol : byte
    {
        NotSet = 0b0000,
        Dp40X = 0b0001,
        Dp40C = 0b0010,
        Dp40P = 0b0011,
        Dp40Pp = 0b0100,
        Dp40PpE = 0b0101,
        // Protocols from Dx1 on carry PIFT measurements.
        Dx1 = 0b0110,
        Pift = 0b0111
    }
}
