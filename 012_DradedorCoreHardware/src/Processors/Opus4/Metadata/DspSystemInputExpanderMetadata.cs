/*
 * Holds one value, the input power estimation minimum in dB SPL.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSystemInputExpanderMetadata
	{
		#region Properties

		public double InputPowerEstimationMinPow_dBSPL { get; set; } = 28.400093567170046;

		#endregion
	}
}
