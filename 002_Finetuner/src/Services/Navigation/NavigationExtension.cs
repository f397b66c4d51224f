/*
 * Extension methods that drive Xamarin.Forms page navigation and Rg.Plugins.Popup dialogs from any
 * Page. PushView links the new page's view model to the caller's, then pushes it onto the modal or
 * navigation stack unless a page of the same type is already on top. PopView and PopToRoot undo
 * those pushes. DisplayDialog and DisplayRadioButtonsDialog push a popup and wait for the user's
 * answer from it, while PopupNavigationExtensions remove popups from the shared popup stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.ViewModels;
using Finetuner.Views;
using Finetuner.Views.Dialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Finetuner.Services.Navigation
{
    /// <summary>
    /// Describes how a page is pushed or popped. The defaults mean a plain animated push or pop,
    /// which is also what PushView and PopView do when they are passed null.
    /// </summary>
    public class ViewTransitionArgs
    {
        public ViewTransitionArgs(bool isModal = false, bool isAnimated = true)
        {
            IsModal = isModal;
            IsAnimated = isAnimated;
        }

        public bool IsAnimated { get; set; }

        public bool IsModal { get; set; }
    }

    public static class NavigationExtension
    {
        public static async Task PushView(
            this Page currentPage,
            Page page,
            ViewTransitionArgs transitionArgs = null)
        {
            // Any exception from the push ends here without being rethrown, so the returned task
            // completes normally.
            try
            {
                var pageToPush = page;

                if (pageToPush != null && currentPage.Navigation != null)
                {
                    // When both pages carry a BaseViewModel, the pushed page's view model gets the
                    // caller's view model as Parent before the page is shown.
                    if (currentPage.BindingContext is BaseViewModel parentViewModel)
                    {
                        if (pageToPush.BindingContext is BaseViewModel currentViewModel)
                        {
                            currentViewModel.Parent = parentViewModel;
                        }
                    }

                    // The modal branch is taken only when args are given with IsModal set; null
                    // args fall through to an animated navigation-stack push.
                    if (transitionArgs != null && transitionArgs.IsModal)
                    {
                        // Prevents double pushes: if the top modal page already has the same
                        // runtime type, nothing is pushed.
                        if (currentPage.Navigation.ModalStack.LastOrDefault()?.GetType() != pageToPush.GetType())
                        {
                            await currentPage.Navigation.PushModalAsync(pageToPush, transitionArgs.IsAnimated);
                        }
                    }
                    else
                    {
                        // The same duplicate check on the navigation stack, except that a UserPage
                        // may push another UserPage. For example, with SettingsPage on top,
                        // pushing another SettingsPage does nothing, but a current UserPage
                        // pushing a UserPage goes ahead.
                        if ((currentPage.Navigation.NavigationStack.LastOrDefault()?.GetType() != pageToPush.GetType()) ||
                            (currentPage.GetType() == typeof(UserPage) && pageToPush.GetType() == typeof(UserPage)))
                        {
                            await currentPage.Navigation.PushAsync(pageToPush, transitionArgs?.IsAnimated ?? true);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static async Task PopView(this Page page, ViewTransitionArgs transitionArgs = null)
        {
            try
            {
                if (transitionArgs?.IsModal ?? false)
                {
                    await page.Navigation.PopModalAsync(transitionArgs?.IsAnimated ?? true);
                }
                else
                {
                    // A non-modal pop is attempted only while the navigation stack has pages; a
                    // modal pop is attempted without checking the modal stack.
                    if (page.Navigation.NavigationStack.Count > 0)
                    {
                        await page.Navigation.PopAsync(transitionArgs?.IsAnimated ?? true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user as an alert that names the page type and gives
                // the exception message, and they are not propagated.
                await page.DisplayAlert("Error occurred trying to Pop Page from " + page.GetType().Name, ex.Message, "Ok");
            }
        }

        public static async Task PopToRoot(this Page page)
        {
            try
            {
                // Only the top modal page is removed, and then the navigation stack is reduced to
                // its root; exceptions from either step are dropped.
                if (page.Navigation.ModalStack.Count > 0)
                {
                    await page.Navigation.PopModalAsync();
                }

                if (page.Navigation.NavigationStack.Count > 0)
                {
                    await page.Navigation.PopToRootAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        public static async Task<bool> DisplayDialog(
            this Page page,
            string imagePath,
            string title,
            string message,
            string cancel,
            string accept = null,
            bool shouldDismissAllDialogs = true)
        {
            // The popup is pushed onto the global popup stack, and the method then waits on the
            // dialog's own GetUserChoice task, so it completes only when that task does.
            var popupPage = new Dialog(imagePath, title, message, cancel, accept, shouldDismissAllDialogs);

            await PopupNavigation.Instance.PushAsync(popupPage);

            return await popupPage.GetUserChoice();
        }

        public static async Task<Tuple<bool, string>> DisplayRadioButtonsDialog(this Page page,
         string title,
         string requesterName,
         string managedName,
         string closeString,
         string acceptString)
        {
            // Follows the same push-then-await pattern as DisplayDialog; the tuple pairs a bool
            // with a string, both taken from the dialog's GetUserChoice.
            var popupPage = new RadioButtonsDialog(title, requesterName, managedName, closeString, acceptString);

            await PopupNavigation.Instance.PushAsync(popupPage);

            return await popupPage.GetUserChoice();
        }
    }

    public static class PopupNavigationExtensions
    {
        /// <summary>
        /// Pops every popup when the stack is not empty. A null navigation or an empty stack does
        /// nothing, and exceptions from PopAllAsync are dropped.
        /// </summary>
        public static async Task ClearAllPopups(this Rg.Plugins.Popup.Contracts.IPopupNavigation popupNavigation)
        {
            if (popupNavigation == null)
            {
                return;
            }

            var popupStack = popupNavigation.PopupStack;

            if (popupStack.Count > 0)
            {
                try
                {
                    await popupNavigation.PopAllAsync();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Pops only the topmost popup, with animation, under the same null, empty-stack and
        /// exception handling as ClearAllPopups.
        /// </summary>
        public static async Task ClearTopPopUp(this Rg.Plugins.Popup.Contracts.IPopupNavigation popupNavigation)
        {
            if (popupNavigation == null)
            {
                return;
            }

            var popupStack = popupNavigation.PopupStack;

            if (popupStack.Count > 0)
            {
                try
                {
                    await popupNavigation.PopAsync(true);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
