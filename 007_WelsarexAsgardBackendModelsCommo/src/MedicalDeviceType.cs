namespace Welsarex.Asgard.Backend.Models.Common
{
    /// <summary>
    /// No member has value 0, so a default instance matches no named device.
    /// </summary>
    public enum MedicalDeviceType
    {
        Opus1 = 1000,
        Opus2 = 1001,
        Opus3 = 1002,
        Opus4 = 1003,
        Button3 = 1006,
        WirelessRelay = 2000,
        MFiCover = 2001,

        // Names the app sends: processors by their backend names, an implant, and a processor of
        // unknown kind.
        Sonnet = 1004,
        Rondo = 1005,
        Rondo3 = 1007,
        UnknownProcessor = 1999,
        HearingImplant = 3000,
        MfiCover = MFiCover
    }
}
