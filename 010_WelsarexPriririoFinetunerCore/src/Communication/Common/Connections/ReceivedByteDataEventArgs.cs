/*
 * Carries a block of received bytes to event handlers. The array is stored by reference, so
 * handlers share it.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections
{
    using System;

    public class ReceivedByteDataEventArgs : EventArgs
    {
        private readonly byte[] _receivedData;
        public byte[] ReceivedData { get { return this._receivedData; } }

        public ReceivedByteDataEventArgs(byte[] receivedData)
        {
            this._receivedData = receivedData;
        }
    }
}
