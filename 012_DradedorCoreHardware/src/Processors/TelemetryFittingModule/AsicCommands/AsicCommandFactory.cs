namespace Dradedor.Core.Hardware.Processors.TelemetryFittingModule.AsicCommands
{
    /// <summary>
    /// Creates the fixed six-byte trigger commands sent to the chip.
    /// </summary>
    internal static class AsicCommandFactory
    {

        /// <summary>
        ///     Trigger master reset - reset all registers in module and ASIC
        /// </summary>
        public static TriggerAsicMasterReset CreateTriggerMasterReset()
        {
            return new TriggerAsicMasterReset();
        }

        /// <summary>
        ///     Enables the write protection of the ASIC control register.
        /// </summary>
        public static TriggerAsicWriteProtectionOn CreateEnableWriteProtection()
        {
            return new TriggerAsicWriteProtectionOn();
        }

        /// <summary>
        ///     Disables the write protection of the ASIC control register.
        /// </summary>
        public static TriggerAsicWriteProtectionOff CreateDisableWriteProtection()
        {
            return new TriggerAsicWriteProtectionOff();
        }

        /// <summary>
        /// Switches the power coil off.
        /// </summary>
        public static TriggerAsicSwitchOffPowerCoilPwr CreateTriggerAsicSwitchOffPowerCoilPwr()
        {
            return new TriggerAsicSwitchOffPowerCoilPwr();
        }

        /// <summary>
        /// Switches the telemetry coil pull-down resistor off.
        /// </summary>
        public static TriggerAsicSwitchOffPullDownResistorCoilTele CreateTriggerAsicSwitchOffPullDownResistorCoilTele()
        {
            return new TriggerAsicSwitchOffPullDownResistorCoilTele();
        }

        /// <summary>
        /// Switches the power coil on.
        /// </summary>
        public static TriggerAsicSwitchOnPowerCoilPwr CreateTriggerAsicSwitchOnPowerCoilPwr()
        {
            return new TriggerAsicSwitchOnPowerCoilPwr();
        }

        /// <summary>
        /// Switches the telemetry coil pull-down resistor on.
        /// </summary>
        public static TriggerAsicSwitchOnPullDownResistorCoilTele CreateTriggerAsicSwitchOnPullDownResistorCoilTele()
        {
            return new TriggerAsicSwitchOnPullDownResistorCoilTele();

        }
    }
}
