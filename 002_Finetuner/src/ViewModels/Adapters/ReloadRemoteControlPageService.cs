/*
 * Rebuilds the app's main content for the logged-in user by replacing the master-detail Detail
 * with a fresh remote-control page.
 */
using Finetuner.Services.UserService;
using Finetuner.Views;
using Finetuner.Views.Base;
using Welsarex.Core;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Adapters
{
  public class ReloadRemoteControlPageService : IReloadRemoteControlPageService
  {
    readonly IUserManagementService userManagementService;

    public ReloadRemoteControlPageService(IUserManagementService userManagementService)
    {
      this.userManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));
    }

    public Task Reload()
    {
      var user = userManagementService.GetLoggedInUser();

      if (Xamarin.Forms.Application.Current.MainPage is MasterDetailPage mdp)
      {
        // Setting a new Detail drops the previous detail navigation stack. The work is
        // synchronous, which is why a completed task is returned.
        mdp.Detail = new BaseNavigationPage(new RemoteControlPage(user));
      }

      return Task.CompletedTask;
    }
  }
}
