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
        Public
    }
}
