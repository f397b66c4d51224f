using System.Threading;
using System.Threading.Tasks;
using Dradedor.Core.Utility.Common.KeyManagement;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// Supplies the keys that verify a processor's signed descriptive data.
    /// </summary>
    public interface IProcessorDescriptiveDataKeyStore : IService
    {
        Task<IAsymmetricKeyStore> GetAsymmetricKeyStore(CancellationToken cancellationToken = default(CancellationToken));
    }
}
