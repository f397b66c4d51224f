/*
 * Drives a popup menu built from a list of menu items. Each tap closes the popup, then either
 * raises OnMenuItemPressed with a status (when the item's title matches a known action text) or
 * opens the item's target page. The canOpenPage and canGoBack flags feed the can-execute checks of
 * the two commands, and they are cleared while each async command runs, so repeated taps are
 * ignored. Pages are created by reflection from TargetPageType and Parameters. They are pushed
 * onto the modal stack through IModalNavigation or onto the master-detail page's Detail
 * navigation.
 */
using Finetuner.Resource;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Models;
using Finetuner.ViewModels.Adapters;
using Finetuner.Views.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Helpers;
using Finetuner.Views.RefreshProcessors;
using Finetuner.Views.Wizard;
using BaseMenuItem = Finetuner.Models.BaseMenuItem;

namespace Finetuner.ViewModels.Dialogs
{
    public class OverlayMenuViewModel : BaseViewModel
    {

        private readonly IModalNavigation modalNavigation = new ModalNavigation();
        private bool canOpenPage = true;
        private bool canGoBack = true;

        /// <summary>
        /// Items are copied into OverlayMenuItems in the order given.
        /// </summary>
        public OverlayMenuViewModel(IList<BaseMenuItem> menuItems)
        {
            foreach (var item in menuItems)
            {
                OverlayMenuItems.Add(item);
            }

            // The can-execute lambdas read the flag fields each time they are queried, so every
            // flag change is followed by ChangeCanExecute to make bound controls re-query them.
            OpenMenuPage = new Command<BaseMenuItem>(async(e) => await OnOpenMenuPageCommand(e), (e) => canOpenPage);
            GoBackToPreviousPage = new Command(async () => await OnGoBackToPreviousPageCommand(), () => canGoBack);
        }

        private async Task OnGoBackToPreviousPageCommand()
        {
            // The canGoBack flag is set here and read by the GoBackToPreviousPage can-execute
            // check, so repeated taps are blocked while the popup is closing.
            CanInitiateGoBack(false);
            await PopupNavigation.Instance.PopAsync();
            CanInitiateGoBack(true);
        }

        public ICommand GoBackToPreviousPage { get;  private set; }

        private void CanInitiateGoBack(bool value)
        {
            canGoBack = value;
            ((Command)GoBackToPreviousPage).ChangeCanExecute();
        }

        /// <summary>
        /// The popup is popped before the selection is handled, so subscribers and pushed pages act
        /// on the page beneath the menu.
        /// </summary>
        private async Task OnOpenMenuPageCommand(BaseMenuItem selectedMenuItem)
        {


            CanInitiateOpenPage(false);
            await PopupNavigation.Instance.PopAsync();


            // Matching compares the item title with localized resource texts, and the first equal
            // text wins. A title that matches none falls through to OpenPage. For example, an item
            // titled with the FAQ text raises FaqTapped and pushes no page.
            if (selectedMenuItem.Title == AppResource.UserPage_Hardware_RemoveProcessor_txt)
            {
                OnMenuItemPressed?.Invoke(this, new MoreOptionsEventArgs(MoreOptionsMenuStatus.RemoveDeviceTapped));
            }
            else if (selectedMenuItem.Title == AppResource.General_FAQ_txt)
            {
                OnMenuItemPressed?.Invoke(this, new MoreOptionsEventArgs(MoreOptionsMenuStatus.FaqTapped));
            }
            else if (selectedMenuItem.Title == AppResource.UserPage_Hardware_Website_txt)
            {
                OnMenuItemPressed?.Invoke(this, new MoreOptionsEventArgs(MoreOptionsMenuStatus.ProductWebsite));
            }
            
            else if (selectedMenuItem.Title == AppResource.UserPage_Guardian_RemoveSupported_title)
            {
                OnMenuItemPressed?.Invoke(this, new MoreOptionsEventArgs(MoreOptionsMenuStatus.RemoveManagedUserTapped));
            }
            else if (selectedMenuItem.Title == AppResource.UserPage_DeleteProfile_txt)
            {
                OnMenuItemPressed?.Invoke(this, new MoreOptionsEventArgs(MoreOptionsMenuStatus.DeleteProfileTapped));
            }
            
            else
            {
                await OpenPage(selectedMenuItem);
            }

            CanInitiateOpenPage(true);
        }

        public ICommand OpenMenuPage { get; private set; }

        private void CanInitiateOpenPage(bool value)
        {
            canOpenPage = value;
            ((Command)OpenMenuPage).ChangeCanExecute();
        }

        public ObservableCollection<BaseMenuItem> OverlayMenuItems { get; set; } = new ObservableCollection<BaseMenuItem>();
        
        private async Task OpenPage(BaseMenuItem item)
        {

            // An item with no target type does nothing beyond closing the popup.
            if (item.TargetPageType == null)
                return;

            // OnModalStack is checked before the master-detail cases, and the created page is
            // wrapped in a BaseNavigationPage.
            if (item.OnModalStack)
            {
                await modalNavigation.PushAsync(new BaseNavigationPage((Page)Activator.CreateInstance(item.TargetPageType, item.Parameters)), true);
                return;
            }

            // When the main page is not a MasterDetailPage, no page is pushed.
            if (Application.Current.MainPage is MasterDetailPage masterPage)
            {
                if (item.TargetPageType == typeof(ScanningPage))
                {
                    // ScanningPage is built with its parameterless constructor, after the selected
                    // interface is reset so that pairing starts afresh.
                    Settings.SelectedCommunicationInterface = CommunicationInterface.NotDefined;//reset; start new pairing process
                    await masterPage.Detail.Navigation.PushModalAsync(new BaseNavigationPage((Page)Activator.CreateInstance(item.TargetPageType)));
                    return;
                }

                if (item.TargetPageType == typeof(RefreshProcessorsPage))
                {
                    await masterPage.Detail.Navigation.PushModalAsync(new BaseNavigationPage((Page)Activator.CreateInstance(item.TargetPageType, item.Parameters)));
                    return;
                }
                // With null Parameters the parameterless constructor is used. Otherwise Activator
                // chooses the constructor that matches the parameter array and throws if none
                // fits.
                if (item.Parameters == null)
                {
                    await masterPage.Detail.Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetPageType));
                }
                else
                {
                    await masterPage.Detail.Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetPageType, item.Parameters));
                }

            }
        }


        /// <summary>
        /// Carries the chosen MoreOptionsMenuStatus to subscribers, who read it through GetInfo.
        /// </summary>
        public class MoreOptionsEventArgs : EventArgs
        {
            private readonly MoreOptionsMenuStatus eventInfo;
            public MoreOptionsEventArgs(MoreOptionsMenuStatus status)
            {
                eventInfo = status;
            }
            public MoreOptionsMenuStatus GetInfo()
            {
                return eventInfo;
            }
        }

        /// <summary>
        /// Raised only for the title-matched actions, and only after the popup has been popped.
        /// </summary>
        public event EventHandler<MoreOptionsEventArgs> OnMenuItemPressed;
    }
}
