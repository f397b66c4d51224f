/*
 * IService contract that answers whether a processor descriptor string is acceptable.
 */
using Welsarex.Core;

namespace Finetuner.Services.Hardware.NearFieldSearch
{
	public interface INearFieldSearchProcessorDescriptorValidator : IService
	{
		bool IsValid(string processorDescriptor);
	}
}
