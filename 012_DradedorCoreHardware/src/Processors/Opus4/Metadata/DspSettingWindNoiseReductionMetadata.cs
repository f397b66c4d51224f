/*
 * Holds the wind noise reduction mode, which defaults to Mild, and an Exclusive flag that starts
 * off.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingWindNoiseReductionMetadata
	{
		#region Properties

		public WnrMode Mode { get; set; } = WnrMode.Mild;

		public bool Exclusive { get; set; }

		#endregion
	}
}
