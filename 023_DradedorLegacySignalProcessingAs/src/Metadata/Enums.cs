/*
 * Declares enumerations of named modes, levels and settings, with no logic. Members take implicit
 * values from 0 in declaration order unless one is set, so inserting or reordering members changes
 * the numbers of those that follow. A default-initialized value of any of these types is 0, its
 * first listed member.
 */
namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
	public enum ScSceneType
	{
		Silence,
		Background,
		Music,
		Speaker,
		SpeechPlusNoise,
		/// <summary>
		/// Reserved takes 5. The aliases below reuse 0, 1, 3 and 4, so each scene converts to the
		/// same number under either name.
		/// </summary>
		Reserved,
		// The names the hardware assembler gives the scenes.
		Quiet = Silence, Noise = Background, Speech = Speaker, SpeechInNoise = SpeechPlusNoise
	}

	public enum ScSwitchingMode
	{
		Aggressive,//Eg 60dB
		Moderate,// EG 50dB
	}

	public enum NrOperationMode
	{
		Off,
		On,
		Auto
	}

	public enum AmsNrOperationMode
	{
		Off,
		On,
		SyncToAsicNr
	}

	public enum CpChannelOperationMode
	{
		Off,
		Env,
		Csss,
		Cfs,
		Bbp,
		EnvLp
	}

	public enum CpGatingOperationMode
	{
		Off,
		On,
		Syllable,
		Gap,
		F0
	}

	public enum BfOperationMode
	{
		Omni,
		Natural,
		Adaptive,
		AutoAbf
	}

	public enum BfAbfAutoLevelThreshold
	{
		Low,
		Moderate,
		High,
	}

	public enum ZcOperationMode
	{
		ZC,
		Limitation,
		Smoothing,
		Mixture
	}

	public enum ZcLimitationMode
	{
		Upperbound,
		CenterFrequencyNextChannel,
		UpperboundNextChannel,
		FsHalf,
	}

	public enum ZcSmoothingMode
	{
		Soft,
		Moderate,
		Strong
	}

	public enum ZcSignalEventMode
	{
		Onset,
		HighAmplitude,
		OnsetHighAmplitude,
	}

	public enum ZcSignalEventOnsetThreshold
	{
		Low,
		Middle,
		High,
	}

	public enum ZcSignalEventAmplitudeThreshold
	{
		Low,
		Middle,
		High,
	}

	public enum WnrMode
	{
		Off,
		Mild,//8dB
		Strong,//12dB
	}

	public enum TrOperationMode
	{
		Off,
		TransientReduction,
		OnsetEnhancement,
		OnsetSuppression,
		HighLevelEnhancement,
		HighLevelSuppression
	}

	public enum MixInputSignals
	{
		MICROPHONE,
		DIRECT_AUDIO_INPUT,
		MIXED
	}

	public enum PreampGain
	{
		/// <summary>
		/// PGAIN_BYPASS is 0 and each later step is one higher, so PGAIN_12DB is 1 and PGAIN_30DB
		/// is 7.
		/// </summary>
		PGAIN_BYPASS,
		PGAIN_12DB,
		PGAIN_15DB,
		PGAIN_18DB,
		PGAIN_21DB,
		PGAIN_24DB,
		PGAIN_27DB,
		PGAIN_30DB,
	}

	public enum BoostGain
	{
		/// <summary>
		/// BOOSTGAIN_0DB is 0, up to BOOSTGAIN_9DB at 3.
		/// </summary>
		BOOSTGAIN_0DB,
		BOOSTGAIN_3DB,
		BOOSTGAIN_6DB,
		BOOSTGAIN_9DB,
	}

	public enum MsfOperationMode
	{
		NORMAL,
		OFF,
		PASSTHROUGH,
		ZEROOUT
	}

	public enum ScParameterSet
	{
		SET_20180618,
		Disabled
	}

	public enum LateralConfiguration
	{
		RightUnilateral,
		RightBiLateral,
		LeftBilateral,
		LeftUnilateral,
		/// <summary>
		/// FactorySettings takes 4, after the four side configurations.
		/// </summary>
		FactorySettings
	}

	public enum MapMaplawOperationMode
	{
		Isophone1,
		Isophone2,
		Isophone2Fft,
		Preemphasis,
		Preemphasis1,
		Preemphasis2,
		SShaped,
		Legacy,
	}

	public enum MapVolumeOperationMode
	{
		IBK,
		RTI,
		Linear,
	}

	public enum MaplawCompressionMode
	{
		LookupTable,
		/// <summary>
		/// Explicitly 3, so the values 1 and 2 have no name.
		/// </summary>
		ChannelSpecific=3
	}

	public enum StmSignumFirstPhase
	{
		Anodic,
		Cathodic
	}

	public enum StmPulseShape
	{
		Biphasic,
		Triphasic
	}

	public enum StmNofMMode
	{
		Normal,
		PreferLfChs
	}

	public enum StmNofMInput
	{
		Envelope,
		NrGain,
		Maplaw,
		CurrentValue
	}

	public enum StmImplantOperationMode
	{
		Sequential,
		Simultaneous
	}

	public enum AmsOperationMode
	{
		/// <summary>
		/// The asp2 nine bands default setting
		/// </summary>
		NineBandsDefault,
		SevenBandsConfig1,
		EightBandsConfig1,
		EightBandsConfig2,

		SevenBandsLegacy,
	}

	public enum StmInterPhaseGap
	{
		Ipg2_1,
		Ipg10,
		Ipg20,
		Ipg30,
		/// <summary>
		/// Ipg0 is declared last, so it takes 4 rather than 0.
		/// </summary>
		Ipg0
	}

	public enum StmImplantType
	{
		C40,
		C40PLUS,
		CONCERTO,
		PULSAR,
		SONATA,
		SYNCHRONY,
		FUTURE
	}

	public enum StmDatawordProtocol
	{
		Dp40X,
		Dp40C,
		Dp40Plus,
		Dp40PlusPlus,
		Dp40PlusPlusExtended,
		Dp40PlusPlusModified
	}

	public enum RemoteControlInterface
	{
		Off,
		Telecoil,
		WirelessModule
	}

	public enum StmEmsMode
	{
		/// <summary>
		/// Off is 0, so a default-initialized StmEmsMode reads as Off.
		/// </summary>
		Off,
		Normal_5kHz,
		Normal_20kHz,
		ALawCompressed_5kHz,
		ALawCompressed_20kHz,
	}
}
