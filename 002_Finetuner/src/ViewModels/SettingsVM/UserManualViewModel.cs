using System.Threading.Tasks;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.Services.UserManual;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;

namespace Finetuner.ViewModels.SettingsVM
{
    public class UserManualViewModel : BaseViewModel
    {
	    private readonly IUserManualManagementService          userManualManagementService;

	    private string userManualRootFolderPath;
	    private string indexPagePath;

	    private bool     isErrorCardVisible;
	    private string   errorCardTitle;
	    private string   errorCardMessage;

		public UserManualViewModel(IUserManualManagementService userManualManagementService, IAnalyticsService analyticsService)
		{			
			this.userManualManagementService = userManualManagementService;

		    // In demo mode the error card is set here; the page does not call LoadAsync then.
		    if (Settings.IsDemoMode)
		    {
		        SetupErrorCard(AppResource.DemoMode_Demo_txt, AppResource.DemoMode_FeatureNotAvailable_error);
		    }
		    else
		    {
		        analyticsService.TrackEvent("UserManualOpened");
		    }
        }

        public override async Task LoadAsync(object parameter = null)
	    {
	        IsBusy = true;

            var pathToUserManualLandingPage = userManualManagementService.GetPathToUserManualLandingPage();

	        // On failure SetupErrorCard has already cleared IsBusy, so returning here skips the
	        // base load and leaves the error card showing.
	        if (!await DownloadManualIfDoesntExist(pathToUserManualLandingPage))
	        {
	            return;
	        }

	        UserManualRootFolderPath = userManualManagementService.GetPathToUserManual();

	        switch (Device.RuntimePlatform)
	        {
	            case Device.Android:
	                IndexPagePath = "file:///" + pathToUserManualLandingPage;
	                break;
                default:
                   IndexPagePath = pathToUserManualLandingPage;
                   break;
	        }

          // Hides any error card left from an earlier failed load once the manual is available.
          IsErrorCardVisible = false;

          IsBusy = false;

	      await base.LoadAsync(parameter);
	    }

		public string UserManualRootFolderPath
        {
            get => userManualRootFolderPath;
            set => this.SetObservableProperty(ref userManualRootFolderPath, value);
        }

        public string IndexPagePath
        {
            get => indexPagePath;
            set => this.SetObservableProperty(ref indexPagePath, value);
        }

        public bool IsErrorCardVisible
        {
            get => isErrorCardVisible;
            set => this.SetObservableProperty(ref isErrorCardVisible, value);
        }

        public string ErrorCardTitle
        {
            get => errorCardTitle;
            set => this.SetObservableProperty(ref errorCardTitle, value);
        }

        public string ErrorCardMessage
        {
            get => errorCardMessage;
            set => this.SetObservableProperty(ref errorCardMessage, value);
        }

        /// <summary>
        /// Returns true at once when the landing page file is already on disk, so an existing
        /// manual is not downloaded again here. A GeneralException shows its own title and message,
        /// any other exception shows a generic error, and both return false.
        /// </summary>
        private async Task<bool> DownloadManualIfDoesntExist(string pathToUserManualLandingPage)
        {
            if (System.IO.File.Exists(pathToUserManualLandingPage))
            {
                return true;
            }

            try
	        {
	            await userManualManagementService.DownloadAndSetupTheUserManual();
			}
	        catch (GeneralException generalException)
	        {
                SetupErrorCard(generalException.ErrorTitle, generalException.Message);

		        return false;
	        }
	        catch (System.Exception )
	        {
                SetupErrorCard(AppResource.General_Error_error, AppResource.General_Failed_error);

		        return false;
	        }

	        return true;
        }

        /// <summary>
        /// Also clears IsBusy, which lets callers return right after calling it.
        /// </summary>
        private void SetupErrorCard(string errorTitle, string errorMessage)
        {
            IsErrorCardVisible = true;
            ErrorCardTitle = errorTitle;
		    ErrorCardMessage = errorMessage;

		    IsBusy = false;
        }
    }
}
