/*
 * Runs batches of processor I2C commands through the wireless relay. Each Execute call opens a new
 * WI2C session for the configured side and key, runs the commands in it and disposes it, so no
 * session stays open between calls. Failures are logged and reported as false rather than thrown.
 * ExecuteProcessorI2C only forwards to Execute, so both interfaces share one code path.
 */
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    public class WirelessRelayI2cSequenceExecutor : Service, IProcessorI2c, II2cSequenceExecutor
    {
        private readonly IWirelessRelay _wirelessRelay;
        private readonly ProcessorSide _side;
        private readonly byte[] _processorKey;

        public WirelessRelayI2cSequenceExecutor(IWirelessRelay wirelessRelay, ProcessorSide side, byte[] processorKey)
        {
            // The relay and key are checked up front because every session needs both. The side is
            // a value type and is not checked.
            _wirelessRelay = wirelessRelay ?? throw new System.ArgumentNullException("wirelessRelay can't be null");
            _side = side;
            _processorKey = processorKey ?? throw new System.ArgumentNullException("processorKey can't be null");
        }

        public bool Execute(System.Collections.Generic.IEnumerable<I2cCommandBase> commands, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            bool result = false;

            try
            {
                // The using block disposes the session even when running the commands throws,
                // before the catch below logs the error.
                using (var wi2cSession = _wirelessRelay.CreateWi2cSession(_side, _processorKey, cancellationToken))
                {
                    result = wi2cSession.ExecuteProcessorI2C(commands, cancellationToken);
                }
            }
            catch(System.Exception e)
            {
                PortableLogger.Instance.Debug(this.GetType().Name, e.Message + " " + e.StackTrace);
            }

            return result;
        }

        public bool ExecuteProcessorI2C(System.Collections.Generic.IEnumerable<I2cCommandBase> commands, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            return Execute(commands, cancellationToken);
        }
    }
}
