/*
 * Runs system checks on a processor: starting and stopping a microphone check that reports to an
 * observer, and reading battery information. The microphone calls go through the controller's
 * ExecuteOnProcessor. The battery read instead checks availability and processor type itself and
 * then opens its own session.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Coils;
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Hardware.Processors;
using System.Threading;
using System;

namespace Dradedor.Core.Hardware.Services
{
    using Contracts.Processors.Status;
    using Contracts.Services;

    internal class ProcessorSystemCheckService : IProcessorSystemCheckService
        {
        private readonly HardwareAccess.IHardwareAccessInternalController hardwareAccessInternalController;

        public ProcessorSystemCheckService(HardwareAccess.IHardwareAccessInternalController hardwareAccessInternalController)
            {
            this.hardwareAccessInternalController = hardwareAccessInternalController;
            }

        /// <summary>
        /// The observer is passed on to the processor unchanged. The check is ended by
        /// StopMicrophoneCheck for the same port.
        /// </summary>
        public void StartMicrophoneCheck(IHardwarePort hardwarePort, IMicrophoneCheckObserver observer)
            {
            hardwareAccessInternalController
               .ExecuteOnProcessor(
                  hardwarePort,
                  p => p.StartMicrophoneCheck(observer));
            }

        public void StopMicrophoneCheck(IHardwarePort hardwarePort)
            {
            hardwareAccessInternalController
               .ExecuteOnProcessor(
                  hardwarePort,
                  p => p.StopMicrophoneCheck());
            }

        public BatteryInformation ReadBatteryInformation(IHardwarePort hardwarePort, CancellationToken cancellationToken)
            {
            // Availability is checked first, so a missing processor throws before its type is
            // read. A processor whose type is not a Button 3 then throws NotSupportedException
            // before any session is opened.
            hardwareAccessInternalController.ThrowIfProcessorNotAvailable(hardwarePort);
            var processorInformation = hardwareAccessInternalController.GetConnectedProcessorInformation(hardwarePort);

            if (!processorInformation.Type.IsButton3())
                {
                throw new NotSupportedException("Reading battery information is currently only supported for the Button 3 audio processor.");
                }

            // The using block disposes the session even when the read throws.
            using (var hardwareSession = hardwareAccessInternalController.GetHardwareSession(hardwarePort))
                {
                return hardwareSession.GetProcessor().ReadBatteryInformation(cancellationToken);
                }
            }
        }
    }
