/*
 * Long local names for the MfiCover in normal mode and in DFU mode.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle
{
	public static class LongLocalNameConstants
	{
		public const string MfiCover = "DRADEDOR AudioStream";
		public const string MfiCoverDfu = "DRADEDOR AudioStream DFU";
	}
}
