namespace Dradedor.Core.Hardware.Contracts.Measurements
{

	/// <summary>
	///     Holds basic measurement settings, which are common for all type of PIFT jobs. These settings are used by the processor during the measurement.
	/// </summary>
	public class GeneralSettings
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="GeneralSettings"/> class.
		/// </summary>
		/// <param name="primaryPoweringPhase">Minimum value = 2 (100 msec), Maximum value = 10 (500 msec), Default = 3 (150 msec)</param>
		/// <param name="secondaryPoweringPhase">Minimum value = 14 (700 msec), Maximum value = 28 (1400 msec), Default = 18 (900 msec)</param>
		/// <param name="extendingPowerPhase">Minimum value = 0 (0 msec), Maximum value = 16 (800 msec), Default = 4 (200 msec)</param>
		public GeneralSettings(byte primaryPoweringPhase, byte secondaryPoweringPhase, byte extendingPowerPhase,
			byte feedbackTriggerDelay, byte feedbackResponseDelay, byte feedbackStartPatternLength)
		{
			// Values are stored as given with no range check, so the documented limits are left to
			// the caller. Each unit is 50 msec, for example 3 gives 150 msec and 18 gives 900
			// msec.
			this.PrimaryPoweringPhase = primaryPoweringPhase;
			this.SecondaryPoweringPhase = secondaryPoweringPhase;
			this.ExtendingPowerPhase = extendingPowerPhase;
			this.FeedbackTriggerDelay = feedbackTriggerDelay;
			this.FeedbackResponseDelay = feedbackResponseDelay;
			this.FeedbackStartPatternLength = feedbackStartPatternLength;
		}

		/// <summary>
		///     Minimum value = 2 (100 msec), Maximum value = 10 (500 msec), Default = 3 (150 msec)
		/// </summary>
		public byte PrimaryPoweringPhase { get; }

		/// <summary>
		///     Minimum value = 14 (700 msec), Maximum value = 28 (1400 msec), Default = 18 (900 msec)
		/// </summary>
		public byte SecondaryPoweringPhase { get; }

		/// <summary>
		///     Minimum value = 0 (0 msec), Maximum value = 16 (800 msec), Default = 4 (200 msec)
		/// </summary>
		public byte ExtendingPowerPhase { get; }

		/// <summary>
		/// Stored as a raw byte with no range check or unit applied here.
		/// </summary>
		public byte FeedbackTriggerDelay { get; }

		/// <summary>
		/// Stored as a raw byte with no range check or unit applied here.
		/// </summary>
		public byte FeedbackResponseDelay { get; }

		/// <summary>
		/// Stored as a raw byte with no range check or unit applied here.
		/// </summary>
		public byte FeedbackStartPatternLength { get; }
	}
}
