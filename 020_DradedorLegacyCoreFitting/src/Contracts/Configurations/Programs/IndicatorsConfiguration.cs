using System.Diagnostics.CodeAnalysis;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs
{
    /// <summary>
    /// Represents the indicators configuration.
    /// </summary>
    public class IndicatorsConfiguration
    {
        /// <summary>
        /// Creates an indicators configuration for the product.
        /// </summary>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="isBatteryEmptyBlinkLedEnabled"><value>True</value> to use the blinking LED for battery empty warning.</param>
        /// <param name="isStatusLedEnabled"><value>True</value> to use the LED for status indication.</param>
        /// <param name="isWarningConfirmationLedEnabled"><value>True</value> to use the LED for warning/confirmation indication.</param>
        /// <param name="isWarningAlertEnabled"><value>True</value> to use beeps or loudness level alert in the warning or error situations.</param>
        /// <param name="isConfirmationAlertEnabled"><value>True</value> to use beeps or loudness level alert in the successful events.</param>
        /// <param name="loudnessLevelAlert">Relative level for the indication sounds (beeps).</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "Parameterless static factory method is needed in Fast Fitting.")]
        public static IndicatorsConfiguration CreateForOpus4(
            HardwareDescription hardwareDescription,
            bool isBatteryEmptyBlinkLedEnabled,
            bool isStatusLedEnabled = true,
            bool isWarningConfirmationLedEnabled = true,
            bool isWarningAlertEnabled = true,
            bool isConfirmationAlertEnabled = true,
            int loudnessLevelAlert = 100)
        {
            // Opus 4 always stores a real value for the status LED, so it is never null for this
            // product.
            return new IndicatorsConfiguration(
                        hardwareDescription,
                        isBatteryEmptyBlinkLedEnabled,
                        isStatusLedEnabled,
                        isWarningConfirmationLedEnabled,
                        isWarningAlertEnabled,
                        isConfirmationAlertEnabled,
                        loudnessLevelAlert);
        }

        /// <summary>
        /// Creates an indicators configuration for the product.
        /// </summary>
        /// <param name="hardwareDescription">The hardware description.</param>
        /// <param name="isBatteryEmptyBlinkLedEnabled"><value>True</value> to use the blinking LED for battery empty warning.</param>
        /// <param name="isWarningConfirmationLedEnabled"><value>True</value> to use the LED for warning/confirmation indication.</param>
        /// <param name="isWarningAlertEnabled"><value>True</value> to use beeps or loudness level alert in the warning or error situations.</param>
        /// <param name="isConfirmationAlertEnabled"><value>True</value> to use beeps or loudness level alert in the successful events.</param>
        /// <param name="loudnessLevelAlert">Relative level for the indication sounds (beeps).</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "Parameterless static factory method is needed in Fast Fitting.")]
        public static IndicatorsConfiguration CreateForButton3(
            HardwareDescription hardwareDescription,
            bool isBatteryEmptyBlinkLedEnabled,
            bool isWarningConfirmationLedEnabled = true,
            bool isWarningAlertEnabled = true,
            bool isConfirmationAlertEnabled = true,
            int loudnessLevelAlert = 100)
        {
            // Null here means the product has no status LED, which is different from false,
            // meaning the LED exists but is switched off.
            return new IndicatorsConfiguration(
                        hardwareDescription,
                        isBatteryEmptyBlinkLedEnabled,
                        null, // Status LED is not supported for Button3
                        isWarningConfirmationLedEnabled,
                        isWarningAlertEnabled,
                        isConfirmationAlertEnabled,
                        loudnessLevelAlert);
        }
        
        /// <summary>
        /// Nothing is validated here; the loudness level and flags are stored as given, and only
        /// the program later checks the hardware description against its own.
        /// </summary>
        private IndicatorsConfiguration(
            HardwareDescription hardwareDescription,
            bool isBatteryEmptyBlinkLedEnabled,
            bool? isStatusLedEnabled,
            bool isWarningConfirmationLedEnabled,
            bool isWarningAlertEnabled,
            bool isConfirmationAlertEnabled,
            int loudnessLevelAlert)
        {
            // The hardware description is kept so the program can reject indicators made for other
            // hardware.
            HardwareDescription = hardwareDescription;
            IsBatteryEmptyBlinkLedEnabled = isBatteryEmptyBlinkLedEnabled;
            IsStatusLedEnabled = isStatusLedEnabled;
            IsWarningConfirmationLedEnabled = isWarningConfirmationLedEnabled;
            IsWarningAlertEnabled = isWarningAlertEnabled;
            IsConfirmationAlertEnabled = isConfirmationAlertEnabled;
            LoudnessLevelAlert = loudnessLevelAlert;
        }

        /// <summary>
        /// Gets the hardware description.
        /// </summary>
        internal HardwareDescription HardwareDescription { get; }

        /// <summary>
        /// Gets a value indicating whether blinking LED for battery empty warning is enabled.
        /// </summary>
        public bool IsBatteryEmptyBlinkLedEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether LED for status indication is enabled.
        /// </summary>
        public bool? IsStatusLedEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether LED for warning/confirmation indication is enabled.
        /// </summary>
        public bool IsWarningConfirmationLedEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether beeps or loudness level alert is enabled in the warning or error situations.
        /// </summary>
        public bool IsWarningAlertEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether beeps or loudness level alert is enabled in the successful events.
        /// </summary>
        public bool IsConfirmationAlertEnabled { get; }

        /// <summary>
        /// Gets the loudness level of indication sounds (beeps).
        /// </summary>
        public int LoudnessLevelAlert { get; }
    }
}
