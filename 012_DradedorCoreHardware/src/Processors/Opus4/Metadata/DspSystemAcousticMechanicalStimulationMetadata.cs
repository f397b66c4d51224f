/*
 * Holds only the system-level acoustic/mechanical stimulation mode, which defaults to
 * SevenBandsLegacy.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSystemAcousticMechanicalStimulationMetadata
	{
		#region Properties

		public AmsOperationMode OperationMode { get; set; } = AmsOperationMode.SevenBandsLegacy;

		#endregion
	}
}
