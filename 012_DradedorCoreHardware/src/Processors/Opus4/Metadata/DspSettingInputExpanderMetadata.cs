/*
 * Holds input expander parameters with separate microphone and telecoil sets. Both use 0 ms
 * attack, 160 ms release and a 0.5 ratio, but the telecoil threshold is 10 dB higher (48.4 against
 * 38.4 dB SPL).
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSettingInputExpanderMetadata
	{
		#region Properties

		public bool OperationMode { get; set; }

		public double MicAttack_ms { get; set; }

		public double MicRelease_ms { get; set; } = 160;

		public double MicThreshold_dBSPL { get; set; } = 38.4;

		public double MicRatio_dBInOvrdBOut { get; set; } = 0.5;

		public double TelecoilAttack_ms { get; set; }

		public double TelecoilRelease_ms { get; set; } = 160;

		public double TelecoilThreshold_dBSPL { get; set; } = 48.4;

		public double TelecoilRatio_dBInOvrdBOut { get; set; } = 0.5;

		#endregion
	}
}
