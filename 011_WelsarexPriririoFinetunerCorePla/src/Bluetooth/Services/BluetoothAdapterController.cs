/*
 * Reports and changes the on/off state of the default Android Bluetooth adapter. A nested
 * broadcast receiver is registered at construction for adapter state-change intents and runs on a
 * dedicated handler thread. It maps native states to AdapterState values, and the controller
 * re-raises them as its own event. EnableAdapter and DisableAdapter return true at once if the
 * adapter is already in the requested state. Otherwise they call the native Enable or Disable and
 * wait up to 5 seconds for the matching broadcast. After Dispose, they throw
 * ObjectDisposedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;

using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth.Services
{
    /// <summary>
    /// Controls the adapter settings and state.
    /// </summary>
    public class BluetoothAdapterController : Welsarex.Core.Service, IBluetoothAdapterController
    {
        /// <summary>
        /// Max time to wait for adapter state changes.
        /// </summary>
        private const int AdapterEnableDisableStateChangeTimeout = 5 * 1000;

        /// <summary>
        /// Android broadcast reciver to check adapter state.
        /// </summary>
        [BroadcastReceiver(Enabled = true)]
        [IntentFilter(new[] { BluetoothAdapter.ActionStateChanged })]
        internal class BluetoothAdapterBroadcastReciever : BroadcastReceiver
        {
            // Raised on the handler thread the receiver is registered with, not on the main
            // thread.
            public event EventHandler<AdapterStateEventArgs> AdapterStateChanged;

            /// <inheritdoc/>
            public override void OnReceive(Context context, Intent intent)
            {
                // A missing state extra yields int.MinValue, which matches no case, so no event is
                // raised.
                var state = (global::Android.Bluetooth.State)intent.GetIntExtra(BluetoothAdapter.ExtraState, int.MinValue);

                switch (state)
                {
                    case global::Android.Bluetooth.State.TurningOn:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.TurningOn));
                        break;

                    case global::Android.Bluetooth.State.On:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.On));
                        break;

                    case global::Android.Bluetooth.State.TurningOff:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.TurningOff));
                        break;

                    case global::Android.Bluetooth.State.Off:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.Off));
                        break;

                    case global::Android.Bluetooth.State.Disconnected:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.Disconnected));
                        break;

                    case global::Android.Bluetooth.State.Connected:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.Connected));
                        break;

                    case global::Android.Bluetooth.State.Connecting:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.Connecting));
                        break;

                    case global::Android.Bluetooth.State.Disconnecting:
                        AdapterStateChanged?.Invoke(this, new AdapterStateEventArgs(AdapterState.Disconnecting));
                        break;
                }
            }
        }

        /// <summary>
        /// Handlers run on the adapter-state handler thread, so UI code must marshal back itself.
        /// </summary>
        public event EventHandler<AdapterStateEventArgs> AdapterStateChanged;

        /// <inheritdoc/>
        public bool AdapterPresent
        {
            get { return BluetoothAdapter.DefaultAdapter != null; }
        }

        /// <inheritdoc/>
        public bool AdapterEnabled
        {
            // The short-circuit keeps IsEnabled from being read when there is no adapter.
            get { return AdapterPresent && BluetoothAdapter.DefaultAdapter.IsEnabled; }
        }

        /// <summary>
        /// One instance serves both the registration and the waits in TurnAdapterOnOff, which
        /// subscribe to it directly.
        /// </summary>
        private readonly BluetoothAdapterBroadcastReciever bluetoothAdapterBroadcastReceiver = new BluetoothAdapterBroadcastReciever();
        private readonly HandlerThread bluetoothAdapterStateHandlerThread = new HandlerThread("BluetoothAdapterStateEventsHandlerThread");
        private Looper bluetoothAdapterStateHandleThreadLooper;
        private Handler bluetoothAdapterStateHandler;
        private bool disposed;

        public BluetoothAdapterController()
        {
            InitializeBroadcastReceiver();
        }

        /// <summary>
        /// Initializes the broadcast receiver.
        /// </summary>
        private void InitializeBroadcastReceiver()
        {
            // The thread must be started before its Looper is read; the Handler built on that
            // Looper makes OnReceive run on this thread.
            bluetoothAdapterBroadcastReceiver.AdapterStateChanged += HandleAdapterStateChange;
            bluetoothAdapterStateHandlerThread.Start();
            bluetoothAdapterStateHandleThreadLooper = bluetoothAdapterStateHandlerThread.Looper;
            bluetoothAdapterStateHandler = new Handler(bluetoothAdapterStateHandleThreadLooper);

            Application.Context.RegisterReceiver(
                bluetoothAdapterBroadcastReceiver,
                new IntentFilter(BluetoothAdapter.ActionStateChanged),
                null,
                bluetoothAdapterStateHandler);
        }

        private void DisposeBroadcastReceiver()
        {
            // Teardown runs in reverse: unsubscribe, then release the handler, stop the looper and
            // thread, and unregister the receiver last.
            bluetoothAdapterBroadcastReceiver.AdapterStateChanged -= HandleAdapterStateChange;

            bluetoothAdapterStateHandler?.Dispose();
            // QuitSafely lets messages already due be handled before the looper stops.
            bluetoothAdapterStateHandleThreadLooper?.QuitSafely();
            bluetoothAdapterStateHandleThreadLooper?.Dispose();
            bluetoothAdapterStateHandlerThread?.QuitSafely();
            bluetoothAdapterStateHandlerThread?.Dispose();

            Application.Context.UnregisterReceiver(bluetoothAdapterBroadcastReceiver);
        }

        private void HandleAdapterStateChange(object sender, AdapterStateEventArgs eventArgs)
        {
            AdapterStateChanged?.Invoke(this, eventArgs);
        }

        /// <inheritdoc />
        public Task<bool> EnableAdapter()
        {
            // Checked first, so a disposed controller throws even when the adapter is already
            // enabled.
            CheckDisposed();

            // Already on means success, without calling the native API or waiting for a broadcast.
            if (AdapterEnabled)
            {
                return Task.FromResult(true);
            }

            return TurnAdapterOnOff(turnOn: true);
        }

        /// <inheritdoc />
        public Task<bool> DisableAdapter()
        {
            CheckDisposed();

            if (!AdapterEnabled)
            {
                return Task.FromResult(true);
            }

            return TurnAdapterOnOff(turnOn: false);
        }

        private async Task<bool> TurnAdapterOnOff(bool turnOn)
        {
            // The delegate is only chosen here. It is invoked after the handler and timeout are in
            // place, so a broadcast that arrives right after the native call is not missed.
            var adapterStateChangingTask =
                 turnOn ? new Func<bool>(BluetoothAdapter.DefaultAdapter.Enable) : BluetoothAdapter.DefaultAdapter.Disable;

            var taskCompletionSource = new TaskCompletionSource<bool>();
            // Only the final state completes the wait; intermediate states such as TurningOn are
            // ignored.
            EventHandler<AdapterStateEventArgs> eventHandler = (object sender, AdapterStateEventArgs e) =>
            {
                if (e.AdapterState == (turnOn ? AdapterState.On : AdapterState.Off))
                {
                    // TrySetResult is used because repeated On/Off broadcasts or the timeout may
                    // also try to complete the source.
                    taskCompletionSource.TrySetResult(true);
                }
            };

            bluetoothAdapterBroadcastReceiver.AdapterStateChanged += eventHandler;
            // The token fires after 5 * 1000 = 5000 ms, which completes the wait with false.
            var cancellationTokenSource = new CancellationTokenSource(AdapterEnableDisableStateChangeTimeout);

            try
            {
                // On timeout the wait completes with false. If both a broadcast and the timeout
                // try to set a result, only the first one takes effect.
                using (cancellationTokenSource.Token.Register(() => taskCompletionSource.TrySetResult(false)))
                {
                    // If the native call reports that the request was not accepted, the method
                    // returns false without waiting.
                    if (!adapterStateChangingTask())
                    {
                        return false;
                    }

                    // ConfigureAwait(false) lets the result be delivered from the broadcast thread
                    // without going back to the caller's context.
                    return await taskCompletionSource.Task.ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                // Any exception counts as a failed state change and does not reach the caller.
                return false;
            }
            finally
            {
                // Unsubscribing on every path stops later broadcasts from reaching a source that
                // has already completed.
                bluetoothAdapterBroadcastReceiver.AdapterStateChanged -= eventHandler;
            }
        }

        private void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;

            if (!disposing)
            {
                return;
            }

            // Only a disposing call releases the receiver and handler thread; a call with
            // disposing false just sets the flag.
            DisposeBroadcastReceiver();
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
