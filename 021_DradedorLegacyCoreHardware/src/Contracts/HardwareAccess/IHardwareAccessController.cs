using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    /// <summary>
    ///     Defines the contract for an class that gives access to processors and coils.
    /// </summary>
    public interface IHardwareAccessController : IDisposable
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Add a hardware to be monitored by the controller.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to add.</param>
        void AddHardwarePort(IHardwarePort hardwarePort);

        /// <summary>
        ///     Remove a hardware to be monitored by the controller.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to remove.</param>
        void RemoveHardwarePort(IHardwarePort hardwarePort);

        /// <summary>
        /// Gets a hardware session on a specified hardware port.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to get the session for.</param>
        /// <returns>The hardware session.</returns>
        IHardwareSession GetHardwareSession(IHardwarePort hardwarePort);

        /// <summary>
        /// Gets whether a hardware session can be created on a specified hardware port.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to test.</param>
        /// <returns>True when creating a hardware session is allowed.</returns>
        bool CanCreateHardwareSession(IHardwarePort hardwarePort);

        /// <summary>
        /// Checks whether a processor is connected on a specified hardware port.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to check.</param>
        /// <returns>True when a processor is connected.</returns>
        bool IsProcessorConnected(IHardwarePort hardwarePort);

        /// <summary>
        /// Checks whether a processor coil is connected on a specified hardware port.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to check.</param>
        /// <returns>True when a processor coil is connected.</returns>
        bool IsProcessorCoilConnected(IHardwarePort hardwarePort);

        /// <summary>
        /// Gets the processor information of a connected processor.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to check.</param>
        /// <returns>The processor information.</returns>
        ProcessorInformation GetConnectedProcessorInformation(IHardwarePort hardwarePort);

        /// <summary>
        /// Gets the processor coil information of a connected processor coil.
        /// </summary>
        /// <param name="hardwarePort">The hardware port to check.</param>
        /// <returns>The processor coil information.</returns>
        ProcessorCoilInformation GetConnectedProcessorCoilInformation(IHardwarePort hardwarePort);

        #endregion

        #region Public Events

        /// <summary>
        ///     Fired when a processor is connected to port.
        /// </summary>
        event EventHandler<ProcessorConnectedOnPortEventArgs> ProcessorConnected;

        /// <summary>
        ///     Fired when a processor is disconnected from port.
        /// </summary>
        event EventHandler<ProcessorDisconnectedOnPortEventArgs> ProcessorDisconnected;

        /// <summary>
        ///     Fired when a processor coil is connected to port.
        /// </summary>
        event EventHandler<ProcessorCoilConnectedOnPortEventArgs> ProcessorCoilConnected;

        /// <summary>
        ///     Fired when a processor coil is disconnected off port.
        /// </summary>
        event EventHandler<ProcessorCoilDisconnectedOnPortEventArgs> ProcessorCoilDisconnected;

        #endregion
    }
}
