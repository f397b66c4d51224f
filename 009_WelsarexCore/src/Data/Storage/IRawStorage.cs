namespace Welsarex.Core.Data.Storage
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An interface for classes that gather solved information about the state of the information source.
    /// </summary>
    public interface IRawStorage
    {
        /// <summary>Gets the link map.</summary>
        /// <returns>IEnumerable&lt;KeyValuePair&lt;System.Guid, System.Guid&gt;&gt;.</returns>
        IEnumerable<KeyValuePair<Guid, Guid>> GetLinkMap();

        /// <summary>Loads the packed (serialised) data for a particular type and id.</summary>
        /// <param name="t">The type.</param>
        /// <param name="id">The identifier.</param>
        /// <returns>System.Byte[].</returns>
        byte[] LoadRawData(Type t, Guid id);       
    }
}
