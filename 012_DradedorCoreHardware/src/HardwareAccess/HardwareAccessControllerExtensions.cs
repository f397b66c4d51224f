using System;

using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Processors;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule;

namespace Dradedor.Core.Hardware.HardwareAccess
{
    /// <summary>
    /// Low level interactions with the connected hardware.
    /// This hides away the actual port and instead is focused on central hardware devices like the processor or the telemetry and fitting module.
    /// Uses a session like approach, which shows a disconnected state and handled while you access things through this interface.
    /// </summary>
    internal static class HardwareAccessControllerExtensions
    {
        /// <summary>
        /// Executes a delegate with a telemetry and fitting module as a parameter.
        /// </summary>
        public static void ExecuteViaTelemetryAndFittingModule(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort, Action<ITelemetryAndFittingModule> action)
        {
            // Both availability checks run before a session is opened, so a missing module or a
            // port that cannot hand out a session fails with InvalidOperationException and no
            // session is created or disposed.
            ThrowIfTelemetryAndFittingModuleNotAvailable(hardwareAccessController, hardwarePort);

            // The session is disposed when the delegate returns or throws, which ends it and
            // disposes its decorators, so a module reference kept after this call fails on its
            // next use.
            using (var hardwareSession = hardwareAccessController.GetHardwareSession(hardwarePort))
            {
                // GetTelemetryAndFittingModule can return null if the module was unloaded after
                // the check above, in which case the delegate receives null.
                action(hardwareSession.GetTelemetryAndFittingModule());
            }
        }

        /// <summary>
        /// Calls a function with a telemetry and fitting module as a parameter and returns its return value.
        /// </summary>
        public static T ExecuteViaTelemetryAndFittingModule<T>(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort, Func<ITelemetryAndFittingModule, T> func)
        {
            ThrowIfTelemetryAndFittingModuleNotAvailable(hardwareAccessController, hardwarePort);

            // Disposing the session runs only after the function's result is computed, so the
            // returned value must not depend on the session still being open.
            using (var hardwareSession = hardwareAccessController.GetHardwareSession(hardwarePort))
            {
                return func(hardwareSession.GetTelemetryAndFittingModule());
            }
        }

        /// <summary>
        /// Calls a delegate passing a processor as a parameter
        /// </summary>
        public static void ExecuteOnProcessor(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort, Action<IProcessor> action)
        {
            ThrowIfProcessorNotAvailable(hardwareAccessController, hardwarePort);

            // Every processor call made through the action goes through this session's locking
            // strategy, one call at a time.
            using (var hardwareSession = hardwareAccessController.GetHardwareSession(hardwarePort))
            {
                action(hardwareSession.GetProcessor());
            }
        }

        /// <summary>
        /// Calls a function passing a processor as a parameter and return the function's result.
        /// </summary>
        public static T ExecuteOnProcessor<T>(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort, Func<IProcessor, T> function)
        {
            ThrowIfProcessorNotAvailable(hardwareAccessController, hardwarePort);

            using (var hardwareSession = hardwareAccessController.GetHardwareSession(hardwarePort))
            {
                // Hand the decorated processor, not the raw one, to the function so each call is
                // checked against this session.
                return function(hardwareSession.GetProcessor());
            }
        }

        public static void RebootProcessorWithTelemetryAndFittingModule(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort)
        {
            // A reboot into the telemetry and fitting module needs a connected processor; it does
            // not require the module to be loaded.
            hardwareAccessController.ThrowIfProcessorNotAvailable(hardwarePort);

            using (var hardwareSession = hardwareAccessController.GetHardwareSession(hardwarePort))
            {
                var processor = hardwareSession.GetProcessor();
                processor.RebootWithTelemetryAndFittingModule();

                // The port is told only after the reboot command returned without an exception, so
                // a failed command leaves the port's state unchanged.
                hardwarePort.RebootOfProcessorInitiated(Contracts.Processors.ProcessorApplication.TelemetryAndFittingModule);
            }
        }

        public static void RebootProcessorWithStandardApplication(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort)
        {
            // The way back to the standard application goes through the loaded module, so this
            // checks for the module instead of the processor.
            hardwareAccessController.ThrowIfTelemetryAndFittingModuleNotAvailable(hardwarePort);

            using (var hardwareSession = hardwareAccessController.GetHardwareSession(hardwarePort))
            {
                var telemetryAndFittingModule = hardwareSession.GetTelemetryAndFittingModule();
                telemetryAndFittingModule.RebootWithStandardModule();

                // As with the other reboot, the port is told only after the module accepted the
                // command.
                hardwarePort.RebootOfProcessorInitiated(Contracts.Processors.ProcessorApplication.Standard);
            }
        }

        /// <summary>
        /// The load check comes before the session check so the more specific error message wins
        /// when both fail.
        /// </summary>
        private static void ThrowIfTelemetryAndFittingModuleNotAvailable(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort)
        {
            if (!hardwareAccessController.IsTelemetryAndFittingModuleLoaded(hardwarePort))
            {
                throw new InvalidOperationException("No telemetry and fitting module is loaded on the desired hardware port.");
            }

            if (!hardwareAccessController.CanCreateHardwareSession(hardwarePort))
            {
                throw new InvalidOperationException("At the moment you can not create a hardware session on the desired hardware port.");
            }
        }

        /// <summary>
        /// This is public, unlike the module check, so other callers can validate processor access
        /// before opening a session of their own.
        /// </summary>
        public static void ThrowIfProcessorNotAvailable(this IHardwareAccessInternalController hardwareAccessController, IHardwarePort hardwarePort)
        {
            if (!hardwareAccessController.IsProcessorConnected(hardwarePort))
            {
                throw new InvalidOperationException("No processor is connected to the desired hardware port.");
            }

            if (!hardwareAccessController.CanCreateHardwareSession(hardwarePort))
            {
                throw new InvalidOperationException("At the moment you can not create a hardware session on the desired hardware port.");
            }
        }
    }
}
