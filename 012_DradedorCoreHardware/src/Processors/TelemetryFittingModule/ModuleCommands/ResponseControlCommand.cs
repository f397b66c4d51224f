/*
 * Base for control commands that expect a reply. Execute sends the subclass's I2C list, takes the
 * data of the second result, trims it and passes the payload to ProcessResponse. Subclasses
 * therefore override TransformControlCommandToI2C to put a read after the base write, so that the
 * reply arrives as the second result.
 */
using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal abstract class ResponseControlCommand : ControlCommand
    {
        protected ResponseControlCommand(byte controlCommandIdentifier)
            : base(controlCommandIdentifier)
        { }

        public override void Execute(II2cSocket i2cSocket, System.Threading.CancellationToken cancellationToken = default)
        {
            IReadOnlyList<I2cCmdBase> i2CCommand = TransformControlCommandToI2C();

            // Sending the control command to the AMS43xx with I2C and reading back the response.
            IReadOnlyList<I2cCmdResult> commandResult = i2cSocket.Execute(i2CCommand, cancellationToken);

            byte[] responseBuffer = commandResult[1].Data.GetValueOrDefault();  // second element contains the I2C data
            byte[] response = GetResponse(responseBuffer);

            ProcessResponse(response);
        }

        /// <summary>
        /// Rejects null or fewer than four bytes, then drops two leading and two trailing bytes;
        /// e.g. a 7-byte read yields 3 payload bytes, and exactly 4 bytes yields an empty payload.
        /// </summary>
        protected byte[] GetResponse(byte[] i2CData)
        {
            if (i2CData == null || i2CData.Length < 4)
                throw new TelemetryCommandException("Did not receive any or too less results from the telemetry and fitting module.", TelemetryCommandExceptionReason.TooLessDatafromTelemetryAndFittingModuleReceived);

            // the leading 2 bytes and the trailing 2 bytes are cut off
            byte[] response = new byte[i2CData.Length - 4];
            Buffer.BlockCopy(i2CData, 2, response, 0, response.Length);

            return response;
        }

        protected abstract void ProcessResponse(byte[] response);
    }
}
