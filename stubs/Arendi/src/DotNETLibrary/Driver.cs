// Stand-in for the Arendi .NET library's serial driver interface (namespace
// Communication.Serial.Driver): what a byte link offers the frame protocol. Interface and values only.
using System;
using Arendi.DotNETLibrary.Log;

namespace Arendi.DotNETLibrary.Communication.Serial.Driver
{
    public interface IConnection : IDisposable
    {
        /// <summary>Milliseconds a transmission may take.</summary>
        int TransmitTimeout { get; set; }

        /// <summary>Milliseconds the link takes to carry data to the other side.</summary>
        int PropagationDelay { get; set; }

        ILog Log { get; }
        event EventHandler<DataReceivedEventArgs> DataReceived;
        event EventHandler<DataTransmittedEventArgs> DataTransmitted;
        void Open();
        void Close();
        void TransmitData(byte[] buffer, int offset, int count);
    }

    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(byte[] data) => Data = data;

        public byte[] Data { get; }
    }

    public class DataTransmittedEventArgs : EventArgs
    {
    }
}
