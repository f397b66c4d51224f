/*
 * Runs a Bluetooth LE firmware update of one peripheral from a FotaFile. The public Update checks
 * the arguments, applies the security options and reports the final status through Completed; the
 * private Update then loops: it connects, locates the update service characteristics, and checks
 * for bootloader mode, triggering a reset and retrying while the device is not in it. Once in
 * bootloader mode it tunes the link, reads the device id, versions and build id, checks the device
 * ids and sends either the FOTA image or the application image through a CRC-checked, windowed
 * frame protocol in WriteImage. A pass that sends the FOTA image sets isApplicationUpdated, so a
 * later pass also sends the application image; the loop ends after a pass that reaches the Reset
 * step. The cancellation token, service UUID, options, characteristics and step are instance
 * fields that each call overwrites.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Extention;
using Arendi.BleLibrary.Service;
using Arendi.DotNETLibrary.Communication.Serial.Protocol;
using Arendi.DotNETLibrary.Communication.Serial.Protocol.CFC;
using Arendi.DotNETLibrary.Log;
using Arendi.DotNETLibrary.Utility;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;


namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    /// <summary>
    /// Class FotaController.
    /// Implements the <see cref="IUpdateProvider" />
    /// Implements the <see cref="System.IDisposable" />
    /// </summary>
    /// <seealso cref="IUpdateProvider" />
    /// <seealso cref="System.IDisposable" />
    public class FotaController : IUpdateProvider, IDisposable
    {
        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public byte[] DeviceId { get; private set; }
        /// <summary>
        /// Gets or sets the bootloader version.
        /// </summary>
        /// <value>The bootloader version.</value>
        public FirmwareVersion BootloaderVersion { get; private set; }
        /// <summary>
        /// Gets or sets the ble stack version.
        /// </summary>
        /// <value>The ble stack version.</value>
        public FirmwareVersion BleStackVersion { get; private set; }
        /// <summary>
        /// Gets or sets the application version.
        /// </summary>
        /// <value>The application version.</value>
        public FirmwareVersion ApplicationVersion { get; private set; }
        /// <summary>
        /// Gets or sets the fota build identifier.
        /// </summary>
        /// <value>The fota build identifier.</value>
        public byte[] FotaBuildId { get; private set; }

        /// <summary>
        /// Occurs when [progress].
        /// </summary>
        public event EventHandler<FotaProgressEventArgs> Progress = (sender, e) => { };
        /// <summary>
        /// Occurs when [completed].
        /// </summary>
        public event EventHandler<FotaCompletedEventArgs> Completed = (sender, e) => { };

        private const int SearchTimeoutMs = 15000;

        /// <summary>
        /// The service uuid
        /// </summary>
        private string serviceUuid = FirmwareUpdateServiceHelper.StandardServiceUuid;

        /// <summary>
        /// The update connection priority action
        /// </summary>
        private readonly Action<IPeripheral> updateConnectionPriorityAction;

        
        /// <summary>
        /// The stopwatch
        /// </summary>
        private readonly Stopwatch stopWatch = new Stopwatch();

        /// <summary>
        /// The log
        /// </summary>
        public ILog Log { get; }

        /// <summary>
        /// The device identifier characteristic
        /// </summary>
        private ICharacteristic deviceIdCharacteristic;
        /// <summary>
        /// The get bootloader version characteristic
        /// </summary>
        private ICharacteristic getBootloaderVersionCharacteristic;
        /// <summary>
        /// The get ble version characteristic
        /// </summary>
        private ICharacteristic getBleVersionCharacteristic;
        /// <summary>
        /// The get application version characteristic
        /// </summary>
        private ICharacteristic getApplicationVersionCharacteristic;
        /// <summary>
        /// The get build identifier characteristic
        /// </summary>
        private ICharacteristic getBuildIdCharacteristic;
        /// <summary>
        /// The reset characteristic
        /// </summary>
        private ICharacteristic resetCharacteristic;

        /// <summary>
        /// The fota firmware update options
        /// </summary>
        private FotaOptions fotaFirmwareUpdateOptions;

        /// <summary>
        /// The update step
        /// </summary>
        private FotaUpdateStep updateStep;

        /// <summary>
        /// The cancellation token
        /// </summary>
        private CancellationToken cancellationToken;

        /// <summary>
        /// The bootloader search count
        /// </summary>
        private int bootloaderSearchCount = 0;
        /// <summary>
        /// The is application updated
        /// </summary>
        private bool isApplicationUpdated = false;

        /// <summary>
        /// The firmware update speed
        /// </summary>
        private readonly FirmwareUpdateSpeed firmwareUpdateSpeed;

        /// <summary>
        /// Initializes a new instance of the <see cref="FotaController"/> class.
        /// </summary>
        /// <param name="firmwareUpdateSpeed">The firmware update speed.</param>
        /// <param name="updateConnectionPriority">The update connection priority.</param>
        public FotaController(FirmwareUpdateSpeed firmwareUpdateSpeed = FirmwareUpdateSpeed.Fast, Action<IPeripheral> updateConnectionPriority = null)
        {
            // Speed only matters in WriteImage, where Fast uses the full write length per frame
            // and any other value uses a third of it.
            this.firmwareUpdateSpeed = firmwareUpdateSpeed;
            // May be null; Connect invokes it only when set, after each successful connection and
            // service discovery.
            updateConnectionPriorityAction = updateConnectionPriority;

            // LogManager.LogProvider is static, so every new instance replaces the process-wide
            // log provider before taking its own logger.
            LogManager.LogProvider = new NLogProvider();
            Log = LogManager.GetLogger("FotaController");
            Log.Level = LogLevel.Debug;
        }

        #region IUpdateProvider
        /// <summary>
        /// Updates the specified peripheral.
        /// </summary>
        /// <param name="peripheral">The peripheral.</param>
        /// <param name="source">The source.</param>
        /// <param name="options">The options.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <exception cref="FotaException">FotaFile object must be used as source</exception>
        /// <exception cref="FotaException">Can not find bootloader after " + bootloaderSearchCount + " reboots!</exception>
        public void Update(IEnhancedPeripheral peripheral, object source, object options, CancellationToken cancellationToken)
        {
            // Per-call progress state is cleared first, so a second Update on the same instance
            // does not inherit a flash decision or a reboot count from the previous one.
            isApplicationUpdated = false;
            bootloaderSearchCount = 0;

            // Every outcome fires Completed exactly once: Success after the private Update
            // returns, the exception's own status for a FotaException, and ErrorFotaInternal for
            // anything else. Exceptions are still rethrown to the caller.
            try
            {
                // Only a FotaFile is accepted as source; any other type, including null, fails
                // here and is reported as ErrorFotaInternal.
                if (!(source is FotaFile fotaFile))
                {
                    throw new FotaException("FotaFile object must be used as source", FotaStatus.ErrorFotaInternal);
                }

                // A null options argument, or one of another type, falls back to default
                // FotaOptions rather than failing.
                FotaOptions fotaOptions = options as FotaOptions;
                if (fotaOptions == null)
                {
                    fotaOptions = new FotaOptions();
                }

                // A service UUID in the image replaces the standard one for this call.
                if (fotaFile.FotaImage.FotaServiceUuid != null)
                {
                    // serviceUuid is a field, so it is set on every call, either from the image or
                    // back to the standard UUID, to keep a previous call's value from leaking in.
                    serviceUuid = fotaFile.FotaImage.FotaServiceUuid.ToString();
                }
                else
                {
                    serviceUuid = FirmwareUpdateServiceHelper.StandardServiceUuid;
                }

                // Security settings are applied before any connection attempt so that pairing
                // during the update uses the caller's options; without a security manager they are
                // skipped.
                if (peripheral.Peripheral.Central.SecurityManager != null)
                {
                    peripheral.Peripheral.Central.SecurityManager.BondingSupported = fotaOptions.SecurityBondingSupported;
                    peripheral.Peripheral.Central.SecurityManager.IoCapabilities = fotaOptions.SecurityIoCapabilities;
                    peripheral.Peripheral.Central.SecurityManager.Mitm = fotaOptions.SecurityMitm;
                }

                // Stored so that the private helpers, which take no token parameter, observe the
                // same cancellation.
                this.cancellationToken = cancellationToken;

                //Start update process
                Update(peripheral, fotaFile, fotaOptions);

                // Reached only when the private Update returns normally, which happens only after
                // a pass ended in the Reset step.
                TriggerCompleted(FotaStatus.Success);
            }
            catch (FotaException e)
            {
                // The FotaException keeps its specific status, for example
                // ErrorFotaDeviceIdMismatch from CheckFileDeviceId.
                TriggerCompleted(e.Status);
                throw;
            }
            catch (Exception)
            {
                TriggerCompleted(FotaStatus.ErrorFotaInternal);
                throw;
            }
        }
        #endregion

        #region Complete
        /// <summary>
        /// Triggers the completed.
        /// </summary>
        /// <param name="status">The status.</param>
        private void TriggerCompleted(FotaStatus status)
        {
            try
            {
                // Never null because the event starts with an empty handler that cannot be
                // unsubscribed.
                Completed(this, new FotaCompletedEventArgs(status));
            }
            catch (Exception e)
            {
                // A throwing subscriber is only logged; otherwise an exception from the success
                // notification would fall into the caller's catch block and fire Completed a
                // second time with an error status.
                Log.Error("Exception during fota completed event callback: " + e.Message);
            }
        }

        #endregion;

        #region Update steps
        /// <summary>
        /// Updates the step.
        /// </summary>
        /// <param name="step">The step.</param>
        private void UpdateStep(FotaUpdateStep step)
        {
            // The step is stored before the progress event so that subscribers see the new step
            // with zero byte counts.
            updateStep = step;
            OnProgress(0, 0);
        }

        /// <summary>
        /// Updates the specified fota peripheral.
        /// </summary>
        /// <param name="fotaPeripheral">The fota peripheral.</param>
        /// <param name="fotaFile">The firmware file.</param>
        /// <param name="options">The fota update options.</param>
        /// <exception cref="FotaException">Can not find bootloader after " + bootloaderSearchCount + " reboots!</exception>
        private void Update(IEnhancedPeripheral fotaPeripheral, FotaFile fotaFile, FotaOptions options)
        {
            // Check if both application image and FOTA image should be updated, or only FOTA image needs to be updated
            bool updateApplicationAndFota = options.ForceUpdate;

            //First reset the peripheral
            IPeripheral blePeripheral = fotaPeripheral.Peripheral;

            // Stored for RebootFromBootloader and RebootDeviceToBootloader, which read reboot and
            // encryption settings from it.
            this.fotaFirmwareUpdateOptions = options;

            Log.Info("Start update firmware...");

            // Scanning is stopped before connecting; scanning again is left to SearchDeviceFunc.
            blePeripheral.Central.StopScan();

            // One pass per iteration: connect, test for bootloader, then either trigger a reset or
            // read information and flash one image. The loop repeats until a pass sets the Reset
            // step.
            do
            {
                // Checked at the top of each pass; the counter only grows on passes that found no
                // bootloader and is cleared on any pass that found one, so ten consecutive failed
                // attempts end the update.
                if (bootloaderSearchCount >= 10)
                {
                    throw new FotaException("Can not find bootloader after " + bootloaderSearchCount + " reboots!", FotaStatus.ErrorFotaInternal);
                }

                // The search runs only when the link is down and a search function is configured;
                // its result replaces the local peripheral for the rest of this and later passes,
                // while fotaPeripheral.Peripheral still points at the original.
                if (!blePeripheral.IsConnected && fotaFirmwareUpdateOptions.SearchDeviceFunc != null)
                {
                    UpdateStep(FotaUpdateStep.BootloaderSearch);
                    //Switch to central mode and search for the device
                    blePeripheral = fotaFirmwareUpdateOptions.SearchDeviceFunc(blePeripheral, cancellationToken);
                    
                }

                // Every pass starts from Init, so whether the loop ends depends only on the step
                // this pass ends with.
                UpdateStep(FotaUpdateStep.Init);

                //Connect to device
                if (!blePeripheral.IsConnected)
                {
                    Log.Info("Device is not connected. Trying to connect...");
                    Log.Info("Device Uuid: " + blePeripheral.Uuid);
                    // Connect retries and also runs service discovery, so both branches leave
                    // services discovered before FindCharacteristics.
                    Connect(blePeripheral);
                }
                else
                {
                    Log.Info("Connected to device.");
                    // An existing connection is reused, but services are discovered again because
                    // the device may have rebooted into another firmware.
                    blePeripheral.DiscoverServices(60000, cancellationToken);
                    Log.Info("Discovered services");
                }

                // Throws if the update service is missing, which ends the whole update with
                // ErrorFotaInternal.
                FindCharacteristics(blePeripheral);

                //encrypt the link on mobile adapters
                if (fotaPeripheral.Peripheral.Central.Adapter.GetAdapterAssembly().FullName.Contains("WinrtMobile"))
                {
                    UpdateStep(FotaUpdateStep.UpdateConnectionParameter);
                    try
                    {
                        // Despite its name this call only requests link encryption; any failure is
                        // logged and the update continues unencrypted.
                        RebootDeviceToBootloader(blePeripheral);
                    }
                    catch (Exception e)
                    {
                        Log.Warn("Exception while change connection priority", e);
                    }
                }

                //Check if we are in bootloader
                if (!IsInBootloader(blePeripheral))
                {
                    //Reboot device to bootloader
                    Log.Info("Device is not in bootloader. Trying to reboot into bootloader...");
                    UpdateStep(FotaUpdateStep.FindBootloader);
                    // Triggers a device reset and waits for the disconnect; the next pass
                    // reconnects, through SearchDeviceFunc when the link is down.
                    RebootFromBootloader(blePeripheral);
                    bootloaderSearchCount += 1;
                }
                else
                {
                    // Finding the bootloader clears the counter, so the limit applies to
                    // consecutive misses only, not to the total across passes.
                    bootloaderSearchCount = 0;

                    // Increase mtu parameters, needed for pinetime
                    try
                    {
                        // Lowers the central's logging to Warn for the remainder of the transfer;
                        // a failure here is only logged.
                        blePeripheral.Central.Log.Level = LogLevel.Warn;
                    }
                    catch (Exception e)
                    {
                        Log.Info("Exception while communication parameter", e);
                    }
                    try
                    {
                        // Each link tuning request sits in its own try block: a device or adapter
                        // that rejects one still gets the following ones, and none of these
                        // failures stops the update.
                        blePeripheral.UpdateDataLength(new DataLengthSet(167, 167), 10, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        Log.Info("Exception while change data length", e);
                    }
                    try
                    {
                        blePeripheral.ExchangeAttMtu(365, 10, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        Log.Info("Exception while set Mtu", e);
                    }

                    try
                    {
                        blePeripheral.UpdateParameter(new ParameterSet(51, 0, 32), 10, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        Log.Info("Exception while interval", e);
                    }


                    //Read firmware version
                    ReadFirmwareInformation();

                    if (BootloaderVersion != null)
                    {
                        Log.Info($"Bootloader version: {BootloaderVersion}");
                    }

                    if(BleStackVersion != null)
                    {
                        Log.Info($"BLE stack version: {BleStackVersion}");
                    }
                    if(ApplicationVersion != null)
                    {
                        Log.Info($"Application version: {ApplicationVersion}");
                    }

                    // Throws before anything is written if the device and image ids differ, so a
                    // mismatching file never reaches the flash step.
                    CheckFileDeviceId(fotaFile);

                    // A missing build id stops the update because the comparison below needs it.
                    if (FotaBuildId == null)
                    {
                        Log.Error("Invalid build id");
                        throw new FotaException("Invalid build id", FotaStatus.ErrorFotaInternal);
                    }

                    // If forced FOTA update is performed, we need to flash the FOTA image in any case
                    if (updateApplicationAndFota)
                    {
                        // The forced flag applies to the first pass in bootloader mode only; later
                        // passes compare build ids as usual, so a forced update does not send the
                        // FOTA image forever.
                        updateApplicationAndFota = false;
                        Log.Info("Forced FOTA update detected.");
                        UpdateStep(FotaUpdateStep.FotaIsEqual);
                        OnProgress(0, 0);
                    }
                    else
                    { 
                        // A differing build id selects the FotaIsEqual step, which is what
                        // triggers sending the FOTA image below; an equal id selects
                        // NoUpdatesNeeded, which leads to the application branch.
                        if (!FotaBuildId.SequenceEqual(fotaFile.FotaImage.BuildId)) //Needs to flash the image
                        {
                             Log.Info("FOTA update detected.");
                            //Firmware file id and current firmware id are different, flash the file
                            UpdateStep(FotaUpdateStep.FotaIsEqual);
                            OnProgress(0, 0);
                        }
                        else
                        {
                            Log.Info($"No FOTA updates found. {fotaFile.AppImage.Version} is on device.");
                            UpdateStep(FotaUpdateStep.NoUpdatesNeeded);
                            OnProgress(0, 0);
                        }
                    }

                    try
                    {
                        // The step chosen above picks the image for this pass: FotaIsEqual sends
                        // the FOTA image and keeps looping, anything else handles the application
                        // image and ends with Reset.
                        if (updateStep == FotaUpdateStep.FotaIsEqual)
                        {
                            Log.Info($"Writing FOTA image {fotaFile.FotaImage.Version} to device...");

                            //Flash FOTA image
                            WriteImage(blePeripheral, fotaFile.FotaImage.ImageData, cancellationToken);
                            // Set only after WriteImage returned without an exception, so the next
                            // pass sends the application image even when its version already
                            // matches.
                            isApplicationUpdated = true;

                            //Prepare for the APPLICATION image
                            OnProgress(0, 0);
                        }
                        else
                        {
                            // The application image is sent when a FOTA image was written earlier
                            // in this call or the versions differ. Example: the build ids match,
                            // nothing was written yet and the device reports the file's
                            // application version, so nothing is written and the pass goes
                            // straight to Reset.
                            if (isApplicationUpdated || !ApplicationVersion.Equals(fotaFile.AppImage.Version))
                            {
                                //Flash APPLICATION image
                                WriteImage(blePeripheral, fotaFile.AppImage.ImageData, cancellationToken);
                            }
                            
                            //Done, reset to normal mode
                            UpdateStep(FotaUpdateStep.Reset);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error("Error writing firmware to device", e);
                        // Rethrown after logging so the public Update can report the status
                        // carried by the FotaException from WriteImage.
                        throw;
                    }
                    finally
                    {
                        //disconnect device
                        if (blePeripheral.IsConnected)
                        {
                            // Every pass in bootloader mode ends disconnected, whether it
                            // succeeded or failed, followed by a five second pause; errors are
                            // only logged so that they cannot hide an exception already
                            // propagating from the write.
                            try
                            {
                                blePeripheral.Disconnect(5000, cancellationToken);
                                Task.Delay(5000, cancellationToken).Wait(cancellationToken);
                            }
                            catch (Exception)
                            {
                                Log.Warn("Exception while disconnecting ble device");
                            }
                        }
                    }
                }

            } while (updateStep != FotaUpdateStep.Reset);

            // Reached only after a pass that set the Reset step.
            Log.Info("Update finished");
        }

        /// <summary>
        /// Checks the file device identifier.
        /// </summary>
        /// <param name="fotaFile">The firmware file.</param>
        /// <exception cref="FotaException">If file info is not available</exception>
        /// <exception cref="FotaException">If device id is not available</exception>
        /// <exception cref="FotaException">If the peripheral device id and image device id mismatch</exception>
        private void CheckFileDeviceId(FotaFile fotaFile)
        {
            // Check if imageInfo is available
            if(fotaFile.FotaImage == null)
            {
                // This check comes before the device id check because that check reads
                // fotaFile.FotaImage.DeviceId.
                throw new FotaException("No image info available.", FotaStatus.ErrorFotaInternal);
            }

            // Check if device ids are available
            if (DeviceId == null || fotaFile.FotaImage.DeviceId == null)
            {
                // Both sides must supply an id; a failed read in ReadFirmwareInformation leaves
                // DeviceId null only if no earlier pass filled it.
                throw new FotaException("No device id available", FotaStatus.ErrorFotaInternal);
            }

            // Check if firmware device ids are all zero (for development systems)
            if (DeviceId.SequenceEqual(new byte[MobileInfo.DeviceIdLength]))
            {
                Log.Info("Detected development system in bootloader mode. Skip test of firmware device id.");
                return;
            }

            // Check if FOTA device ids are the same
            if (!DeviceId.SequenceEqual(fotaFile.FotaImage.DeviceId))
            {
                throw new FotaException("Firmware image upload rejected, because firmware device ID from peripheral and device ID from firmware file mismatch", FotaStatus.ErrorFotaDeviceIdMismatch);
            }

            // The application image is optional here; when present, its device id must match the
            // peripheral's as well.
            if (fotaFile.AppImage != null)
            {
                // Check if Application device ids are the same
                if (fotaFile.AppImage.DeviceId == null || !DeviceId.SequenceEqual(fotaFile.AppImage.DeviceId))
                {
                    throw new FotaException("Firmware image upload rejected, because firmware device ID from peripheral and device ID from firmware file mismatch", FotaStatus.ErrorFotaDeviceIdMismatch);
                }
            }

            Log.Info("Firmware device id check passed");
        }
        #endregion

        #region Reset
        /// <summary>
        /// Switch device into mcuboot file transfer mode
        /// </summary>
        /// <param name="peripheral">The peripheral.</param>
        /// <exception cref="OperationCanceledException"></exception>
        private void RebootDeviceToBootloader(IPeripheral peripheral)
        {
            try
            {
                // Only link encryption is requested here, using the reboot encryption settings and
                // timeout from the options.
                Log.Info("Switch device into mcuboot file transfer mode");

                //Start encryption of link if set in options
                peripheral.Encrypt(fotaFirmwareUpdateOptions.RebootEncryption, fotaFirmwareUpdateOptions.RebootEncryptionTimeout, cancellationToken);
                
            }
            catch (OperationCanceledException)
            {
                Log.Warn("Exception while set encryption mode");
                // Cancellation is rethrown unchanged; the caller catches every exception from this
                // method, logs it and continues.
                throw;
            }
            catch (Exception e)
            {
                Log.Warn("Exception while set encryption mode", e);
                throw;
            }
        }

        /// <summary>
        /// Reset device to normal mode
        /// </summary>
        /// <param name="peripheral">The peripheral.</param>
        /// <exception cref="FotaException">Can not find reset characteristic! Reset failed!</exception>
        private void RebootFromBootloader(IPeripheral peripheral)
        {
            // Starts at zero so the wait below blocks until the Disconnected handler releases it
            // once.
            SemaphoreSlim deviceResetSemaphoreSlim = new SemaphoreSlim(0);

            //register for device disconnect
             EventHandler<DisconnectedEventArgs> disconnectedHandler = (s, e) =>
             {
                 deviceResetSemaphoreSlim.Release();
             };

            try
            {
                // The handler is attached before the reset is triggered, so a disconnect that
                // happens immediately still releases the semaphore.
                peripheral.Disconnected += disconnectedHandler;

                if (fotaFirmwareUpdateOptions.RebootToBootloaderFunc != null)
                {
                    // A caller-supplied reboot function replaces the reset characteristic write
                    // completely, and the missing characteristic check is skipped.
                    fotaFirmwareUpdateOptions.RebootToBootloaderFunc(peripheral);
                }
                else
                {
                    if (resetCharacteristic == null)
                    {
                        throw new FotaException("Can not find reset characteristic! Reset failed!", FotaStatus.ErrorFotaInternal);
                    }

                    try
                    {
                        // Errors from this write are ignored; the outcome is decided by whether
                        // the device disconnects within the wait below.
                        resetCharacteristic.WriteData(new byte[] { 1 }, WriteType.WithoutResponse, 40);
                    }
                    catch (Exception) { }
                }

                //wait until device is disconnected
                if (!deviceResetSemaphoreSlim.Wait(6*60*1000, cancellationToken))
                {
                    Log.Info("Timeout while initiate reset do a manually disconnect");
                    try
                    {
                        peripheral.Disconnect(5000, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        Log.Info("Exception while disconnect: " + e.Message);
                    }
                }
                else
                {
                    Log.Info("Device is disconnected");
                }

                // Pauses for the configured delay after the disconnect before the next pass
                // reconnects.
                Task.Delay(fotaFirmwareUpdateOptions.DelayAfterDisconnect, cancellationToken).Wait(cancellationToken);
            }
            catch (Exception e)
            {
                Log.Warn("Exception during disconnection: " + e.Message);
                // Every failure in this method, including cancellation and the missing
                // characteristic case, becomes a generic Reset failed FotaException with
                // ErrorFotaInternal.
                throw new FotaException("Reset failed!", FotaStatus.ErrorFotaInternal);
            }
            finally
            {
                // The handler is always detached so that later disconnects on the same peripheral
                // do not release this local semaphore.
                peripheral.Disconnected -= disconnectedHandler;
            }
        }
        #endregion

        #region Bootloader check/connect
        
        private void Connect(IPeripheral peripheral)
        {
            Exception lastException = null;
            // Up to three attempts, each with a fifteen second connect and a sixty second service
            // discovery, separated by three second delays; cancellation ends the attempts at once
            // and propagates.
            for (var i = 0; i < 3; i++)
            {
                try
                {
                    //try connect
                    Log.Info("Trying to connect");
                    peripheral.Connect(15000, cancellationToken);
                    Log.Info("Successfully connected");

                    peripheral.DiscoverServices(60000, cancellationToken);

                    // The connection priority hook runs only after services are discovered, on
                    // each successful connection.
                    updateConnectionPriorityAction?.Invoke(peripheral);

                    Log.Info("Services discovered");
                    return;
                }
                catch (OperationCanceledException)
                {
                    Log.Warn("Update was cancelled");
                    throw;
                }
                catch (Exception e)
                {
                    lastException = e;
                }

                // Runs only after a failed attempt, since a success returns and cancellation
                // rethrows.
                Task.Delay(3000, cancellationToken).Wait(cancellationToken);
            }

            Log.Error("Could not connect to bootloader!");
            // After three failed attempts the exception from the last attempt is rethrown.
            if (lastException != null)
            {
                throw lastException;
            }
        }

        private bool IsInBootloader(IPeripheral peripheral)
        {
            // Only a peripheral in the Connected state is tested; anything else counts as not in
            // bootloader.
            if (peripheral.State != PeripheralState.Connected)
            {
                return false;
            }

            //Check if there is a file transfer mode characteristic
            ICharacteristic fileTransferModeCharacteristic = peripheral.FindCharacteristic(new Arendi.BleLibrary.Uuid("F821CC0B-C4ED-4D68-A9E5-DACB2B3EA957"));
            // No file transfer mode characteristic means the device is taken to be in the
            // bootloader already.
            if (fileTransferModeCharacteristic == null)
            {
                return true;
            }

            bool isInFileTranferMode;
            try
            {
                // The mode is the first byte read from the characteristic; only a value of 1
                // counts, and a failed read counts as not in bootloader.
                isInFileTranferMode = fileTransferModeCharacteristic.ReadData(176, cancellationToken)[0] == 1;
            }
            catch (Exception)
            {
                return false;
            }
            
            //in case there is a lock char set into normal mode so that connection can be used for file transfer
            if (!isInFileTranferMode)
            {
                // A first byte other than 1 returns false, which makes the caller trigger a reset.
                return false;
            }

            try
            {
                // With mode 1 already reported, 1 is written back and any failure is ignored; the
                // re-read below decides the result.
                fileTransferModeCharacteristic.WriteData(new byte[] { 1 }, WriteType.WithResponse, 40, cancellationToken);
            }
            catch (Exception)
            {
            }

            try
            {
                // The result is whatever this second read reports, so a mode that changed after
                // the write makes the pass reboot the device.
                isInFileTranferMode = fileTransferModeCharacteristic.ReadData(176, cancellationToken)[0] == 1;
            }
            catch (Exception)
            {
                return false;
            }


            return isInFileTranferMode;
        }
        #endregion

        #region Serial Communication
        private void WriteImage(IPeripheral peripheral, byte[] data, CancellationToken cancellationToken)
        {
            // Alias for this; the handlers below lock both names, and both refer to the same
            // object, so all of them share one lock.
            FotaController controller = this;

            // First byte of the file transfer request frame.
            byte fileRequestPayload = 1;
            // Stays pending until a received frame, a disconnect, a Bluetooth state change or one
            // of the catch blocks replaces it; only Success lets the method return normally.
            FotaStatus status = FotaStatus.StatusCodeNotificationPending;
            ManualResetEventSlim signalTransmissionFinished = new ManualResetEventSlim(false);
            // Counts frames handed to the protocol but not yet reported as transmitted; the send
            // loop uses it to limit how far it runs ahead of the link.
            int outstandingRemoteFrames = 0;

            Protocol<Frame> protocol = null;

            EventHandler<FrameReceivedEventArgs<Frame>> frameReceivedHandler = (sender, e) =>
            {
                //status is unlocked when received an frame item
                lock (controller)
                {
                    // The first frame received from the device ends the transfer loop, and its
                    // second byte becomes the transfer result.
                    status = (FotaStatus)e.Frame.Data[1];

                    signalTransmissionFinished.Set();
                }
            };

            EventHandler<FrameTransmittedEventArgs<Frame>> frameTransmittedHandler = (sender, e) =>
            {
                lock (controller)
                {
                    Thread.Sleep(1);
                    // ReSharper disable once InconsistentlySynchronizedField
                    if (outstandingRemoteFrames > 0)
                    {
                        // ReSharper disable once InconsistentlySynchronizedField
                        outstandingRemoteFrames -= 1;
                    }

                    // Restarting on every transmitted frame makes the 55 minute limit below
                    // measure time since the last frame left, not the total transfer time.
                    stopWatch.Restart();
                }
            };

            EventHandler<DisconnectedEventArgs> disconnectedHandler =  (sender, e) =>
            {
                // A disconnect during the transfer ends the wait loop with ErrorBleDisconnected.
                lock (this)
                {
                    status = FotaStatus.ErrorBleDisconnected;
                    signalTransmissionFinished.Set();
                }
            };

            EventHandler<BluetoothStateChangedEventArgs> bluetoothStateChangedHandler = (s, e) =>
            {
                // Any Bluetooth state change during the transfer, whatever the new state, ends the
                // wait loop with BluetoothDisabled.
                lock (this)
                {
                    status = FotaStatus.BluetoothDisabled;
                    signalTransmissionFinished.Set();
                }
            };

            try
            {
                // Handlers are attached before the Bluetooth state check, and the finally block
                // removes them in every case.
                peripheral.Disconnected += disconnectedHandler;
                peripheral.Central.BluetoothStateChanged += bluetoothStateChangedHandler;

                if (peripheral.Central.BluetoothState != BluetoothState.On)
                {
                    // This IOException is mapped to ErrorFotaInternal by the generic catch below.
                    throw new IOException("Bluetooth must be enabled for firmware upload to wearable");
                }

                // Frame size for the protocol: Fast uses the peripheral's maximum write length,
                // any other speed a third of it. Example: a maximum write length of 244 gives 244
                // for Fast and 81 otherwise.
                int mtu = (this.firmwareUpdateSpeed == FirmwareUpdateSpeed.Fast ? (int)peripheral.MaxWriteLength : (int)peripheral.MaxWriteLength / 3);

                // Frames travel over the multiboot characteristic of the current update service,
                // with a CRC-16 check, HDLC variant 3 framing and a maximum window of 15 frames.
                protocol = new Protocol<Frame>(new FotaConnection(peripheral, serviceUuid, FirmwareUpdateServiceHelper.MultibootCharacteristicUuid, cancellationToken), new Crc16Provider(0xA1EC, 0x0, 0x0, true, true), items => new Frame(items), mtu, variant: HdlcVariant.Variant3, maxWindowSize: 15);
                protocol.Log.Level = LogLevel.Warn;
                protocol.FrameReceived += frameReceivedHandler;
                protocol.FrameTransmitted += frameTransmittedHandler;
                protocol.Initialize(false);
                 
                // Create file transfer request
                byte[] fileRequest = new byte[6 + 7 + 32];
                fileRequest[0] = fileRequestPayload;
                BufferAccess.WriteUInt32LittleEndian((uint)data.Length, fileRequest, 6);

                // Transmit file transfer request
                protocol.TransmitFrame(new Frame(fileRequest));

                int numberOfBytesTransfered = 0;
                lock (controller)
                {
                    // The request frame counts toward the window like any data frame.
                    outstandingRemoteFrames += 1;
                }
                
                stopWatch.Restart();
                do
                {
                    // Cancellation sets the result and the signal; the token-aware Wait at the
                    // loop's end then throws, and the catch below also maps that to
                    // ErrorTransferTimeout.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        status = FotaStatus.ErrorTransferTimeout;
                        signalTransmissionFinished.Set();
                    }

                    bool transferPossible;
                    lock (controller)
                    {
                        // Another frame is sent only while image bytes remain and fewer than
                        // TransmitWindowSize + 1 frames are outstanding. Example: with a window of
                        // 15, sending stops once 16 frames are outstanding and resumes when one is
                        // reported as transmitted.
                        transferPossible = (numberOfBytesTransfered >= data.Length)
                        ? false
                        : (outstandingRemoteFrames < protocol.TransmitWindowSize + 1) ? true : false;
                    }

                    if (transferPossible)
                    {
                        // Data is transferred in chunks of max payload size
                        int chunkSize = (protocol.MaxPayloadSize < (data.Length - numberOfBytesTransfered)) ? protocol.MaxPayloadSize : (data.Length - numberOfBytesTransfered);
                        byte[] transfer = new byte[chunkSize];
                        Array.Copy(data, numberOfBytesTransfered, transfer, 0, chunkSize);
                        protocol.TransmitFrame(new Frame(transfer));
                        numberOfBytesTransfered = numberOfBytesTransfered + chunkSize;

                        lock (controller)
                        {
                            outstandingRemoteFrames += 1;
                        }

                        // Progress counts bytes handed to the protocol, not bytes acknowledged by
                        // the device.
                        OnProgress(numberOfBytesTransfered, data.Length);
                    }

                    // No frame transmitted for 55 minutes ends the transfer; the catch maps this
                    // to StatusCodeNotificationPending.
                    if(stopWatch.ElapsedMilliseconds > 55*60*1000)
                    {
                        throw new TimeoutException();
                    }
                } while (!signalTransmissionFinished.Wait(numberOfBytesTransfered < data.Length ? 1 : 30000, cancellationToken));

            }
            catch (OperationCanceledException)
            {
                // Each exception is turned into a status, so every failure reaches the caller as a
                // FotaException carrying that status.
                status = FotaStatus.ErrorTransferTimeout;
            }
            catch (TimeoutException)
            {
                status = FotaStatus.StatusCodeNotificationPending;
            }
            catch (Exception)
            {
                status = FotaStatus.ErrorFotaInternal;
            }
            finally
            {
                if (protocol != null)
                {
                    // Handlers are detached before disposing the protocol so that late events
                    // cannot change status after the result has been decided.
                    protocol.FrameReceived -= frameReceivedHandler;
                    protocol.FrameTransmitted -= frameTransmittedHandler;
                }
                protocol?.Dispose();
                protocol = null;

                // The peripheral and central handlers are removed even if the protocol was never
                // created.
                peripheral.Central.BluetoothStateChanged -= bluetoothStateChangedHandler;
                peripheral.Disconnected -= disconnectedHandler;
            }

            // Any result other than Success, including a non-success status code sent back by the
            // device, aborts the update through the caller.
            if (status != FotaStatus.Success)
            {
                Log.Error($"Error writing {status} {status}!");
                throw new FotaException($"Error writing {status} {status}!", status);
            }

            Log.Info("Writing file request succeeded");
        }
        #endregion

        #region Reporting
        /// <summary>
        /// Called when [progress].
        /// </summary>
        /// <param name="currentBytes">The current bytes.</param>
        /// <param name="totalBytes">The total bytes.</param>
        private void OnProgress(int currentBytes, int totalBytes)
        {
            // Every progress event carries the current updateStep, so calls with zero byte counts
            // act as step change notifications.
            EventHelper.TriggerEvent(Progress, this, new FotaProgressEventArgs(currentBytes, totalBytes, updateStep, 0));
        }
        #endregion

        #region Firmware Information
        /// <summary>
        /// Finds the characteristics.
        /// </summary>
        /// <param name="peripheral">The peripheral.</param>
        /// <exception cref="Exception">Update service not found</exception>
        private void FindCharacteristics(IPeripheral peripheral)
        {
            // The UUID is looked up in lower case; a service that is not found ends the update,
            // which the public Update reports as ErrorFotaInternal.
            IService updateService = peripheral.FindService(serviceUuid.ToLower());
            if (updateService == null)
            {
                Log.Error("Update service not found");
                // PIMS-400: Feedback should point to 'upload aborted', not 'upload successful'!
                throw new Exception("Peer device is not serving any update");
            }

            // Each characteristic field may end up null; ReadFirmwareInformation and
            // RebootFromBootloader test for that before using them.
            deviceIdCharacteristic = updateService.GetCharacteristic(FirmwareUpdateServiceHelper.CharacteristicDeviceIdServiceUuid);
            getBootloaderVersionCharacteristic = updateService.GetCharacteristic(FirmwareUpdateServiceHelper.GetBootloaderVersionServiceUuid);
            getBleVersionCharacteristic = updateService.GetCharacteristic(FirmwareUpdateServiceHelper.GetBleStackVersionServiceUuid);
            getApplicationVersionCharacteristic = updateService.GetCharacteristic(FirmwareUpdateServiceHelper.GetApplicationVersionServiceUuid);
            getBuildIdCharacteristic = updateService.GetCharacteristic(FirmwareUpdateServiceHelper.GetBuildIdServiceUuid);
            resetCharacteristic = updateService.GetCharacteristic(FirmwareUpdateServiceHelper.ResetCharacteristicServiceUuid);
        }

        /// <summary>
        /// Reads the firmware information.
        /// </summary>
        private void ReadFirmwareInformation()
        {
            try
            {
                // Each read is isolated in its own try block, so one failing characteristic does
                // not prevent the others from being read; failures only log and leave the
                // property's previous value in place.
                if (deviceIdCharacteristic != null)
                {
                    DeviceId = deviceIdCharacteristic.ReadData(176);
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }

            try
            {
                if (getBootloaderVersionCharacteristic != null)
                {
                    BootloaderVersion = new FirmwareVersion(getBootloaderVersionCharacteristic.ReadData(176));
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }

            try
            {
                if (getBleVersionCharacteristic != null)
                {
                    BleStackVersion = new FirmwareVersion(getBleVersionCharacteristic.ReadData(176));
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }

            try
            {
                if (getApplicationVersionCharacteristic != null)
                {
                    // ApplicationVersion decides in Update whether the application image is sent
                    // when no FOTA image was written.
                    ApplicationVersion = new FirmwareVersion(getApplicationVersionCharacteristic.ReadData(176));
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }

            try
            {
                if (getBuildIdCharacteristic != null)
                {
                    // FotaBuildId is compared with the image's build id in Update to decide
                    // whether the FOTA image is sent.
                    FotaBuildId = getBuildIdCharacteristic.ReadData(176);
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
        }

        #endregion

        #region dispose

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {

        }
        #endregion
    }
}
