/*
 * Returns the country information entries as a sequence.
 */
using System.Collections.Generic;

namespace Finetuner.Services.Country
{
    public interface ICountryService
    {
        IEnumerable<CountryInfo> GetAllCountriesInfo();
    }
}
