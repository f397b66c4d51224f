/*
 * Transport for a coil. A read is started with StartRead and collected by a callback over raw bit
 * arrays. Commands are sent directly, and writes and flushes report back through callbacks.
 */
namespace Dradedor.Core.Hardware.Contracts.Connectivity
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public interface ICoilSocket
    {
        void StartRead();

        void Read(Action<IEnumerable<BitArray>> readAction);

        void SendCommand(byte commandByte, byte[] commandParameters = null, bool immediately = false);

        void Write(byte[] data, Action<byte[]> receiveAckAction);

        void Flush(Func<byte[], bool> verifyCrcFunction);
    }
}
