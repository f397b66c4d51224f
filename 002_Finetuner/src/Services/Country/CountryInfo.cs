/*
 * Immutable record of one country holding a numeric id, its abbreviation, its English name and its
 * translated name, all set once through the constructor.
 */
namespace Finetuner.Services.Country
{
    public class CountryInfo
    {
        public CountryInfo(long id, string englishName, string translatedName, string abbreviation)
        {
            EnglishName = englishName;
            TranslatedName = translatedName;
            Abbreviation = abbreviation;
            Id = id;
        }

        public long Id { get; }

        public string Abbreviation { get; }

        public string EnglishName { get; }

        public string TranslatedName { get; }
    }
}
