/*
 * Base for fitting-module commands that each consist of one fixed I2C write to address 110, using
 * the bytes passed to the constructor. Execute sends that write, and the precondition check
 * accepts everything unless a subclass overrides it.
 */
using System;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    internal abstract class TriggerCommand : ITelemetryAndFittingModuleCommand
    {
        private readonly I2cCmdWrite command;
        private const int asp2AsicFittingInterface = 110;

        protected TriggerCommand(byte[] commandData)
        {
            // The write command is built once and the same instance is sent on every Execute call.
            command = new I2cCmdWrite(asp2AsicFittingInterface, commandData, true, TimeSpan.Zero);
        }

        public virtual void Execute(II2cSocket i2cSocket, CancellationToken cancellationToken = default(CancellationToken))
        {
            i2cSocket.Execute(new[] {command}, cancellationToken);
        }

        public virtual void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
        }
    }
}
