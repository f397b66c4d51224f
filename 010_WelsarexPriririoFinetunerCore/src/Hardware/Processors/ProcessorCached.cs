/*
 * Defines a processor as a cached medical device implementing IProcessor, adding no members.
 */
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
	public class ProcessorCached : BaseMedicalDeviceCached, IProcessor
	{
		/// <summary>
		/// Passes name and id unchanged to the base; id defaults to empty.
		/// </summary>
		public ProcessorCached([NotNull] string name, [NotNull] string id = "") : base(name, id)
		{
		}
	}
}
