namespace Welsarex.Core.Data.Storage
{
    /// <summary>
    /// Interface describing functionality for objects that are 
    /// serializable, have identity, and can be stored in information sources.
    /// </summary>
    /// <seealso cref="ISerializableObject"/>
    /// <seealso cref="IIdentity"/>
    /// <seealso cref="IDataInformation"/>
    public interface IPersistableObject : ISerializableObject, IIdentity, IDataInformation
    {
        /// <summary>Gets or sets a value indicating whether this instance is modified.</summary>
        /// <value><c>true</c> if this instance is modified; otherwise, <c>false</c>.</value>
        bool IsModified { get; set; }
    }
}
