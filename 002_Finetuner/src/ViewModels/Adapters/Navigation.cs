/*
 * Pushes and pops regular pages on the Detail stack of a BaseMasterDetailPage main page. A null or
 * different MainPage fails the type test, so the call does nothing.
 */
using Finetuner.Views.Base;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Adapters
{
  public class Navigation : INavigation
  {
    public async Task PushAsync(Page page, bool animated = true)
    {
      var currentPage = Xamarin.Forms.Application.Current.MainPage;
      if (currentPage is BaseMasterDetailPage masterDetailPage)
      {
        await masterDetailPage.Detail.Navigation.PushAsync(page, animated);
      }
    }

    public async Task PopAsync(bool animated = true)
    {
      var currentPage = Xamarin.Forms.Application.Current.MainPage;
      if (currentPage is BaseMasterDetailPage masterDetailPage)
      {
        await masterDetailPage.Detail.Navigation.PopAsync(animated);
      }
    }
  }
}
