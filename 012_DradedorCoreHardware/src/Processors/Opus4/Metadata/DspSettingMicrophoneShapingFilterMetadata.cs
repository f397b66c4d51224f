/*
 * Holds only the microphone shaping filter operation mode, which starts at the enum's zero value.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingMicrophoneShapingFilterMetadata
	{
		#region Properties

		public MsfOperationMode OperationMode { get; set; }

		#endregion
	}
}
