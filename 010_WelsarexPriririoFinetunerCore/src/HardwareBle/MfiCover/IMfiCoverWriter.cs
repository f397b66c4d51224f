/*
 * Writes a configuration to the cover asynchronously; the progress callback takes no arguments, so
 * it can only signal that progress was made.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IMfiCoverWriter
	{
		Task WriteConfiguration(MfiCoverConfiguration config,
			int timeout = 10000,
			CancellationToken cancellationToken = default(CancellationToken),
			Action progress = null);
	}
}
