namespace Welsarex.Core.Data
{
    using System;

    /// <summary>
    /// An interface for classes that wish to have a uniquely identifiable key
    /// specification.
    /// </summary>
    public interface IIdentity
    {
        /// <summary>Gets or sets the identity.</summary>
        /// <value>The identity.</value>
        Guid Identity { get; set; }
    }
}
