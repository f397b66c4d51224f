namespace Dradedor.Core.Pift.Contracts.Devices
{
    /// <summary>
    /// Defines set of devices from which a value can be created for <see cref="ImplantInfo"/>.
    /// </summary>
    public enum DataCreationSource
    {
        /// <summary>
        /// Use implant values.
        /// </summary>
        Implant = 0,

        /// <summary>
        /// Use detected values.
        /// </summary>
        Detector = 1,

        /// <summary>
        /// Use demonstration values.
        /// </summary>
        Demo = 2
    }
}
