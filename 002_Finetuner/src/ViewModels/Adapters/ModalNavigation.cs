/*
 * Pushes and pops modal pages on the Detail navigation of a BaseMasterDetailPage main page. When
 * MainPage is null or of another type, both calls complete without doing anything. It also serves
 * as the RefreshProcessors modal navigation.
 */
using Finetuner.Views.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Adapters
{
  public class ModalNavigation : IModalNavigation, RefreshProcessors.IModalNavigation
  {
    public async Task PushAsync(Page page, bool animated = true)
    {
      if (Xamarin.Forms.Application.Current.MainPage != null)
      {
        var currentPage = Xamarin.Forms.Application.Current.MainPage;
        if (currentPage is BaseMasterDetailPage masterDetailPage)
        {
          await masterDetailPage.Detail.Navigation.PushModalAsync(page, animated);
        }
      }
    }

    public async Task PopAsync(bool animated = true)
    {
      if (Xamarin.Forms.Application.Current.MainPage != null)
      {
        var currentPage = Xamarin.Forms.Application.Current.MainPage;
        if (currentPage is BaseMasterDetailPage masterDetailPage)
        {
          await masterDetailPage.Detail.Navigation.PopModalAsync(animated);
        }
      }
    }
  }
}
