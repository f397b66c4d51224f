/*
 * Abstract base for objects that open I2C sessions to a processor over BLE. It keeps the processor
 * type and an ID string, both set through the constructor. It follows the standard dispose
 * pattern: Dispose() calls the subclass's Dispose(true) and suppresses finalization, and the
 * finalizer calls Dispose(false). A subclass should therefore release managed resources only when
 * the flag is true.
 */
using System;
using System.Threading;
using Arendi.BleLibrary.Remote;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    internal abstract class BleProcessorI2cSessionCreatorBase : IProcessorI2cSessionCreator, IDisposable
    {
        private readonly string _id;
        private readonly Dradedor.Core.CommonTypes.ProcessorType _processorType;

        /// <summary>
        /// Passed through unchanged. BiMoCuLegacyToMfdDriverConnector parses it as an integer
        /// device address.
        /// </summary>
        public string ID => _id;

        public Dradedor.Core.CommonTypes.ProcessorType ProcessorType => _processorType;

        protected BleProcessorI2cSessionCreatorBase(Dradedor.Core.CommonTypes.ProcessorType processorType, string id)
        {
            _processorType = processorType;
            _id = id;
        }

        ~BleProcessorI2cSessionCreatorBase()
        {
            Dispose(false);
        }

        public abstract IProcessorI2cSession Create(CancellationToken cancellationToken = default);

        /// <summary>
        /// Closes the current connection but leaves the creator usable, so Create can be called
        /// again afterwards, as happens on a processor reboot.
        /// </summary>
        public abstract void DisposeSession();

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected abstract void Dispose(bool disposing);
        #endregion
    }
}
