/*
 * Holds two doubles, Alpha and Beta, which start at zero.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class CicMetadata
	{
		#region Properties

		public double Alpha { get; set; }

		public double Beta { get; set; }

		#endregion
	}
}
