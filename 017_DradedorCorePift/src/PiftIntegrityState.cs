namespace Dradedor.Core.Pift
{
    /// <summary>
    /// Defines a list of integrity check states.
    /// </summary>
    public enum PiftIntegrityState
    {
        /// <summary>
        /// Integrity fail.
        /// </summary>
        Fail = 0,

        /// <summary>
        /// Integrity Ok.
        /// </summary>
        Ok = 1
    }
}
