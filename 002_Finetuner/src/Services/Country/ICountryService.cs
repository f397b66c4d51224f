using System.Collections.Generic;

namespace Finetuner.Services.Country
{
    /// <summary>
    /// Service wrapper around the countries resources libraries.
    /// Implements <see cref="Welsarex.Core.IService"/>
    /// </summary>
    public interface ICountryService : Welsarex.Core.IService
    {
        /// <summary>
        /// Method to get all <see cref="IEnumerable{T}"/> of <see cref="CountryInfo"/>
        /// from the embedded resources library.
        /// </summary>
        /// <returns>A <see cref="IEnumerable{T}"/> of <see cref="CountryInfo"/></returns>
        IEnumerable<CountryInfo> GetAllCountriesInfo();
    }
}
