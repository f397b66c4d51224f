/*
 * Runs a firmware-over-the-air update on a BLE peripheral and reports progress. The constructor
 * parses the FOTA file. Run then configures pairing, connects through FotaPeripheral with up to
 * three attempts, and passes a FotaController, the parsed file and the options to the peripheral's
 * Update call. FotaProgress filters the controller's progress events, and a one-second timer in
 * ThroughputCounter turns the position into a throughput figure; both share counters under _lock
 * because the timer callback runs on another thread. A finally block unsubscribes the handlers,
 * stops the timer and tears the connection down.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    using System;
    using System.Linq;
    using System.Threading;
    using Arendi.BleLibrary;
    using Arendi.BleLibrary.Extention;
    using Arendi.BleLibrary.Remote;
    using Communication.BluetoothLe;

    public class FotaUpdate
    {
        /// <summary>
        /// Remembers the last reported percentage. Starting at -1 makes any first value count as a
        /// change.
        /// </summary>
        class ProgressDelta
        {
            int _previousProgress = -1;

            public bool Changed(int currentProgress)
            {
                if (_previousProgress == currentProgress)
                { // no change
                    return false;
                }

                _previousProgress = currentProgress;
                return true;
            }
        }

        /// <summary>
        /// Initialised with an empty delegate, so Invoke and direct calls work even with no
        /// subscribers.
        /// </summary>
        public event EventHandler<FotaProgressEventArgs> Progress = delegate { };

        private Timer _throughputTmr;

        private FotaUpdateStep _currentFotaStep;
        /// <summary>
        /// Shared between FotaProgress and the timer callback under _lock. Run resets them when
        /// each update starts.
        /// </summary>
        private int _previousCurrentData = 0;
        private int _currentData = 0;
        private double _throughput = 0;
        private readonly object _lock = new object();

        private readonly IBluetoothLe _Communication;
        private readonly IPeripheral _peripheral;
        private readonly FirmwareUpdateSpeed _firmwareUpdateSpeed;
        private readonly Action<IPeripheral> _updateConnectionPriority;
        private readonly Func<IPeripheral, CancellationToken, IPeripheral> _findDevice;

        private FotaFile _fotaFile;

        private ProgressDelta _deltaFilter = new ProgressDelta();

        public FotaUpdate(
            IPeripheral peripheral, 
            byte[] fotaFileAsBinary, 
            FirmwareUpdateSpeed firmwareUpdateSpeed = FirmwareUpdateSpeed.Fast, 
            Action<IPeripheral> updateConnectionPriority = null, 
            Func<IPeripheral, CancellationToken, IPeripheral> findDevice = null
            )
        {
            // A null peripheral is rejected immediately, while the two callbacks may stay null.
            _peripheral = peripheral ?? throw new ArgumentNullException("peripheral");
            _firmwareUpdateSpeed = firmwareUpdateSpeed;
            _updateConnectionPriority = updateConnectionPriority;
            _findDevice = findDevice;

            // Parsing happens here, so a malformed file fails at construction rather than in Run.
            _fotaFile = new FotaFile(fotaFileAsBinary);
        }

        public void Run(CancellationToken cancellationToken)
        {
            FotaPeripheral fotaPeripheral = new FotaPeripheral(_peripheral);

            // prevent using MITM / OOB authentication otherwise there is a pairing prompt 
            if (fotaPeripheral.Peripheral.Central.SecurityManager != null)
            {
                fotaPeripheral.Peripheral.Central.SecurityManager.BondingSupported = true;
                fotaPeripheral.Peripheral.Central.SecurityManager.IoCapabilities = Arendi.BleLibrary.Local.IoCapabilities.None;
                fotaPeripheral.Peripheral.Central.SecurityManager.Mitm = false;
            }

            var fotaOptions = new FotaOptions
            {
                ForceUpdate = false,
                DelayAfterDisconnect = 30,
                RebootToBootloaderFunc = null, // not available
                SearchDeviceFunc = _findDevice
            };

            fotaPeripheral.ServiceUuid = _fotaFile.FotaImage.FotaServiceUuid.ToString();

            Progress.Invoke(this, new FotaProgressEventArgs(0, 0, FotaUpdateStep.FirmwareInfo));

            Exception exception = null;

            // Makes up to three Establish attempts. A failed attempt waits one second before the
            // next one, including after the third, and only the last exception is rethrown. A
            // success breaks out before the wait.
            for (int retry = 0; retry < 3; retry++)
            {
                try
                {
                    exception = null;

                    fotaPeripheral.Establish(cancellationToken);
                    break;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                Thread.Sleep(1000);
            }
            if (exception != null) throw exception;

            LogFotaPeripheralDetails(fotaPeripheral);

            LogFotaUpdateOptions();

            FotaController fotaController = new FotaController(_firmwareUpdateSpeed, _updateConnectionPriority);

            try
            {
                fotaController.Progress += FotaProgress;
                fotaController.Completed += FotaCompleted;

                var updateSetup = new UpdateSetup(fotaController, _fotaFile, fotaOptions);

                // First tick after 1000 ms, then every 1000 ms.
                _throughputTmr = new Timer(ThroughputCounter, null, 1000, 1000);
                _previousCurrentData = 0;
                _currentData = 0;
                _throughput = 0;

                exception = null;

                // The update is started with CancellationToken.None, so Run's token affects
                // connecting but not the transfer itself.
                fotaPeripheral.Update(updateSetup, cancellationToken: CancellationToken.None);
            }
            finally
            {
                fotaController.Progress -= FotaProgress;
                fotaController.Completed -= FotaCompleted;
                _throughputTmr.Dispose();

                // Teardown only runs if the peripheral is not already inactive.
                if (fotaPeripheral.State != Arendi.BleLibrary.Extention.PeripheralState.Inactive)
                {
                    fotaPeripheral.Teardown();
                }
            }
        }

        private void FotaCompleted(object sender, FotaCompletedEventArgs fotaCompletedEventArgs)
        {
        }

        private void FotaProgress(object sender, FotaProgressEventArgs fotaProgressEventArgs)
        {
            // A step change is forwarded unfiltered, so subscribers see the first event of every
            // step.
            if (_currentFotaStep != fotaProgressEventArgs.Step)
            {
                _currentFotaStep = fotaProgressEventArgs.Step;

                Progress(this, fotaProgressEventArgs);
            }

            if (fotaProgressEventArgs.Step == FotaUpdateStep.WriteFirmware || fotaProgressEventArgs.Step == FotaUpdateStep.ReadBack)
            {
                lock (_lock)
                {
                    _currentData = fotaProgressEventArgs.Current;

                    // A zero position is recorded but not reported, and ThroughputCounter then
                    // holds the rate at 0.
                    if (_currentData == 0)
                    {
                        return;
                    }

                    double percentage = _currentData * 100.0 / fotaProgressEventArgs.Total;

                    // Only even whole percentages pass, and the delta filter drops repeats. With
                    // Total 10240: Current 512 gives 5.0 and is dropped; 1024 gives 10.0 and is
                    // reported; 1030 gives 10.05, which truncates to 10 and is blocked by the
                    // filter.
                    if ((int)(percentage) % 2 == 0)
                    {
                        if (_deltaFilter.Changed((int)percentage))
                        {
                            Progress(this, new FotaProgressEventArgs(fotaProgressEventArgs.Current, fotaProgressEventArgs.Total, fotaProgressEventArgs.Step, _throughput));
                        }
                    }
                }
            }
        }

        private void ThroughputCounter(object state)
        {
            lock (_lock)
            {
                // Runs once a second from the timer, and the difference since the last tick
                // becomes the rate. For example, 20480 then 40960 gives 20480 / 1024 = 20.0.
                int dataInA_Second = _currentData - _previousCurrentData;

                _previousCurrentData = _currentData;

                // A zero position means no data yet, so throughput is forced to 0 whatever the
                // delta is.
                if (_currentData == 0)
                {
                    _throughput = 0;

                    return;
                }

                _throughput = dataInA_Second / 1024.0;
            }
        }

        private void LogFotaUpdateOptions()
        {
        }

        private void LogFotaPeripheralDetails(FotaPeripheral peripheral)
        {
            _ = peripheral.BootloaderVersion;
            _ = peripheral.BleStackVersion;
            _ = peripheral.ApplicationVersion;
            _ = peripheral.DeviceId;
        }

        private string ServiceUuidToString(byte[] bytes)
        {
            if (bytes == null || bytes.SequenceEqual(new byte[16]))
            {
                return "nothing";
            }

            byte[] reverseBytes = new byte[bytes.Length];

            System.Array.Copy(bytes, reverseBytes, reverseBytes.Length);
            Array.Reverse(reverseBytes);

            Uuid uuid = new Uuid(reverseBytes);

            return uuid.ToString();
        }

        private string ByteArrayToString(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", ":");
        }
    }
}
