namespace Dradedor.Core.Pift.Contracts.Callbacks
{
    /// <summary>
    /// Defines a member to measure the actual supply voltage of the implant.
    /// </summary>
    public interface IImplantVoltageMeasurementCallback
    {
        /// <summary>
        /// Measures the implant voltage.
        /// </summary>
        PiftImplantVoltageInfo MeasureImplantVoltage();
    }
}
