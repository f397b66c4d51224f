/*
 * Contract to read the current CultureInfo and to set a new one.
 */
using System.Globalization;

namespace Finetuner.Services.Localization
{
	public interface ILocalize
	{
		CultureInfo GetCurrentCultureInfo();
		void SetLocale(CultureInfo ci);
	}
}
