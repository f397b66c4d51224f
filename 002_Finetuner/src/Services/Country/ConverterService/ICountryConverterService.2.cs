/*
 * Converts between a country abbreviation and its translated country name, in both directions.
 */
namespace Finetuner.Services.Country.ConverterService
{
    public interface ICountryConverterService
    {
        string GetTranslatedNameFromAbbreviation(string countryAbbreviation);
        string GetAbbreviationFromTranslatedName(string translatedCountryName);
    }
}
