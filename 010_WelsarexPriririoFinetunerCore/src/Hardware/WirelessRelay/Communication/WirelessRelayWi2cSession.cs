/*
 * Wraps an I2C sequence executor as a session. Execute and ExecuteProcessorI2C both forward to
 * that executor, and a close action supplied by the caller runs when the session is closed or
 * disposed. Close logs and swallows any exception from that action. Dispose runs Close at most
 * once. The finalizer path marks the session disposed without calling the close action.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Welsarex.Core;
    using Welsarex.Priririo.Finetuner.Core.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c;

    public class WirelessRelayWi2cSession : Service, II2cSequenceExecutor, IProcessorI2cSession
    {
        private readonly II2cSequenceExecutor i2cSequenceExecutor;
        private readonly Action closeSession;

        /// <summary>
        /// Set on the first Dispose call of either kind, so later calls do nothing.
        /// </summary>
        private bool disposed;

        public WirelessRelayWi2cSession(
            II2cSequenceExecutor i2cSequenceExecutor,
            Action closeSession)
        {
            this.i2cSequenceExecutor = i2cSequenceExecutor ??
                throw new ArgumentNullException(nameof(i2cSequenceExecutor));
            this.closeSession = closeSession ??
                throw new ArgumentNullException(nameof(closeSession));
        }

        /// <summary>
        /// Can be called directly and again by Dispose, so the close action may run more than once.
        /// </summary>
        public void Close()
        {
            try
            {
                closeSession();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Debug(GetType().Name, e.Message + "\n" + e.StackTrace);
            }
        }

        public bool Execute(IEnumerable<I2cCommandBase> commands, CancellationToken cancellationToken = default(CancellationToken))
        {
            return i2cSequenceExecutor.Execute(commands, cancellationToken);
        }

        public bool ExecuteProcessorI2C(IEnumerable<I2cCommandBase> commands, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Execute(commands, cancellationToken);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            disposed = true;

            // On the finalizer path, closeSession is not invoked.
            if (!disposing)
                return;

            Close();
        }

        /// <summary>
        /// Errors are logged rather than thrown, so the finalizer thread is not brought down.
        /// </summary>
        ~WirelessRelayWi2cSession()
        {
            try
            {
                Dispose(false);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(
                    GetType().Name,
                    "Device " + GetType().FullName + " was not disposed properly, error message: " + e.Message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Disposal already ran, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
