/*
 * Pushes or pops modal pages, with animation enabled by default.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Adapters
{
  public interface IModalNavigation
  {
    Task PushAsync(Page page, bool animated = true);

    Task PopAsync(bool animated = true);
  }
}
