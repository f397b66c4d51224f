using System.Collections.Generic;
using System.Linq;

namespace Finetuner.Services.Country
{
    /// <summary>
    /// <see cref="ICountryService"/>
    /// </summary>
    public class CountryService : Welsarex.Core.Service, ICountryService
    {
        // Properties
        private readonly IEnumerable<CountryInfo> countriesInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        public CountryService()
        {
            // The country list is built once here, so it reflects the UI culture at construction
            // time; a later language change is not picked up by this instance.
            countriesInfo = GetCountriesListFromResources();
        }

        /// <summary>
        /// Private method to get all countries from resources library.
        /// </summary>
        /// <returns>A <see cref="IEnumerable{T}"/> of <see cref="CountryInfo"/></returns>
        private IEnumerable<CountryInfo> GetCountriesListFromResources()
        {
            // Ids are positions in the translated, sorted list, so the same country can get a
            // different Id under another UI culture.
            var result = new List<CountryInfo>();

            // Gets the translated countries name from the language resource set based on the current location. 
            var translatedCountriesNames = Resource.CountryList.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true)
                .OfType<System.Collections.DictionaryEntry>().OrderBy(x => x.Value).ToList();

            // Gets the countries name from the default language resource set.
            var englishCountriesNames = Resource.CountryList.ResourceManager.GetResourceSet(new System.Globalization.CultureInfo("en"), true, true)
                .OfType<System.Collections.DictionaryEntry>();

            // Iterates trough the translated list of countries because the enumerable here is ordered by the locale culture. 
            for (var i = 0; i < translatedCountriesNames.Count(); i++)
            {
                // Gets the key, this key is used to get the same country in english by looking at the same value in the english resources list.
                var sharedKey = translatedCountriesNames[i].Key;

                // Translated value is just being put in a object untill it reaches the CountryItem.
                var translatedValue = translatedCountriesNames[i].Value.ToString();

                // English value is being got from the set of english resources and compares it by the original key from the translated list of resources.
                var englishValue = englishCountriesNames.First(x => x.Key.Equals(sharedKey)).Value.ToString();

                // Translated value is being put into a CountryItem and added to the result list.
                result.Add(new CountryInfo(i, englishValue, translatedValue, Resource.StringConstants.CountryAbbreviationList[englishValue]));
            }

            // Throws if an English resource lacks the translated key, or if the English name has
            // no entry in CountryAbbreviationList.
            return result;
        }

        /// <summary>
        /// <see cref="ICountryService.GetAllCountriesInfo"/>
        /// </summary>
        public IEnumerable<CountryInfo> GetAllCountriesInfo()
        {
            // Returns the same cached list on every call.
            return countriesInfo;
        }
    }
}
