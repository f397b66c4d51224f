namespace Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels
{
    /// <summary>
    /// Represents the state of the electrode channel.
    /// </summary>
    public enum ElectrodeChannelState
    {
        /// <summary>
        /// The channel is active.
        /// </summary>
        Enabled,

        /// <summary>
        /// Electrode outside the cochlea.
        /// </summary>
        DisabledExtraCochlear,

        /// <summary>
        /// Disabled as impedance too high.
        /// </summary>
        DisabledHiImpedance,

        /// <summary>
        /// Disabled due to short circuit.
        /// </summary>
        DisabledShortCircuit,

        /// <summary>
        /// No auditory perception present.
        /// </summary>
        DisabledNoAuditoryPercept,

        /// <summary>
        /// The psychophysical calibration indicated that the test stimulus was not perceived as a sound 4 electrodes from the most basal end of the electrode array (or e22 by default for Flex28), corrected for the expected insertion depth of the electrode array and the size of the cochlea.
        /// </summary>
        DisabledNotTonotopic,

        /// <summary>
        /// Stimulation of the facial nerve results in moderate/intolerable discomfort.
        /// </summary>
        DisabledNonAuditorySideEffectFacialStimulation,

        /// <summary>
        /// Stimulation of the facial nerve results in moderate/intolerable pain.
        /// </summary>
        DisabledNonAuditorySideEffectPain,

        /// <summary>
        /// Stimulation results in moderate/intolerable discomfort.
        /// </summary>
        DisabledNonAuditorySideEffectDiscomfort,

        /// <summary>
        /// The electrode channels having the highest frequencies than the upper rate limit are disabled.
        /// </summary>
        DisabledToIncreaseRate,

        /// <summary>
        /// Channel generates too much noise.
        /// </summary>
        DisabledExcessiveNoise,

        /// <summary>
        /// Enabling this channel results in poor sound quality according to the patient.
        /// </summary>
        DisabledPoorSoundQuality,

        /// <summary>
        /// Ch to Vol Ch+1 and Ch-1 is more than 18 dB.
        /// </summary>
        DisabledStimulationLevelTooHighComparedToNeighbours,

        /// <summary>
        /// Distance between the electrodes with similar information content is too small. All the channels with similar frequencies are disabled except for one, which is active.
        /// </summary>
        DisabledToIncreaseChannelSeparation,

        /// <summary>
        /// The channel is disabled as it disturbs the overall sound impression during fine-tuning. (6dB or Activity/Level adjustment was made).
        /// </summary>
        DisabledDisturbsOverallSoundImpression,

        /// <summary>
        /// Artefacts must be present throughout the dynamic range but do not indicate the presence of a nerve response.
        /// Artefact graphics will be shown、in order to apply channel.
        /// </summary>
        DisabledArtShowsNoNerveResponse,

        /// <summary>
        /// The reason for disabling the channel cannot be classified. Please specify in the remarks area of the Extra Information window.
        /// </summary>
        DisabledOther,

        /// <summary>
        /// Flex electro or standard flex28, too little impedance.
        /// </summary>
        DisabledLiImpedance,
    }
}
