namespace Welsarex.Core.Data.Storage
{
    /// <summary>
    /// An interface describing a class that provides (or is able to extract) 
    /// information describing some data.
    /// </summary>
    public interface IDataInformationProvider
    {
        /// <summary>Gets the information values.</summary>
        /// <param name="data">The data.</param>
        /// <returns>PropertyBag.</returns>
        PropertyBag GetInformationValues(object data);
    }
}
