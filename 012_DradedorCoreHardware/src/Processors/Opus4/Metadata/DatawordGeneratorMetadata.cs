/*
 * Declares a metadata class with no members; ProgramBankMetadata still creates one instance of it.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
	public class DatawordGeneratorMetadata
	{
		#region Properties

		#endregion
	}
}
