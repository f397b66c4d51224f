namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// Defines the <see cref="IProcessorActivator" />.
    /// </summary>
    public interface IProcessorActivator
    {
        /// <summary>
        /// The ActivateFromWorkingBank.
        /// </summary>
        void ActivateFromWorkingBank();

        /// <summary>
        /// Deactivates the sound path.
        /// </summary>
        void Deactivate();
    }
}
