/*
 * Pushes or pops pages on a navigation stack.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Adapters
{
  public interface INavigation
  {
    Task PushAsync(Page page, bool animated = true);

    Task PopAsync(bool animated = true);
  }
}
