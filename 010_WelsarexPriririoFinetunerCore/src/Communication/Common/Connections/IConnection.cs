using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using System;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections
{
    /// <summary>
    /// Base for every connection: state tracking, closing and disposal.
    /// </summary>
    public interface IConnection : IService, IConnectionState, IDisposable
    {
        /// <summary>
        /// Closes the underlying connection. Use this method instead of Dispose if reusing a connection impinstance is necessary.
        /// </summary>
        void Close();
    }
}
