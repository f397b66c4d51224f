/*
 * Holds only the signal classification parameter set, which starts at the enum's zero value.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DspSystemSignalClassificationMetadata
	{
		#region Properties

		public ScParameterSet ParameterSet { get; set; }

		#endregion
	}
}
