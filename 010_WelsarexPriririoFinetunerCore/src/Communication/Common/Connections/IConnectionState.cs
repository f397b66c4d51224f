/*
 * Exposes a connection's current ConnectionState and raises StateChanged when that state moves.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware;
using System;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections
{
    public interface IConnectionState
    {
        ConnectionState State { get; }

        event EventHandler<ConnectionStateEventArgs> StateChanged;
    }
}
