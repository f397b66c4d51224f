/*
 * Wireless relay that also acts as a medical device. It is opened on an endpoint with an
 * authentication device type, then reaches the processor on a given ProcessorSide. Through that
 * processor it reads the processor id, sends remote control commands, fetches processor data or
 * creates an I2C session. Close ends the link, and Dispose is also available.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using MasterCommandPayloads = Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    public interface IWirelessRelay : IMedicalDevice, IDisposable
    {
        string PhysicalAddress { get; }
        Task Open(IEndpoint endpoint, MasterCommandPayloads.AuthDeviceType authDeviceType, CancellationToken cancellationToken = default(CancellationToken));
        void Close();
        /// <summary>
        /// The result is nullable, so callers must handle a side that has no processor id.
        /// </summary>
        int? GetProcessorId(ProcessorSide side);
        /// <summary>
        /// The timeout defaults to 3000, and success is returned as a bool.
        /// </summary>
        bool SendRemoteControlCommand(ProcessorSide side, RemoteControlCommandBase command, CancellationToken cancellationToken = default(CancellationToken), int timeout = 3000);
        /// <summary>
        /// Processor data comes back as a separate IMedicalDevice, obtained with the supplied
        /// processor key.
        /// </summary>
        Task<IMedicalDevice> GetProcessorData(ProcessorSide processorSide, byte[] processorKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates a processor i2c session
        /// </summary>
        /// <param name="processorKey">key used for wi2 i2c authentication. If null wi3 i2c authentication is used.</param>
        /// <returns>processor i2c session</returns>
        IProcessorI2cSession CreateWi2cSession(ProcessorSide side, byte[] processorKey, CancellationToken cancellationToken = default(CancellationToken));
    }
}
