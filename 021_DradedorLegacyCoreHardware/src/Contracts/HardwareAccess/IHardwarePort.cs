namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    /// <summary>
    ///     Abstracts a hardware to be handled by HardwareAccessController.
    /// </summary>
    public interface IHardwarePort
    {
        #region Public Methods and Operators

        /// <summary>
        /// Sets the observer.
        /// </summary>
        /// <param name="observer">The observer.</param>
        void SetObserver(IHardwareEventObserver observer);

        /// <summary>
        /// Removes the current observer.
        /// </summary>
        void UnsetObserver();

        #endregion
    }
}
