namespace Finetuner.Services.Country.ConverterService
{
    /// <summary>
    /// Service used to convert a country name to its equivalent counterpart.
    /// Abbreviation -> Translated name
    /// <para>Or</para>
    /// Translated name -> Abbreviation
    /// Implements <see cref="Welsarex.Core.IService"/>
    /// </summary>
    public interface ICountryConverterService : Welsarex.Core.IService
    {
        /// <summary>
        /// Gets the abbreviation from the translated country's name.
        /// </summary>
        /// <param name="translatedCountryName">The translated country's name to be converted.</param>
        /// <returns></returns>
        string GetAbbreviationFromTranslatedName(string translatedCountryName);
        
        /// <summary>
        /// Gets the translated country's name from the abbreviation.
        /// </summary>
        /// <param name="countryAbbreviation">The country's abbreviation to be converted.</param>
        /// <returns></returns>
        string GetTranslatedNameFromAbbreviation(string countryAbbreviation);
    }
}
