/*
 * Pushes and pops pages inside a NavigationPage that is shown modally over the master-detail page.
 * This lets a modal flow keep its own back stack. It reads the master-detail page's own
 * ModalStack, not Detail's.
 */
using Finetuner.Views.Base;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Adapters
{
  public class NavigationStackOnModalStack : INavigation
  {
    public async Task PushAsync(Page page, bool animated = true)
    {
      var currentPage = Xamarin.Forms.Application.Current.MainPage;
      if (currentPage is BaseMasterDetailPage masterDetailPage)
      {
        IReadOnlyList<Page> stack = masterDetailPage.Navigation.ModalStack;
        // It acts only when exactly one modal is open and that modal is a NavigationPage. Zero
        // modals, several modals or another page type make it a no-op.
        if (stack.Count == 1)
        {
          currentPage = stack[0];
          if (currentPage is NavigationPage nPage)
          {
            await nPage.Navigation.PushAsync(page, animated);
          }
        }
      }
    }

    public async Task PopAsync(bool animated = true)
    {
      var currentPage = Xamarin.Forms.Application.Current.MainPage;
      if (currentPage is BaseMasterDetailPage masterDetailPage)
      {
        IReadOnlyList<Page> stack = masterDetailPage.Navigation.ModalStack;
        if (stack.Count == 1)
        {
          currentPage = stack[0];
          if (currentPage is NavigationPage nPage)
          {
            await nPage.Navigation.PopAsync(animated);
          }
        }
      }
    }
  }
}
