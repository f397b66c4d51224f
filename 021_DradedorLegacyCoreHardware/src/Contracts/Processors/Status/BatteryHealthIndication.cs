namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status
{
    /// <summary>
    /// Defines the <see cref="BatteryHealthIndication" />.
    /// </summary>
    public enum BatteryHealthIndication
    {
        /// <summary>
        /// Defines the Low.
        /// </summary>
        Low,

        /// <summary>
        /// Defines the High.
        /// </summary>
        High,

        // Names BatteryInformation gives the two states.
        Bad = Low, Good = High,
    }
}
