namespace Welsarex.Core.Data.Storage
{
    /// <summary>
    /// Interface describing information about data.
    /// </summary>
    /// <seealso cref="IIdentity"/>
    public interface IDataInformation : IIdentity
    {
        /// <summary>Gets the information values.</summary>
        /// <value>The information values.</value>
        PropertyBag InformationValues { get; }
    }
}
