namespace Welsarex.Core.Data.Storage
{
    using System;

    /// <summary>
    /// An interface for services that are capable of analyzing data storage exceptions.
    /// </summary>
    public interface IDataExceptionResolver
    {
        /// <summary>
        /// Determines whether the specified exception represents an indication that the data is corrupted.
        /// </summary>
        /// <param name="e">The exception to examine.</param>
        /// <returns><c>true</c> if the specified exception is known to indicate corruption.</returns>
        bool IsCorruptible(Exception e);
    }
}
