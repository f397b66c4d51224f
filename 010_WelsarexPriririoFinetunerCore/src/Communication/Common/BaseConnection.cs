/*
 * Gives connections shared state tracking, a state-change event and disposal handling. Derived
 * classes set State, which raises StateChanged and then a property-change notification. Dispose
 * calls Close once and suppresses finalization, while the finalizer only marks the object
 * disposed. CheckDisposed lets derived members refuse work after disposal.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    using System;
    using Welsarex.Core.Data;
    using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
    using Welsarex.Priririo.Finetuner.Core.Hardware;

    public abstract class BaseConnection : BaseModel, IConnection
    {
        private EventHandler<ConnectionStateEventArgs> _stateChanged;
        public event EventHandler<ConnectionStateEventArgs> StateChanged
        {
            add
            {
                // Lock-free subscribe: the handler is combined onto a snapshot, and the loop
                // retries if another thread replaced the delegate meanwhile, so concurrent adds
                // are not lost.
                for (;;)
                {
                    var temp1 = _stateChanged;
                    var temp2 = (EventHandler<ConnectionStateEventArgs>)Delegate.Combine(temp1, value);
                    if (System.Threading.Interlocked.CompareExchange(ref _stateChanged, temp2, temp1) == temp1)
                    {
                        break;
                    }
                }
            }
            remove
            {
                for (;;)
                {
                    var temp1 = _stateChanged;
                    var temp2 = (EventHandler<ConnectionStateEventArgs>)Delegate.Remove(temp1, value);
                    if (System.Threading.Interlocked.CompareExchange(ref _stateChanged, temp2, temp1) == temp1)
                    {
                        break;
                    }
                }
            }
        }

        private ConnectionState _state;
        public ConnectionState State
        {
            get { return this._state; }   
            protected set
            {
                // An unchanged value returns early, so neither StateChanged nor the property
                // notification fires.
                if (this._state == value)
                {
                    return;
                }

                if (SetField(ref this._state, value))
                {
                    // Because ?. reads the field once, a handler list emptied on another thread
                    // between check and call cannot cause a null invocation.
                    _stateChanged?.Invoke(this, new ConnectionStateEventArgs(value));
                }

                OnPropertyChanged();
            }
        }

        public abstract void Close();

		private bool _disposed;
        protected void CheckDisposed()
        {
            if (this._disposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;

            if (disposing)
            {
                this.Close();
            }
        }
        ~BaseConnection()
        {
            // Passing false skips Close during finalization. Any exception is swallowed because
            // one escaping the finalizer thread would end the process.
            try { this.Dispose(false); } catch(Exception) { }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
