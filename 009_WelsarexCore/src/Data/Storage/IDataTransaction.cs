namespace Welsarex.Core.Data.Storage
{
    /// <summary>
    /// An interface for classes that support data transactions.
    /// </summary>
    public interface IDataTransaction
    {
        /// <summary>
        /// Begins the transaction.
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// Ends the transaction.
        /// </summary>
        /// <param name="commit">if set to <c>true</c> the changes are committed; otherwise the transaction is rolled back.</param>
        void EndTransaction(bool commit);
    }
}
