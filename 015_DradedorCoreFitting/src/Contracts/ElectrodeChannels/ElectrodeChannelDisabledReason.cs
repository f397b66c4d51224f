/*
 * Reasons an electrode channel can be disabled, numbered from 1 so that the default value 0 names
 * no member.
 */
namespace Dradedor.Core.Fitting.Contracts.ElectrodeChannels
{
    public enum ElectrodeChannelDisabledReason
    {
        ExtraCochlear = 1,
        HiImpedance,
        ShortCircuit,
        NoAuditoryPercept,
        NotTonotopic,
        NonAuditorySideEffectFacialStimulation,
        NonAuditorySideEffectPain,
        NonAuditorySideEffectDiscomfort,
        ToIncreaseRate,
        ExcessiveNoise,
        PoorSoundQuality,
        StimulationLevelTooHighComparedToNeighbours,
        ToIncreaseChannelSeparation,
        DisturbsOverallSoundImpression,
        ArtShowsNoNerveResponse,
        /// <summary>
        /// Other has value 16 and requires a user-specified reason; LiImpedance follows as 17.
        /// </summary>
        Other,
        LiImpedance,
    }
}
