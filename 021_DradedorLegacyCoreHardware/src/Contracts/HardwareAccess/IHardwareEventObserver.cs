using Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    /// <summary>
    ///     Observer role for IHardwareAccessController.
    /// </summary>
    public interface IHardwareEventObserver
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Notify observer about a processor connected on port.
        /// </summary>
        /// <param name="processorConnectedEventArgs">The information about the newly connected processor.</param>
        void OnProcessorConnected(ProcessorConnectedEventArgs processorConnectedEventArgs);

        /// <summary>
        ///     Notify observer about processor disconnect on port.
        /// </summary>
        /// <param name="processorDisconnectedEventArgs">The information about the processor being disconnected.</param>
        void OnProcessorDisconnected(ProcessorDisconnectedEventArgs processorDisconnectedEventArgs);

        /// <summary>
        ///     Notify observer about processor coil connect on port.
        /// </summary>
        /// <param name="processorCoilConnectedEventArgs">The information about the processor coil being connected.</param>
        void OnProcessorCoilConnected(ProcessorCoilConnectedEventArgs processorCoilConnectedEventArgs);

        /// <summary>
        ///     Notify observer about processor coil disconnect on port.
        /// </summary>
        /// <param name="processorCoilDisconnectedEventArgs">The information about the processor coil being disconnected.</param>
        void OnProcessorCoilDisconnected(ProcessorCoilDisconnectedEventArgs processorCoilDisconnectedEventArgs);

        #endregion
    }
}
