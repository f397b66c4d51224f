/*
 * Converts between country abbreviations and translated names with a linear search of the country
 * list, which is taken from ICountryService at construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace Finetuner.Services.Country.ConverterService
{
    /// <summary>
    /// <see cref="ICountryConverterService"/>
    /// </summary>
    public class CountryConverterService : Welsarex.Core.Service, ICountryConverterService
    {
        private readonly IEnumerable<CountryInfo> countriesInfoList;

        public CountryConverterService(ICountryService countryService)
        {
            // The list is captured once, so it reflects the UI culture that was in effect when
            // CountryService built it.
            countriesInfoList = countryService.GetAllCountriesInfo();
        }
        
        // <inheritdoc cref="ICountryConverterService.GetAbbreviationFromTranslatedName(string)"/>
        public string GetAbbreviationFromTranslatedName(string translatedCountryName)
        {
            // Matches with exact, case-sensitive string equality and returns the first hit. If
            // nothing matches, the result is null.
            var result = countriesInfoList.FirstOrDefault(x => x.TranslatedName == translatedCountryName)?.Abbreviation;
            return result;
        }

        // <inheritdoc cref="ICountryConverterService.GetTranslatedNameFromAbbreviation(string)"/>
        public string GetTranslatedNameFromAbbreviation(string countryAbbreviation)
        {
            var result = countriesInfoList.FirstOrDefault(x => x.Abbreviation == countryAbbreviation)?.TranslatedName;
            return result;
        }
    }
}
