namespace Welsarex.Core.Data.Storage
{
    using System;
    using System.Collections.Generic;

    /// <summary>Interface describing storage manager functionality.</summary>
    public interface IDataStorage : IDisposable
    {
        /// <summary>Loads an object using the specified identity as a key.</summary>
        /// <typeparam name="T">The type indicating the type of object to load (or null
        /// for all of the objects.</typeparam>
        /// <param name="identity">The identity.</param>
        /// <returns>The deserialised object.</returns>
        /// <exception cref="StorageManagerException"></exception>
        T Load<T>(Guid identity);

        /// <summary>
        /// Stores the specified data using a defined storage medium and settings.
        /// Stores the specified data.
        /// </summary>
        /// <typeparam name="T">The type of data.</typeparam>
        /// <param name="data">The data to store.</param>
        void Store<T>(T data) where T : ISerializableObject;

        /// <summary>
        /// Deletes the specified identity from the storage.
        /// </summary>
        /// <typeparam name="T">Type of the object to delete.</typeparam>
        /// <param name="identity">The item to delete.</param>
        /// <returns><c>true</c> is valid, otherwise <c>false</c>.</returns>
        bool Delete<T>(Guid identity);

        /// <summary>
        /// Stores a link between two entities.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        void StoreLink(Guid from, Guid to);

        /// <summary>
        /// Deletes the specified link between two entities.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        void DeleteLink(Guid from, Guid to);

        /// <summary>
        /// Queries all links from the specified type.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <returns>IEnumerable&lt;Guid&gt;.</returns>
        List<Guid> QueryLinks(Guid from, Guid to);

        /// <summary>
        /// Loads the basic information about an object using the specified identity as a key.
        /// </summary>
        /// <typeparam name="T">The type indicating the type of object to load (or null
        /// for all of the objects.</typeparam>
        /// <param name="identity">The identity.</param>
        /// <param name="properties">The properties.</param>
        /// <returns>The deserialised object.</returns>
        /// <exception cref="StorageManagerException"></exception>
        IDataInformation LoadInfo<T>(Guid identity, string properties);

        /// <summary>Queries the entries information.</summary>
        /// <typeparam name="T">The type to search.</typeparam>
        /// <param name="predicate">The identity predicate.</param>
        /// <returns>An enumerable of <see cref="IDataInformation"/> that matched the predicate.</returns>
        List<IDataInformation> QueryInfo<T>(Predicate<IDataInformation> predicate);

        /// <summary>Serialises the specified data.</summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="data">The data.</param>
        /// <returns>The serialised data.</returns>
        byte[] Serialize<T>(T data) where T : ISerializableObject;

        /// <summary>Deserialises the specified data.</summary>
        /// <typeparam name="T">The type of the output data.</typeparam>
        /// <param name="data">The data.</param>
        /// <returns>The deserialised data.</returns>
        T Deserialize<T>(byte[] data) where T : ISerializableObject;
    }
}
