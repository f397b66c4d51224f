namespace Dradedor.Core.Pift.Contracts.Callbacks
{
    /// <summary>
    /// Defines members to configure constant values.
    /// </summary>
    public interface IImplant
    {
        /// <summary>
        /// Gets the external channel assignment.
        /// </summary>
        int[] GetExternalChannelAssignment();

        /// <summary>
        /// Gets the maximum supply voltage.
        /// </summary>
        double GetMaximumSupplyVoltage();

        /// <summary>
        /// Gets the off-diagonal saturation level.
        /// </summary>
        double GetOffDiagonalSaturationLevel();

        /// <summary>
        /// Gets the short-circuit-level.
        /// </summary>
        double GetShortCircuitLevel();

        /// <summary>
        /// Gets the ground path level.
        /// </summary>
        double GetGroundPathLevel();

        /// <summary>
        /// Convert the serial number readout of the coil processor into the serial number in the same format as written on the packaging label
        /// </summary>
        /// <returns>Converted serial number to set in <see cref="ImplantInfo"/>.</returns>
        string ConvertSerialNumberFromProductToPhysical(string serialNumber);
    }
}
