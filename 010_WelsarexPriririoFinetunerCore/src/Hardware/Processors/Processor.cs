using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// The common base processor class
    /// </summary>
    /// <seealso cref="BaseHardware" />
    /// <seealso cref="IProcessor" />
    public abstract class Processor : BaseHardware, IProcessor, IDisposable
    {
        #region [Could break interface]

        private IProcessorRemoteControl _remoteControl;

        /// <summary>
        /// Gets or sets the remote control.
        /// </summary>
        /// <value>The remote control.</value>
        public virtual IProcessorRemoteControl RemoteControl
        {
            get => _remoteControl;
            set
            {
                // The static Equals handles null on either side, so clearing or setting from null
                // does not throw. Assigning the same instance raises no change notification.
                if (Equals(_remoteControl, value))
                {
                    return;
                }

                _remoteControl = value;
                OnPropertyChanged(nameof(RemoteControl));
            }
        }

        #endregion

        #region [Properties]

        private readonly Eeprom _eeprom;

        /// <summary>
        /// Gets the current EEPROM (used to write and read data)
        /// </summary>
        public Eeprom Eeprom => _eeprom;

        #endregion

        #region [ctor & dtor]

        /// <summary>
        /// Initializes a new instance of the <see cref="Processor"/> class.
        /// </summary>
        /// <param name="eeprom">The eeprom.</param>
        /// <param name="id">The identifier.</param>
        protected Processor(Eeprom eeprom, int id)
            : base($"Processor_{id}")
        {
            // The EEPROM is fixed for the lifetime of the processor. The id is used only to build
            // the hardware name, for example "Processor_7".
            _eeprom = eeprom;
        }

        #endregion

        #region [Abstract methods]

        /// <summary>
        /// Gets the supported types from the properties/parameter sets provided.
        /// </summary>
        /// <value>The supported types.</value>
        public abstract IEnumerable<Type> SupportedTypes { get; }

        /// <summary>
        /// Reads data to the supplied parameters.
        /// </summary>
        /// <param name="model">The model to write from.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>A task containing a success flag (true if success, otherwise false).</returns>
        public abstract Task<bool> ReadData(IData model, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Writes the data to the supplied settings.
        /// </summary>
        /// <param name="model">The model to write from.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>A task containing a success flag (true if success, otherwise false).</returns>
        public abstract Task<bool> WriteData(IData model, CancellationToken cancellationToken = default(CancellationToken));

        #endregion

        #region [Connection state]

        private ConnectionState _connectionState;

        /// <summary>
        /// Gets the state of the connection.
        /// </summary>
        /// <value>The state of the connection.</value>
        public ConnectionState ConnectionState
        {
            get => _connectionState;
            private set
            {
                // A notification is raised only on a real change, so repeated reports of the same
                // state stay silent.
                if (_connectionState == value)
                {
                    return;
                }

                _connectionState = value;
                OnPropertyChanged(nameof(ConnectionState));
            }
        }

        #endregion

        #region [Data changed]

        private EventHandler<DataChangedEventArgs> _dataChanged;

        /// <summary>
        /// Occurs when a new <see cref="DataChangedEventArgs"/> is available.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> DataChanged
        {
            add
            {
                EventHandler<DataChangedEventArgs> original, desired;

                // This is a lock-free subscribe. The combined delegate is published only if no
                // other thread replaced the field in the meantime, and otherwise the loop retries
                // with the fresh value. Delegates are immutable, so a lost race never loses a
                // handler.
                do
                {
                    original = _dataChanged;
                    desired = (EventHandler<DataChangedEventArgs>) Delegate.Combine(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _dataChanged, desired, original) != original);
            }
            remove
            {
                EventHandler<DataChangedEventArgs> original, desired;

                // Removal uses the same compare-and-swap retry as add. Removing a handler that was
                // never added leaves the list unchanged.
                do
                {
                    original = _dataChanged;
                    desired = (EventHandler<DataChangedEventArgs>) Delegate.Remove(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _dataChanged, desired, original) != original);
            }
        }

        /// <summary>
        /// Raises the data changed event.
        /// </summary>
        /// <param name="type">The type.</param>
        protected virtual void OnDataChanged(Type type)
        {
            // The field is read once by the null-conditional operator, so a concurrent unsubscribe
            // cannot turn it null between the check and the call. Handlers run on the caller's
            // thread.
            _dataChanged?.Invoke(this, new DataChangedEventArgs(type));
        }

        #endregion

        #region [ConnectionState]

        /// <summary>
        /// Raises the connection state changed event.
        /// </summary>
        /// <param name="connectionState">State of the connection.</param>
        protected virtual void OnConnectionStateChanged(ConnectionState connectionState)
        {
            // This goes through the private setter, so the equality check and PropertyChanged
            // apply, and calling it with the current state does nothing.
            ConnectionState = connectionState;
        }

        #endregion

        #region [Disposable]

        /// <summary>
        /// Finalizes an instance of the <see cref="Processor"/> class.
        /// </summary>
        ~Processor()
        {
            // The finalizer passes false, so derived classes must release only unmanaged resources
            // in that path, because managed objects may already be finalized.
            Dispose(false);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">True if managed resources should be released.</param>
        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// Dispose implementation, to dispose base.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            // After an explicit dispose the finalizer is suppressed, so Dispose(bool) runs only
            // once through this path.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
