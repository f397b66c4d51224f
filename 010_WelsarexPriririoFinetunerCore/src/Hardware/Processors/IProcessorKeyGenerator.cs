/*
 * Service that fetches a processor's key bytes asynchronously from its id.
 */
using Welsarex.Core;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public interface IProcessorKeyGenerator : IService
    {
        Task<byte[]> GetProcessorKey(int processorId);
    }
}
