namespace Dradedor.Core.Hardware.Contracts.Measurements
{
	/// <summary>
	///     Holds PIFT related settings, which are used by the processor during the measurement.
	/// </summary>
	public class PiftSettings
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="PiftSettings"/> class.
		/// </summary>
		public PiftSettings(byte indexBeginPreproc, byte indexEndPreproc)
		{
			// The two indexes are not checked against each other, so an end index below the begin
			// index is accepted.
			this.IndexBeginPreproc = indexBeginPreproc;
			this.IndexEndPreproc = indexEndPreproc;
		}

		public byte IndexBeginPreproc { get; }

		public byte IndexEndPreproc { get; }
	}
}
