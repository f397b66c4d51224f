/*
 * Causes of hearing loss as explicit codes 1 to 20, so reordering the lines keeps stored values;
 * zero has no name.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum Etiology
    {
        Meningitis = 1,
        MeningitisOtotoxic = 2,
        Ototoxic = 3,
        Mastoiditis = 4,
        Measles = 5,
        Hereditary = 6,
        Mumps = 7, //Påssjuka
        ChargeSyndrom = 8,
        Trauma = 9,
        ViralInfection = 10,
        Malformation = 11, //Fel osv medfödda
        WaardenburgSyndrom = 12, //Waardenburgs
        UshersSyndrom = 13,
        SuddenHearingLoss = 14, //Plötslig
        ProgressiveHearingLoss = 15,//Progresiv
        Otosclerosis = 16,
        Sepsis = 17,
        SkullTrauma = 18,
        /// <summary>
        /// Unknown and Other are separate codes, 19 and 20, not aliases.
        /// </summary>
        Unknown = 19,
        Other = 20,
    }
} 
