/*
 * Implant types numbered from 1 in declaration order, so SimulatorIcsWithBodyFat is 36 and zero
 * has no name.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum ImplantType
    {
        /// <summary>
        /// C41, C40H, C40 and C40Plus, values 1 to 4, are the only types that RequiresSerialNumber
        /// exempts.
        /// </summary>
        C41 = 1,
        C40H,
        C40,
        C40Plus,
        Pulsar,
        Sonata,
        FL2,
        Rim,
        Mi2000,
        C40Plus_RID14_F10,
        C40Plus_RID17,
        C40_RI12_F10,
        C40_RI12,
        CI512,
        CI532,
        CI24RE_ST,
        CI24RE_CA,
        Prime,
        ProgrammableModularImplant,
        Cora2,
        Cora2PsinoMk2L60,
        Cora2PsinoMk2L90,
        Cora3,
        Cora4,
        Cora5,
        Cora6,
        Gate4Mk2L60,
        Gate4Mk2L90,
        Pi3,
        Pi3Eas01,
        Pi4,
        Pi4Eas01,
        PipXtra,
        Xl3,
        SimulatorIcsNoBodyFat,
        SimulatorIcsWithBodyFat,
    }
}
