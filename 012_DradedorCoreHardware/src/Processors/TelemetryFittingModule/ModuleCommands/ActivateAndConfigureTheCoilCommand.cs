using System;

namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{    
    /// <summary>
    /// Represents a command activating the correct configuration in the telemetry-and-fitting module,
    /// after setting the Finetuner and Transmitter tuning bits.
    /// </summary>
    internal class ActivateAndConfigureTheCoilCommand : ControlCommand
    {
        /// <summary>
        /// The first 8 bytes come from the FineTuner specific data,
        /// the 24 bit command.
        /// </summary>
        private readonly byte[] commandData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateAndConfigureTheCoilCommand"/> class.
        /// </summary>
        /// <param name="dataForFinetuner">The 64 bits of settings and data provided for the finetuner configuration.</param>
        /// <param name="coilDedicatedData">The 24 bits of coil dedicated settings.</param>
        public ActivateAndConfigureTheCoilCommand(byte[] dataForFinetuner, byte[] coilDedicatedData) : base(7)
        {
            // Eight finetuner bytes followed by three coil bytes, 11 bytes in total.
            commandData = new byte[11];

            // Only the first 8 and first 3 bytes of the inputs are copied; shorter arrays throw
            // IndexOutOfRangeException and extra bytes are ignored.
            for (int i = 0; i <= 7; i++)
                commandData[i] = dataForFinetuner[i];

            for (int i = 8; i <= 10; i++)
                commandData[i] = coilDedicatedData[i - 8];
        }

        /// <inheritdoc cref="ITelemetryAndFittingModuleCommand.ThrowIfPreconditionsNotMet" />
        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
            // Accepted only in Idle mode, so idle mode and its settings must be set before the
            // coil is configured.
            if (mode != Mode.Idle)
                throw new InvalidOperationException("Cannot execute the command since the preconditions are not met.");
        }

        /// <inheritdoc cref="Api.ManagedCommand.GetCommandData" />
        protected override byte[] GetCommandData()
        {
            return commandData;
        }
    }
}
