/*
 * Processor models with fixed numeric ids. Unknown is -1 and the named models run without gaps
 * from 0 to 52; the group comments label only the early ids.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public enum ProcessorType
    {
        Unknown = -1,

        // Wi2p
        Fsp = 0,
        TempoPlusPlus = 1,
        
        // Wi2
        ButtonProcessor = 2,        
        /// <summary>
        /// ButtonProcessor 2, Opus3 3 and Opus3Eas 4 form the Wi2 group; the Opus3_512, Opus3_505E
        /// and Opus3_505 ids sit apart at 35 to 37.
        /// </summary>
        Opus3 = 3,
        Opus3Eas = 4,

        // Wi3
        ButtonProcessor2 = 5,        
        /// <summary>
        /// Variant ids are consecutive: Opus4 variant n is 6 + n and Opus4Eas variant n is 10 + n,
        /// so Opus4EasVariant2 is 12.
        /// </summary>
        Opus4Variant0 = 6,
        Opus4Variant1 = 7,
        Opus4Variant2 = 8,
        Opus4Variant3 = 9,
        Opus4EasVariant0 = 10,
        Opus4EasVariant1 = 11,
        Opus4EasVariant2 = 12,
        Opus4EasVariant3 = 13,
        ButtonProcessor3Me1550 = 14,
        ButtonProcessor3Me1551 = 15,
        ButtonProcessor3Me1552 = 16,
        ButtonProcessor3Me1553 = 17,
        Kannika = 18,
        Uhlir = 19,
        OtologV6 = 20,
        Skuld = 21,
        Skoll = 22,
        IsenNx1 = 23,
        IsenNx2 = 24,
        Otolog = 25,
        Novender = 26,
        Bergelmer = 27,
        IsenA1Nx2 = 28,
        IsenInx = 29,
        IsenInn = 30,
        IsenInnCompact = 31,
        IsenH1Nx = 32,
        Dora512 = 33,
        Hype = 34,
        Opus3_512 = 35,
        Opus3_505E = 36,
        Opus3_505 = 37,
        Rhr683 = 38,
        Hdv = 39,
        JanusX = 40,
        Hype3 = 41,
        TubbyS4 = 42,
        ProjectG = 43,
        GemminiC602L = 44,
        OracleC01E = 45,
        OracleC01F = 46,
        Unknown7 = 47,
        IroMinier = 48,
        PlutoTest = 49,
        SirocW = 50,
        DradedorRondo = 51,
        DradedorSonnet = 52
    }
}
