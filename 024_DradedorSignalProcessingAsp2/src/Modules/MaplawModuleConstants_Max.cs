namespace Dradedor.SignalProcessing.Asp2.Modules {
    /// <summary>
    /// Constants for the relevant fields in the multitude of registers
    /// for the Maplaw module. 
    /// </summary>
    internal partial class MaplawModuleConstants {
        /// <summary>
        /// Empty body, so construction performs no setup beyond any field initializers.
        /// </summary>
        public MaplawModuleConstants() {
        }
    }

}
