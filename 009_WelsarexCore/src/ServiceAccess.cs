namespace Welsarex.Core
{
    /// <summary>
    /// Enumeration of access levels of services
    /// </summary>
    public enum ServiceAccess
    {
        /// <summary>
        /// The service is private and inaccessible by the core framework.
        /// </summary>
        Private,

        /// <summary>
        /// The service is public and is accessible by the core framework.
        /// </summary>
        Public,

        /// <summary>
        /// Public, and found before every service of lower priority.
        /// </summary>
        Priority1,

        /// <summary>
        /// Public, but found only after every other service: a fallback that others override.
        /// </summary>
        Optional,

        /// <summary>
        /// Found by the interfaces and classes of the service's own type, without asking the
        /// service for the services it holds.
        /// </summary>
        InterfaceList
    }
}
