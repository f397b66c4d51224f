namespace Welsarex.Core
{
    /// <summary>
    ///  An interface for registering and unregistering a service host.
    /// </summary>
    public interface IRegisterServiceHost
    {
        /// <summary>Registers the specified service host.</summary>
        /// <param name="service">The service.</param>
        void Register(IService service);

        /// <summary>Unregisters this instance.</summary>
        void Unregister();
    }
}
