/*
 * Message-based connection: Send returns an int, and incoming bytes arrive through the
 * DataReceived event instead of a stream.
 */
using Welsarex.Core;
using System;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections
{
    public interface IDatagramConnection : IConnection, IService
    {
        int Send(byte[] data);
        int Send(byte[] data, int bytes);

        event EventHandler<ReceivedByteDataEventArgs> DataReceived;
    }
}
