/*
 * Declares a front-end interactions section that has only an empty constructor and no settings.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class FrontEndInteractionsMetadata
	{
		#region Constructors

		public FrontEndInteractionsMetadata()
		{
		}

		#endregion Constructors
	}
}
