using System;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    /// <summary>
    /// Master reset; any exception while sending is ignored because the connection drops during the
    /// reset.
    /// </summary>
    internal class TriggerAsicMasterReset : TriggerCommand
    {
        private static readonly byte[] commandData = { 0x2E, 0x00, 0x00, 0x00, 0x00, 0x96 };

        public TriggerAsicMasterReset() : base(commandData) { }

        public override void Execute(II2cSocket i2cSocket, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                base.Execute(i2cSocket, cancellationToken);
            }
            catch (Exception)
            {
                // While master reset the I2cSocket get disconnected due the nano reset.
                // Therefore a exception may be received while execute the TMR command.
                // To enable retry to connect after TMR a catch is enabled to ignore 
                // the exception
            }
        }
    }
}
