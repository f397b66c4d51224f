/*
 * Sends commands to a processor one at a time from a background consumer, and polls the
 * processor's status from a second background loop. ExecuteCommand puts a QueuedCommand on the
 * queue and awaits its completion source, which WorkingOnCommands completes after up to three send
 * attempts. UpdateProcessorState waits on _autoRefreshEnabled and asks for ASIC status when the
 * last exchange failed or the interval has passed. Both paths go through
 * SendRemoteControlCommandToProcessor, which copies any returned status into AsicStatus and State,
 * and both raise ProcessorStateUpdated. The two loops share the cancellation token, the stopwatch
 * and the refresh event, which a running command resets to pause polling.
 */
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// TAsicStatus is built through Activator.CreateInstance in the constructor, so it needs a
    /// public parameterless constructor or construction throws.
    /// </summary>
    public class ProcessorRemoteController<TAsicStatus> : IProcessorRemoteController, IDeviceCommandCreator, IAutoRefresh, IDisposable where TAsicStatus : ByteParameter
    {
        #region Field and Property Declarations

        /// <summary>
        /// Unbounded queue filled by ExecuteCommand and drained only by WorkingOnCommands, so sends
        /// from commands never overlap each other.
        /// </summary>
        private readonly BlockingCollection<QueuedCommand> _commandQueue = new BlockingCollection<QueuedCommand>();
        private readonly Task _commandTask;
        /// <summary>
        /// Shared stop signal for both background tasks; cancelled by Dispose or by a command that
        /// returns AdcStarted or AdcNotStarted, after which neither loop runs again.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        private EventHandler<ProcessorRemoteControllerStateEventArgs> _processorStateUpdated;

        /// <summary>
        /// Add and remove swap the delegate with a compare-exchange loop, retrying when another
        /// thread changed the field between the read and the swap, so concurrent subscriptions are
        /// not lost.
        /// </summary>
        public event EventHandler<ProcessorRemoteControllerStateEventArgs> ProcessorStateUpdated
        {
            add
            {
                EventHandler<ProcessorRemoteControllerStateEventArgs> eventHandler = _processorStateUpdated;
                EventHandler<ProcessorRemoteControllerStateEventArgs> value2;
                do
                {
                    value2 = eventHandler;
                    EventHandler<ProcessorRemoteControllerStateEventArgs> processorStateUpdated = (EventHandler<ProcessorRemoteControllerStateEventArgs>)Delegate.Combine(value2, value);
                    eventHandler = Interlocked.CompareExchange(ref _processorStateUpdated, processorStateUpdated, value2);
                }
                while (eventHandler != value2);
            }
            remove
            {
                EventHandler<ProcessorRemoteControllerStateEventArgs> eventHandler = _processorStateUpdated;
                EventHandler<ProcessorRemoteControllerStateEventArgs> value2;
                do
                {
                    value2 = eventHandler;
                    EventHandler<ProcessorRemoteControllerStateEventArgs> processorStateUpdated = (EventHandler<ProcessorRemoteControllerStateEventArgs>)Delegate.Remove(value2, value);
                    eventHandler = Interlocked.CompareExchange(ref _processorStateUpdated, processorStateUpdated, value2);
                }
                while (eventHandler != value2);
            }
        }

        private readonly TAsicStatus _asicStatus;

        public TAsicStatus AsicStatus => _asicStatus;

        /// <summary>
        /// Set true after any successful exchange from either task and false after three failed
        /// attempts; while false, the update loop polls on every pass regardless of the interval.
        /// </summary>
        private bool _stateSuccessfullyUpdated;

        public bool StateSuccessfullyUpdated
        {
            get
            {
                return _stateSuccessfullyUpdated;
            }

            private set
            {
                _stateSuccessfullyUpdated = value;
            }
        }

        private readonly ProcessorRemoteControlState _state = new ProcessorRemoteControlState();

        public ProcessorRemoteControlState State => _state;

        private IProcessorRemoteControl _processorRemoteControl;

        public IProcessorRemoteControl ProcessorRemoteControl
        {
            get
            {
                return _processorRemoteControl;
            }

            set
            {
                _processorRemoteControl = value;
            }
        }

        private int _autoRefreshInterval;

        /// <summary>
        /// Milliseconds between status polls; 0 turns polling off and sets or resets
        /// _autoRefreshEnabled to match.
        /// </summary>
        public int AutoRefreshInterval
        {
            get
            {
                return _autoRefreshInterval;
            }

            set
            {
                // Any nonzero value below 3000 is raised to 3000, negatives included: 500 becomes
                // 3000, -5 becomes 3000, 5000 stays 5000.
                if ((value != 0) && (value < 3000))
                {
                    _autoRefreshInterval = 3000;
                }
                else
                {
                    _autoRefreshInterval = value;
                }
                if (_autoRefreshInterval == 0)
                {
                    _autoRefreshEnabled.Reset();
                }
                else
                {
                    _autoRefreshEnabled.Set();
                }

            }
        }

        /// <summary>
        /// Started in the constructor and restarted after each successful exchange, so it measures
        /// time since the last good reply.
        /// </summary>
        private readonly Stopwatch _lastUpdateStopwatch = new Stopwatch();
        /// <summary>
        /// Starts unset, so nothing is polled until AutoRefreshInterval gets a nonzero value;
        /// commands also reset it while they run.
        /// </summary>
        private readonly ManualResetEventSlim _autoRefreshEnabled = new ManualResetEventSlim();
        private readonly Task _updateTask;

        private bool _disposed;

        #endregion

        #region Constructor / Destructor

        public ProcessorRemoteController()
        {
            _asicStatus = Activator.CreateInstance<TAsicStatus>();

            _lastUpdateStopwatch.Start();

            // Both loops start here and block on waits, each holding a task until Dispose cancels
            // the shared token.
            _updateTask = new Task(UpdateProcessorState);
            _updateTask.Start();
            _commandTask = new Task(WorkingOnCommands);
            _commandTask.Start();
        }

        #endregion

        private void UpdateProcessorState()
        {
            // Cancellation is index 0, and WaitAny reports the lowest signalled index, so when
            // both are set the loop stops instead of polling.
            WaitHandle[] waitHandles = new WaitHandle[] { _cancellationTokenSource.Token.WaitHandle, _autoRefreshEnabled.WaitHandle };
            while (!_cancellationTokenSource.Token.IsCancellationRequested)
            {
                if (WaitHandle.WaitAny(waitHandles) == 0)
                {
                    break;
                }

                // With interval 3000 and 1200 ms since the last success, no poll happens and the
                // loop waits a second before checking again; after a failure it polls at once.
                if (!StateSuccessfullyUpdated || (_lastUpdateStopwatch.ElapsedMilliseconds > _autoRefreshInterval))
                {
                    bool succeeded = false;
                    for (int i = 0; i < 3; i += 1)
                    {
                        // A command that starts resets the event, so remaining poll attempts give
                        // way to it; an attempt already under way is not waited for.
                        if (!_autoRefreshEnabled.IsSet)
                        {
                            break;
                        }
                        if (_cancellationTokenSource.Token.IsCancellationRequested)
                        {
                            return;
                        }
                        try
                        {
                            // Exceptions are swallowed here; only the third failed attempt is
                            // reported, through the event with false.
                            TryToUpdateProcessorState();
                            succeeded = true;
                        }
                        catch (Exception)
                        {
                        }
                        if (succeeded)
                        {
                            _lastUpdateStopwatch.Restart();
                            StateSuccessfullyUpdated = true;
                            _processorStateUpdated?.Invoke(this, new ProcessorRemoteControllerStateEventArgs(true));

                            break;
                        }

                        // After the third failure the state is marked failed, so the next pass, a
                        // second later, tries again without waiting for the interval.
                        if (i == 2)
                        {
                            StateSuccessfullyUpdated = false;
                            _processorStateUpdated?.Invoke(this, new ProcessorRemoteControllerStateEventArgs(false));
                        }
                    }
                }

                // One-second pause between passes that ends early on cancellation.
                if (WaitHandle.WaitAny(new WaitHandle[] { _cancellationTokenSource.Token.WaitHandle }, 1000) == 0)
                {
                    break;
                }
            }
        }

        private void WorkingOnCommands()
        {
            try
            {
                foreach (QueuedCommand item in _commandQueue.GetConsumingEnumerable(_cancellationTokenSource.Token))
                {
                    // Pauses polling for the duration of this command.
                    _autoRefreshEnabled.Reset();
                    try
                    {
                        // An item taken while others are still waiting is rejected and the next
                        // one is handled, so in a burst only the item that empties the queue is
                        // sent.
                        if (_commandQueue.Count > 0)
                        {
                            item.CompletionSource.TrySetException(new InvalidOperationException("You are doing too much at once! Only one command may be executed at a time."));
                            continue;
                        }

                        if (_cancellationTokenSource.Token.IsCancellationRequested)
                        {
                            item.CompletionSource.TrySetCanceled();
                            break;
                        }

                        RemoteControlCommandBase rccb = item.Command;
                        Exception exception = null;
                        bool succeeded = false;
                        for (int i = 0; i < 3; i += 1)
                        {
                            try
                            {
                                // Linked per attempt so either disposal or the caller's token
                                // aborts the send.
                                using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token, item.CancellationToken))
                                {
                                    SendRemoteControlCommandToProcessor(rccb, item.Timeout, cts.Token);
                                }

                                succeeded = true;
                            }
                            catch (Exception ex)
                            {
                                exception = ex;
                            }

                            if (succeeded)
                            {
                                _lastUpdateStopwatch.Restart();
                                StateSuccessfullyUpdated = true;
                                _processorStateUpdated?.Invoke(this, new ProcessorRemoteControllerStateEventArgs(true));
                                item.CompletionSource.TrySetResult(true);
                                break;
                            }

                            // After the third failed attempt the caller's awaited task faults with
                            // the last exception seen.
                            if (i == 2)
                            {
                                StateSuccessfullyUpdated = false;
                                _processorStateUpdated?.Invoke(this, new ProcessorRemoteControllerStateEventArgs(false));
                                item.CompletionSource.TrySetException(exception);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PortableLogger.Instance.Debug("Working on commands: Received an exception in the RemoteController while communicating with the processor: " + AsicStatus.GetType().Name, ex.Message + "\n" + ex.StackTrace);
                    }

                    // Reads the field, so an interval changed during the command decides whether
                    // polling resumes.
                    if (_autoRefreshInterval > 0)
                    {
                        _autoRefreshEnabled.Set();
                    }

                }
            }
            catch (Exception ex1)
            {
                PortableLogger.Instance.Debug("Working on commands: Received an exception in the RemoteController while communicating with the processor: " + AsicStatus.GetType().Name, ex1.Message + "\n" + ex1.StackTrace);
            }

            // When cancellation ends the consuming loop, the resulting exception is logged above
            // and items still queued are cancelled so their awaiters do not wait forever.
            QueuedCommand pending;
            while (_commandQueue.TryTake(out pending))
            {
                pending.CompletionSource.TrySetCanceled();
            }

        }

        /// <summary>
        /// Only IProcessorRemoteControlCommand is accepted; any other type throws
        /// ArgumentException, and the returned command is bound to this controller.
        /// </summary>
        public IDeviceCommand CreateCommand(Type commandType)
        {
            if (SupportedCommandTypes.All((v) => v != commandType))
            {
                throw new ArgumentException($"The device does not support the command type {commandType}");
            }

            return new ProcessorRemoteControlCommand(this);
        }

        /// <summary>
        /// The returned task finishes as the queued item does: true on success, faulted on
        /// rejection or after three failures, cancelled on shutdown.
        /// </summary>
        public async Task ExecuteCommand(RemoteControlCommandBase remoteControlCommand, int timeout = 1000, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            QueuedCommand item = new QueuedCommand
                                {
                                    Command = remoteControlCommand,
                                    Timeout = timeout,
                                    CancellationToken = cancellationToken,
                                    CompletionSource = new TaskCompletionSource<bool>()
                                };

            // The returned task completes when the command task sets a result or an exception
            // on this item, or when the item is cancelled.
            _commandQueue.Add(item);

            // Covers cancellation that happens after the consumer has already drained the queue;
            // if the item was already completed, TrySetCanceled does nothing.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                item.CompletionSource.TrySetCanceled();
            }

            await item.CompletionSource.Task;
        }

        public void TryToUpdateProcessorState()
        {
            // Polls with a fixed 1000 ms timeout and only the controller's own token.
            SendRemoteControlCommandToProcessor(new RemoteControlCommandBase { RemoteControlCommand = RemoteControlCommand.RequestAsicStatus }, 1000, _cancellationTokenSource.Token);
        }

        private void SendRemoteControlCommandToProcessor(RemoteControlCommandBase command, int timeout = 1000, CancellationToken cancellationToken = default(CancellationToken))
        {
            // With no remote control assigned nothing is sent, and the outcome rests on the
            // command's own SuccessfullyExecuted flag.
            ProcessorRemoteControl?.SendRemoteControlCommand(command, timeout, cancellationToken);

            if (!command.SuccessfullyExecuted)
            {
                // These two return codes cancel the shared token, stopping both background loops;
                // later ExecuteCommand calls then get cancelled tasks.
                if ((command.ReturnCode == RemoteControlCommandReturnCode.AdcStarted) || (command.ReturnCode == RemoteControlCommandReturnCode.AdcNotStarted))
                {
                    try
                    {
                        _cancellationTokenSource?.Cancel();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (!command.SuccessfullyExecuted)
            {
                // A failure surfaces as the command's inner exception, which both retry loops
                // catch and count as one failed attempt.
                throw command.InnerException;
            }

            // The returned status image is copied into AsicStatus first, then State is derived
            // from it; the second argument is true when I2Creq is false.
            if (command.RequestForAsic)
            {
                AsicStatus.SetFromImage(command.AsicStatus);
                State.SetStateFrom(AsicStatus, command.I2Creq == false);
            }
        }

        /// <summary>
        /// Yields exactly one type, which CreateCommand checks against.
        /// </summary>
        public IEnumerable<Type> SupportedCommandTypes
        {
            get
            {
                yield return typeof(IProcessorRemoteControlCommand);
            }
        }

        /// <summary>
        /// Bundles a command with its timeout, caller token and the completion source whose task
        /// ExecuteCommand awaits.
        /// </summary>
        private sealed class QueuedCommand
        {
            private RemoteControlCommandBase _command;

            public RemoteControlCommandBase Command
            {
                get
                {
                    return _command;
                }

                set
                {
                    _command = value;
                }
            }

            private int _timeout;

            public int Timeout
            {
                get
                {
                    return _timeout;
                }

                set
                {
                    _timeout = value;
                }
            }

            private CancellationToken _cancellationToken;

            public CancellationToken CancellationToken
            {
                get
                {
                    return _cancellationToken;
                }

                set
                {
                    _cancellationToken = value;
                }
            }

            private TaskCompletionSource<bool> _completionSource;

            public TaskCompletionSource<bool> CompletionSource
            {
                get
                {
                    return _completionSource;
                }

                set
                {
                    _completionSource = value;
                }
            }

            public QueuedCommand()
            {
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Marks disposal first so repeat calls return at once and ExecuteCommand starts refusing
        /// work; with disposing false nothing is cancelled or waited on. Otherwise it cancels the
        /// shared token, waits for the update task and then the command task, ignoring their
        /// exceptions, and disposes the token source only after both have stopped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;


            if (!disposing)
            {
                return;
            }

            _cancellationTokenSource?.Cancel();

            Stopwatch sw = new Stopwatch();
            sw.Restart();
            try
            {
                _updateTask.Wait();
            }
            catch (Exception)
            {
            }
            sw.Stop();
            sw.Restart();

            try
            {
                _commandTask.Wait();
            }
            catch (Exception)
            {
            }
            sw.Stop();

            _cancellationTokenSource?.Dispose();
        }

        /// <summary>
        /// Public entry point; calls the disposing path of Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
