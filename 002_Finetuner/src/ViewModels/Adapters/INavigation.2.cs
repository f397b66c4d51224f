/*
 * Inside this namespace the name resolves to this interface, not to Xamarin.Forms.INavigation.
 */
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
	public interface INavigation
	{
		Task PushAsync(Page page, bool animated = true);
		Task PopAsync(bool animated = true);
	}
}
