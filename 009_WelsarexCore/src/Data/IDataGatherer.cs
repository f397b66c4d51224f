namespace Welsarex.Core.Data
{
    using System;
    using System.Threading;

    /// <summary>
    /// An interface that represents the functionality of a piece of data that gathers
    /// information
    /// </summary>
    /// <typeparam name="T">Type of the allowable point types.</typeparam>
    /// <typeparam name="K">Type of the returned data.</typeparam>
    /// <seealso cref="System.IDisposable"/>
    public interface IDataGatherer<T, K> : IDisposable where T : IEquatable<T>
    {
        /// <summary>
        /// Records the specified datapoint.
        /// </summary>
        /// <param name="dataPoint">The data point.</param>
        /// <returns><c>true</c> if the datapoint has been recorded</returns>
        bool Record(T dataPoint);

        /// <summary>
        /// Flushes the history of this instance (ie. all points do not know they are not available).
        /// </summary>
        void Flush();

        /// <summary>
        /// Determines whether the specified datapoint is available.
        /// </summary>
        /// <param name="dataPoint">The data point.</param>
        /// <returns><c>true</c> if the point is available, otherwise <c>false</c>.</returns>
        bool IsAvailable(T dataPoint);

        /// <summary>
        /// Gets the specified datapoint.
        /// </summary>
        /// <param name="dataPoint">The data point.</param>
        /// <param name="cancelToken">The cancel token.</param>
        /// <returns>K.</returns>
        K Get(T dataPoint, CancellationToken cancelToken);
    }
}
