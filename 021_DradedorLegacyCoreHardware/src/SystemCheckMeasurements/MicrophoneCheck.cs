/*
 * Runs a microphone level measurement in the background and reports it through events. Measure
 * starts a task that opens a hardware session for the port and initializes the processor's
 * microphone check. Every 100 ms the task then reads the levels, folds them into running
 * statistics and raises Updated, until cancellation. Five consecutive read failures, or any
 * exception outside the loop, end the run with a Terminated event, while cancellation ends it
 * without one.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.SystemCheckMeasurements;
using Dradedor.Legacy.Core.Utility.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dradedor.Legacy.Core.Hardware.SystemCheckMeasurements
{
    internal class MicrophoneCheck : IMicrophoneCheck
    {
        public event EventHandler<MicrophoneCheckUpdatedEventArgs> Updated;
        public event EventHandler<MicrophoneCheckTerminatedEventArgs> Terminated;
        
        private readonly IHardwareAccessController hardwareAccessController;

        public MicrophoneCheck(IHardwareAccessController hardwareAccessController)
        {
            this.hardwareAccessController = hardwareAccessController;
        }

        public void Measure(IHardwarePort hardwarePort, CancellationToken cancellationToken)
        {
            // Returns at once, and the events are raised on the task's thread, not the caller's.
            // If the token is already cancelled here, the task does not run and no event is
            // raised.
            Task.Factory.StartNew(() => Run(hardwarePort, cancellationToken), cancellationToken);
        }

        private void Run(IHardwarePort hardwarePort, CancellationToken cancellationToken)
        {
            // Set when the loop has already reported the failure, so the outer catch does not
            // raise a second Terminated event, for example when FinalizeMicrophoneCheck or
            // disposing the session then throws.
            var isTerminated = false;
            try
            {
                using (var hardwareSession = hardwareAccessController.GetHardwareSession(hardwarePort))
                {
                    var processor = hardwareSession.GetProcessor();
                    processor.InitializeMicrophoneCheck();

                    MicrophoneLevelStatistics lastStatistics = new MicrophoneLevelStatistics();

                    var errorCount = 0;
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        Thread.Sleep(100);
                        try
                        {
                            var currentStatistics = new MicrophoneLevelStatistics(processor.MicrophoneLevels, lastStatistics);
                            OnUpdated(new MicrophoneCheckUpdatedEventArgs(currentStatistics));
                            lastStatistics = currentStatistics;
                            // Only consecutive failures count, because one successful read resets
                            // the counter.
                            errorCount = 0;
                        }
                        catch (Exception)
                        {
                            errorCount++;
                            if (errorCount == 5)
                            {
                                OnTerminated(new MicrophoneCheckTerminatedEventArgs($"Data reading failed for {5} consecutive attempts."));
                                isTerminated = true;
                                break;
                            }
                        }
                    }

                    // Reached after cancellation or after five failures, but skipped when
                    // initialization throws.
                    processor.FinalizeMicrophoneCheck();
                }
            }
            catch (Exception exc)
            {
                if (!isTerminated)
                {
                    OnTerminated(new MicrophoneCheckTerminatedEventArgs("Exception occurred: " + exc.Message));
                }
            }
        }

        private void OnUpdated(MicrophoneCheckUpdatedEventArgs args)
        {
            this.Updated?.Invoke(this, args);
        }

        private void OnTerminated(MicrophoneCheckTerminatedEventArgs args)
        {
            this.Terminated?.Invoke(this, args);
        }
    }
}
