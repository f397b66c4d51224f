/*
 * Packs two timeouts into the single data byte of the keep-alive and connection-loss control
 * command, which sets no preconditions.
 */
namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.ModuleCommands
{
    internal class SetKeepAliveAndConnectionLossTimeoutCommand : ControlCommand
    {
        private readonly byte[] commandData;

        public SetKeepAliveAndConnectionLossTimeoutCommand(short keepAliveTimeout, short connectionLossTimeout)
            : base(TelemetryModuleCommands.CmdSetKeepAliveAndConnectionLossTimeout)
        {
            // Keep-alive fills bits 3 to 6 and connection loss fills bits 0 to 2, and larger
            // inputs are cut to those widths. For example, 5 and 3 give (5<<3)+3 = 43 = 0x2B.
            byte data = (byte)(((keepAliveTimeout & 0x0F) << 3) + (connectionLossTimeout & 7));
            commandData = new[]{
                data
            };
        }

        public override void ThrowIfPreconditionsNotMet(DataProtocol dataProtocol, Mode mode, bool errorFlag)
        {
        }

        protected override byte[] GetCommandData()
        {
            return commandData;
        }
    }
}
