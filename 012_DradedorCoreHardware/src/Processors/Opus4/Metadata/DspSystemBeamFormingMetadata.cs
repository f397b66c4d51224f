/*
 * Declares a system beam-forming section that has only an empty constructor and no settings.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSystemBeamFormingMetadata
	{
		#region Constructors

		public DspSystemBeamFormingMetadata()
		{
		}

		#endregion Constructors
	}
}
