using System;
using System.Collections;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Connectivity
{
    /// <summary>
    /// Reads are two steps: StartRead asks for data and Read hands frames to the callback. Firmware
    /// writes are SendCommand, then Write per block, then Flush.
    /// </summary>
    public interface ICoilSocket
    {
        /// <summary>
        ///     Requests data from the implant.
        /// </summary>
        void StartRead();

        /// <summary>
        ///     Reads results from the implant.
        /// </summary>
        /// <param name="readAction">An action which takes a collection of bit arrays as its argument.</param>
        void Read(Action<IEnumerable<BitArray>> readAction);

        /// <summary>
        ///     Sends a command to the coil.
        /// </summary>
        /// <param name="commandByte">The byte which identifies the command.</param>
        /// <param name="commandParameters">The byte array which contains the command parameters.</param>
        /// <param name="immediately">
        ///     Sets whether a command should be sent to the coil immediately (true) or stored as another
        ///     parameter for the next command (false).
        /// </param>
        void SendCommand(byte commandByte, byte[] commandParameters = null, bool immediately = false);

        /// <summary>
        /// Communicates with the coil.
        /// </summary>
        /// <param name="data">byte array to send to the coil.</param>
        /// <param name="receiveAckAction">Action to call when the ack byte is received.</param>
        void Write(byte[] data, Action<byte[]> receiveAckAction);

        /// <summary>
        /// Communicates with the coil.
        /// </summary>
        /// <param name="verifyCrcFunction">Action to call when the crc byte(s) are received.</param>
        void Flush(Func<byte[], bool> verifyCrcFunction);
    }
}
