/*
 * Runs a background microphone level measurement and reports it to an observer. Start stops any
 * earlier run and launches a task. That task writes setup images to the EEPROM with protection
 * lifted, activates the processor and sends parameter changes through two live updaters. It then
 * polls MicrophoneLevels every 200 ms, folding each reading into MicrophoneLevelStatistics and
 * reporting every update. Every run ends through one catch block, which deactivates the processor
 * if needed and reports the stop. That report carries null for a plain cancellation, or the
 * exception otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.Services;
using Dradedor.Core.Hardware.Processors.Asp2;
using Dradedor.Core.Hardware.Processors.FrontEnd;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.SystemChecks
{
    internal class MicrophoneCheck
    {
        private readonly IEeprom eeprom;
        private readonly II2cSocket i2cSocket;
        private readonly IProcessorActivator processorActivator;
        private readonly bool isProcessorFactorySetting;
        private readonly DspSystemBankMetadata dspSystemBank;
        /// <summary>
        /// Set only after ActivateFromWorkingBank returns, so a failure while preparing the EEPROM
        /// does not trigger Deactivate.
        /// </summary>
        private bool isActivated;
        private CancellationTokenSource tokenSource;
        private Task measurementTask;

        public MicrophoneCheck(IEeprom eeprom, II2cSocket i2cSocket, IProcessorActivator processorActivator,
            bool isProcessorFactorySetting, DspSystemBankMetadata dspSystemBank)
        {
            this.eeprom = eeprom;
            this.i2cSocket = i2cSocket;
            this.processorActivator = processorActivator;
            this.isProcessorFactorySetting = isProcessorFactorySetting;
            this.dspSystemBank = dspSystemBank;
        }

        public void Start(IMicrophoneCheckObserver observer, CancellationToken processorCancellationToken)
        {
            // Stop blocks until any previous task has finished, so two measurements never run at
            // once.
            Stop();
            var source = new CancellationTokenSource();
            tokenSource = source;
            measurementTask = Task.Run(() =>
            {
                // The source is created before the task starts, so a Stop that arrives at any time
                // has a token to cancel.
                using (source)
                using (var linkedTokenSource =
                    CancellationTokenSource.CreateLinkedTokenSource(source.Token, processorCancellationToken))
                {
                    Run(observer, linkedTokenSource.Token);
                }
            });
        }

        /// <summary>
        /// Cancels the current run and blocks until its task ends; all exceptions from either step
        /// are swallowed. tokenSource stays set after the task disposes it, so a later Cancel can
        /// throw ObjectDisposedException, which the first catch absorbs.
        /// </summary>
        public void Stop()
        {
            try
            {
                tokenSource?.Cancel();
            }
            catch
            {
                /* nop */
            }

            try
            {
                measurementTask?.Wait();
            }
            catch
            {
                /* nop */
            }

            measurementTask = null;
        }

        private void Run(IMicrophoneCheckObserver observer, CancellationToken cancellationToken)
        {
            try
            {
                InitializeMeasurement(cancellationToken);
                // If initialisation throws, the observer receives a stopped notification without
                // ever receiving a started one.
                observer.OnMicrophoneCheckStarted();

                var statistics = new MicrophoneLevelStatistics();

                // Counts consecutive failures only: any successful reading resets the count to
                // zero, and the twentieth failure in a row ends the run.
                int numberOfFailures = 0;
                while (true)
                {
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        statistics = statistics.AddLevels(new MicrophoneLevels(i2cSocket, cancellationToken));
                        observer.OnMicrophoneCheckUpdated(new MicrophoneCheckUpdatedEventArgs(statistics));
                        numberOfFailures = 0;
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown at once so it is not counted as a reading
                        // failure.
                        throw;
                    }
                    catch (Exception)
                    {
                        numberOfFailures++;

                        if (numberOfFailures == 20)
                        {
                            throw;
                        }
                    }

                    // Pauses 200 ms between readings but returns early when cancelled; the check
                    // at the top of the next pass then ends the loop.
                    cancellationToken.WaitHandle.WaitOne(200);
                }
            }
            catch (Exception cause)
            {
                // The loop only ends by an exception, so every run ends here. The exact-type test
                // reports only a plain OperationCanceledException as a normal stop; a derived
                // cancellation type is passed on as the cause.
                FinalizeMeasurement();
                observer.OnMicrophoneCheckStopped(new MicrophoneCheckStoppedEventArgs(
                    cause.GetType() == typeof(OperationCanceledException) ? null : cause));
            }
        }

        private void InitializeMeasurement(CancellationToken cancellationToken)
        {
            var programBank = new ProgramBankMetadata();
            var dspSetting = new DspSettingMetadata();

            // The EEPROM is written before the processor is activated from its working bank.
            PrepareEeprom(programBank, dspSetting, cancellationToken);

            var dspSettingParameterSet = new DspSettingParameterSet(0, dspSetting, dspSystemBank, programBank);
            var systemBankParameterSet = new DspSystemBankParameterSet(dspSystemBank);

            // Both images are created from the unchanged parameter sets, so each updater's
            // reference holds the defaults and ProcessUpdate below sends only the values set
            // afterwards.
            var dspSettingImage = dspSettingParameterSet.CreateImage(true);
            var fsiSystemBankImage = systemBankParameterSet.CreateImage(true);

            processorActivator.ActivateFromWorkingBank();
            isActivated = true;

            var slaveDsp0Updater = new Ezairo6200LiveUpdater(i2cSocket, dspSettingImage, 65, 1);
            var masterAsrUpdater = new Ezairo6200LiveUpdater(i2cSocket, fsiSystemBankImage, 64, 0);

            dspSettingParameterSet.Input_Weight_A_Standard.Set(0.999755859375);
            dspSettingParameterSet.Input_Weight_B_Standard.Set(0.999755859375);
            dspSettingParameterSet.Alg_Ltpowest.Set(true);
            var timeConstant = Math.Exp(-3.189792663476874E-3);
            systemBankParameterSet.LongTermInputPowerSmoothingFactor_Word_Msw.Set(timeConstant);
            systemBankParameterSet.LongTermInputPowerSmoothingFactor_Word_Lsw.Set(0);

            // The system bank update is sent before the DSP setting update; each call can wait up
            // to 200 ms since its own updater's creation.
            masterAsrUpdater.ProcessUpdate(systemBankParameterSet.CreateImage(true));
            slaveDsp0Updater.ProcessUpdate(dspSettingParameterSet.CreateImage(true));
        }

        private void PrepareEeprom(ProgramBankMetadata programBank, DspSettingMetadata dspSetting,
            CancellationToken cancellationToken)
        {
            var images = new List<Image>();

            // A factory setting writes the default DSP images plus one extra two-byte image;
            // otherwise only the working bank DSP setting image is written.
            if (isProcessorFactorySetting)
            {
                images.AddRange(Asp2Assembler.AssembleDefaultDspImages(dspSystemBank, true));
                images.Add(new Image(16427, new byte[] {0x05, 0x32}));
            }
            else
            {
                images.Add(Asp2Assembler.AssembleDspSettingWorkingBankImage(dspSetting, dspSystemBank, programBank));
            }

            images.Add(new Image(15500, new byte[] {0x00, 0xE1, 0xF0}));

            try
            {
                // Protection is lifted so these images may land in critical regions; the finally
                // block sets it back to true even if a write or verification fails, regardless of
                // its earlier value.
                eeprom.EnableCriticalRegionProtection = false;
                images.ForEach(image => eeprom.WriteSafe(image, cancellationToken));
            }
            finally
            {
                eeprom.EnableCriticalRegionProtection = true;
            }
        }

        /// <summary>
        /// Errors from Deactivate are swallowed so that the observer still receives the stopped
        /// notification.
        /// </summary>
        private void FinalizeMeasurement()
        {
            try
            {
                if (isActivated)
                {
                    processorActivator.Deactivate();
                }
            }
            catch (Exception)
            {
                /* nop */
            }
        }
    }
}
