/*
 * Finds the one nearby cover device and reads its hearing-aid identifier. FindMfiCoverDevice scans
 * for three seconds with MfiCoverDiscoverer, drops the device to ignore, and requires exactly one
 * device to remain. It then connects, waits, and reads AppleConstants.HearingAidIdCharacteristic
 * on a thread-pool task, inside Retry.Do. Read failures reach the caller as IOException, and each
 * attempt disconnects its peripheral in a finally block.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    public class MfiCoverDeviceFinder : IMfiCoverDeviceFinder
    {
        /// <summary>
        /// The scan duration in milliseconds, passed to the discoverer in place of its own default.
        /// </summary>
        private const int DiscoverTimeout = 3000;
        private const int DefaultTimeout = 10000;
        /// <summary>
        /// A fixed pause, in milliseconds, between getting the characteristic and reading it.
        /// </summary>
        private const int MfiServiceTimeout = 3000;
        private readonly IBluetoothLe _bluetoothLe;
        
        public MfiCoverDeviceFinder(IBluetoothLe bluetoothLe)
        {
            _bluetoothLe = bluetoothLe;
        }
        public async Task<MfiCoverScanResult> FindMfiCoverDevice(Uuid ignoreUuid = null,
            int timeout = DefaultTimeout, CancellationToken cancellationToken = default)
        {
            var discoverer = new MfiCoverDiscoverer(_bluetoothLe);
            var results = await discoverer.DiscoverAsync(discoverTimeout: DiscoverTimeout,
                cancellationToken: cancellationToken);

            // Removes the peripheral given by ignoreUuid, so a device the caller already knows is
            // not found again.
            results = results.Where(r => r.Uuid != ignoreUuid)
                .ToList();
            
            // Zero devices and several devices both fail, so the result is never an ambiguous
            // pick.
            if (results.Count == 0)
                throw new NoDevicesFoundException();

            if (results.Count > 1)
                throw new MoreThanOneDeviceFoundException();

            // After the checks above, the list holds exactly one device, and the loop body either
            // returns or throws on it.
            foreach (var device in results)
            {
                try
                {
                    // Task.Run moves the blocking connect, delay and read off the calling thread;
                    // the token is passed to both the work and Task.Run.
                    var deviceId = await Task.Run(() => InternalFindMfiCoverDevice(device.Uuid,
                        timeout,
                        cancellationToken),
                        cancellationToken);
                    return new MfiCoverScanResult(device.Uuid, deviceId);
                }
                catch (AggregateException aggregateException)
                {
                    // Only the first inner exception is used, because the throw leaves the loop.
                    foreach (var exception in aggregateException.InnerExceptions)
                    {
                        throw new System.IO.IOException("Unable to read device ID from device", exception);
                    }
                }
                catch (Exception exception)
                {
                    // Any other failure, including cancellation during the read, reaches the
                    // caller as IOException with the original exception as its cause.
                    throw new System.IO.IOException("Unable to read device ID from device", exception);
                }
            }

            throw new NoDevicesFoundException();
        }

        private MfiCoverDeviceId InternalFindMfiCoverDevice(Uuid uuid, int timeout, CancellationToken cancellationToken)
        {
            Func<MfiCoverDeviceId> connectionAttempt = () =>
            {
                IPeripheral peripheral = null;
                try
                {
                    peripheral = uuid.CreateConnection(_bluetoothLe, ConnectionPriority.High, cancellationToken);
                    var characteristic = peripheral.GetCharacteristic(AppleConstants.HearingAidIdCharacteristic);
                    // Wait(cancellationToken) throws OperationCanceledException if the token is
                    // cancelled during the pause.
                    Task.Delay(MfiServiceTimeout, cancellationToken).Wait(cancellationToken);
                    return new MfiCoverDeviceId(characteristic.ReadData(timeout, cancellationToken));
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Errors from disconnecting are swallowed, so they cannot replace the
                    // attempt's result or its exception.
                    try
                    {
                        peripheral?.DisconnectAndDispose();
                    }
                    catch
                    {
                    }
                }
            };
            // Each attempt runs the whole lambda again, so every retry opens a new connection and
            // disposes it.
            return Retry.Do(connectionAttempt, 2000, 1000, 3);
        }
    }

}
