/*
 * Connection whose reads and writes all go through one exposed Stream.
 */
using Welsarex.Core;
using System.IO;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections
{
    public interface IStreamConnection : IConnection, IService
    {
        Stream Stream { get; }
    }
}
