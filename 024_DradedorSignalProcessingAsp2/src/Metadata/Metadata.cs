/*
 * Enumerations of numbered operating options. Several members are aliases that share a value with
 * an earlier member, so turning such a value back into a name may give either spelling, and a
 * switch cannot list both as cases.
 */
namespace Dradedor.SignalProcessing.Asp2.Metadata
{
    public enum AmsNrOperationMode
    {
        Off = 0,
        On = 1,
        SyncToAsicNr = 2,
        // Follows the program noise reduction (the name Hardware's metadata converter uses).
        NoiseReductionOperationMode = SyncToAsicNr,
    }

    /// <summary>
    /// Values run 0 to 4. An uninitialised field of this type reads as NineBandsDefault.
    /// </summary>
    public enum AmsOperationMode
    {
        NineBandsDefault = 0,
        SevenBandsConfig1 = 1,
        EightBandsConfig1 = 2,
        EightBandsConfig2 = 3,
        SevenBandsLegacy = 4,
    }

    public enum BfAbfAutoLevelThreshold
    {
        Low = 0,
        Moderate = 1,
        High = 2,
        Automatic = 3,
        MusicAndSpeechInNoise = 4,
    }

    public enum BfOperationMode
    {
        Omni = 0,
        Natural = 1,
        Adaptive = 2,
        AutoAbf = 3,
        // Automatic beamforming with the level threshold switching allowed or forbidden.
        AutomaticForbidden = AutoAbf,
        AutomaticAllowed = 4,
    }

    /// <summary>
    /// Each step has two names with the same value: Plus6Db and BOOSTGAIN_6DB are both 2. The
    /// stored value is the dB in the name divided by 3.
    /// </summary>
    public enum BoostGain
    {
        BOOSTGAIN_0DB = 0,
        BOOSTGAIN_3DB = 1,
        BOOSTGAIN_6DB = 2,
        BOOSTGAIN_9DB = 3,
        Plus0Db = BOOSTGAIN_0DB,
        Plus3Db = BOOSTGAIN_3DB,
        Plus6Db = BOOSTGAIN_6DB,
        Plus9Db = BOOSTGAIN_9DB,
    }

    /// <summary>
    /// EnvLp at 5 has no alias. Es and EsFineStructure reuse 1 and 3.
    /// </summary>
    public enum CpChannelOperationMode
    {
        Off = 0,
        Env = 1,
        Csss = 2,
        Cfs = 3,
        Bbp = 4,
        EnvLp = 5,
        // Envelope sampling, and envelope sampling with fine structure.
        Es = Env,
        EsFineStructure = Cfs,
    }

    public enum CpGatingOperationMode
    {
        Off = 0,
        On = 1,
        Syllable = 2,
        Gap = 3,
        F0 = 4,
    }

    /// <summary>
    /// The Ld_ names reuse 0 to 3. Cros and BiCros take 5 and 6, after FactorySettings at 4.
    /// </summary>
    public enum LateralConfiguration
    {
        RightUnilateral = 0,
        RightBiLateral = 1,
        LeftBilateral = 2,
        LeftUnilateral = 3,
        FactorySettings = 4,
        Ld_RightEarOnly = RightUnilateral,
        Ld_RightAndLeftEarParallel = RightBiLateral,
        Ld_BothAndLeftEar = LeftBilateral,
        Ld_LeftEarOnly = LeftUnilateral,
        Cros = 5,
        BiCros = 6,
    }

    /// <summary>
    /// Values run 0 to 8, with On last and Legacy just before it.
    /// </summary>
    public enum MapMaplawOperationMode
    {
        Isophone1 = 0,
        Isophone2 = 1,
        Isophone2Fft = 2,
        Preemphasis = 3,
        Preemphasis1 = 4,
        Preemphasis2 = 5,
        SShaped = 6,
        Legacy = 7,
        // The logarithmic maplaw switched on.
        On = 8,
    }

    public enum MapVolumeOperationMode
    {
        IBK = 0,
        RTI = 1,
        Linear = 2,
        TotalPulseWidth = 3,
        PulseAmplitude = 4,
    }

    /// <summary>
    /// Only 0 and 3 are named. A cast can still produce 1 or 2, which have no name.
    /// </summary>
    public enum MaplawCompressionMode
    {
        LookupTable = 0,
        ChannelSpecific = 3,
    }

    public enum MixInputSignals
    {
        MICROPHONE = 0,
        DIRECT_AUDIO_INPUT = 1,
        MIXED = 2,
        // Both inputs mixed, direct audio input only, microphone only.
        CccEnabled = MIXED,
        CcDisabled = DIRECT_AUDIO_INPUT,
        CccDisabled = MICROPHONE,
    }

    public enum MsfOperationMode
    {
        NORMAL = 0,
        OFF = 1,
        PASSTHROUGH = 2,
        ZEROOUT = 3,
    }

    /// <summary>
    /// Zero and One are alternate names for Off and On.
    /// </summary>
    public enum NrOperationMode
    {
        Off = 0,
        On = 1,
        Zero = Off,
        One = On,
    }

    /// <summary>
    /// PGAIN_BYPASS is 0, and the named gains rise by 3 dB per step, from 12 dB at 1 to 30 dB at 7.
    /// </summary>
    public enum PreampGain
    {
        PGAIN_BYPASS = 0,
        PGAIN_12DB = 1,
        PGAIN_15DB = 2,
        PGAIN_18DB = 3,
        PGAIN_21DB = 4,
        PGAIN_24DB = 5,
        PGAIN_27DB = 6,
        PGAIN_30DB = 7,
    }

    /// <summary>
    /// Disabled, ButtonV1Interface and LnsV1Interface reuse 0, 1 and 2.
    /// </summary>
    public enum RemoteControlInterface
    {
        Off = 0,
        Telecoil = 1,
        WirelessModule = 2,
        Disabled = Off,
        ButtonV1Interface = Telecoil,
        LnsV1Interface = WirelessModule,
    }

    /// <summary>
    /// Only one parameter set is named, at value 0.
    /// </summary>
    public enum ScParameterSet
    {
        SET_20180618 = 0,
    }

    /// <summary>
    /// Reserved holds 5, which keeps the later scene types at 6 to 10.
    /// </summary>
    public enum ScSceneType
    {
        Silence = 0,
        Background = 1,
        Music = 2,
        Speaker = 3,
        SpeechPlusNoise = 4,
        Reserved = 5,
        NonMoving = 6,
        CommonMoving = 7,
        CommonMovingCar = 8,
        LocalNoise = 9,
        Tv = 10,
    }

    /// <summary>
    /// Values run 0 to 3. An uninitialised field of this type reads as Aggressive.
    /// </summary>
    public enum ScSwitchingMode
    {
        Aggressive = 0,
        Moderate = 1,
        WithWnr = 2,
        WithoutWnr = 3,
    }

    public enum StmDatawordProtocol
    {
        Dp40X = 0,
        Dp40C = 1,
        Dp40Plus = 2,
        Dp40PlusPlus = 3,
        Dp40PlusPlusExtended = 4,
        Dp40PlusPlusModified = 5,
        // The same protocols under the names the default electrode map uses.
        Legacy33 = Dp40X,
        Safe = Dp40C,
        Bands20 = Dp40Plus,
        Basic21 = Dp40PlusPlus,
        Advanced16to21 = Dp40PlusPlusExtended,
        Advanced21to16 = Dp40PlusPlusModified,
        /// <summary>
        /// S04, S08 and S12 continue at 6 to 8, after the aliased block.
        /// </summary>
        S04 = 6,
        S08 = 7,
        S12 = 8,
    }

    /// <summary>
    /// None is an alias of Off. The 5kHz and 20kHz variants alternate from 1 to 4.
    /// </summary>
    public enum StmEmsMode
    {
        Off = 0,
        Normal_5kHz = 1,
        Normal_20kHz = 2,
        ALawCompressed_5kHz = 3,
        ALawCompressed_20kHz = 4,
        None = Off,
    }

    /// <summary>
    /// ContinuousInterleavedSampling shares 0 with Sequential, and ConditionalInterleavedSampling
    /// takes 2.
    /// </summary>
    public enum StmImplantOperationMode
    {
        Sequential = 0,
        Simultaneous = 1,
        ContinuousInterleavedSampling = Sequential,
        ConditionalInterleavedSampling = 2,
    }

    /// <summary>
    /// None is 7, not 0, so an uninitialised field of this type reads as C40.
    /// </summary>
    public enum StmImplantType
    {
        C40 = 0,
        C40PLUS = 1,
        CONCERTO = 2,
        PULSAR = 3,
        SONATA = 4,
        SYNCHRONY = 5,
        FUTURE = 6,
        None = 7,
        Pi3 = 8,
        Pi4 = 9,
        Xl3 = 10,
        PipXtra = 11,
        Pi3Eas01 = 12,
        Pi4Eas01 = 13,
    }

    /// <summary>
    /// Ipg0 is 4, after the others. The IpgValNN aliases cover only 0 to 3.
    /// </summary>
    public enum StmInterPhaseGap
    {
        Ipg2_1 = 0,
        Ipg10 = 1,
        Ipg20 = 2,
        Ipg30 = 3,
        Ipg0 = 4,
        IpgVal00 = Ipg2_1,
        IpgVal01 = Ipg10,
        IpgVal02 = Ipg20,
        IpgVal03 = Ipg30,
    }

    /// <summary>
    /// Values run 0 to 3. An uninitialised field of this type reads as Envelope.
    /// </summary>
    public enum StmNofMInput
    {
        Envelope = 0,
        NrGain = 1,
        Maplaw = 2,
        CurrentValue = 3,
    }

    public enum StmNofMMode
    {
        Normal = 0,
        PreferLfChs = 1,
    }

    public enum StmPulseShape
    {
        Biphasic = 0,
        Triphasic = 1,
    }

    public enum StmSignumFirstPhase
    {
        Anodic = 0,
        Cathodic = 1,
    }

    /// <summary>
    /// On is an alias of TransientReduction at 1.
    /// </summary>
    public enum TrOperationMode
    {
        Off = 0,
        TransientReduction = 1,
        OnsetEnhancement = 2,
        OnsetSuppression = 3,
        HighLevelEnhancement = 4,
        HighLevelSuppression = 5,
        On = TransientReduction,
    }

    /// <summary>
    /// The values do not run Mild, Moderate, Strong: Strong is 2 and Moderate is 3.
    /// </summary>
    public enum WnrMode
    {
        Off = 0,
        Mild = 1,
        Strong = 2,
        Moderate = 3,
    }

    /// <summary>
    /// Values run 0 to 3. An uninitialised field of this type reads as Upperbound.
    /// </summary>
    public enum ZcLimitationMode
    {
        Upperbound = 0,
        CenterFrequencyNextChannel = 1,
        UpperboundNextChannel = 2,
        FsHalf = 3,
    }

    /// <summary>
    /// Values run 0 to 3, with Mixture last.
    /// </summary>
    public enum ZcOperationMode
    {
        ZC = 0,
        Limitation = 1,
        Smoothing = 2,
        Mixture = 3,
    }

    /// <summary>
    /// Values run 0 to 2, matching ZcSignalEventOnsetThreshold.
    /// </summary>
    public enum ZcSignalEventAmplitudeThreshold
    {
        Low = 0,
        Middle = 1,
        High = 2,
    }

    /// <summary>
    /// OnsetHighAmplitude at 2 follows Onset and HighAmplitude.
    /// </summary>
    public enum ZcSignalEventMode
    {
        Onset = 0,
        HighAmplitude = 1,
        OnsetHighAmplitude = 2,
    }

    public enum ZcSignalEventOnsetThreshold
    {
        Low = 0,
        Middle = 1,
        High = 2,
    }

    /// <summary>
    /// Values run 0 to 2. An uninitialised field of this type reads as Soft.
    /// </summary>
    public enum ZcSmoothingMode
    {
        Soft = 0,
        Moderate = 1,
        Strong = 2,
    }
}
