// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage shown over the others through PopupNavigation.
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>Set from XAML; kept as given, nothing is animated here.</summary>
        public BaseAnimation Animation { get; set; }

        /// <summary>
        /// A tap on the dimmed background (reported by the host): the page is popped when
        /// OnBackgroundClicked returns true.
        /// </summary>
        public bool SendBackgroundClick()
        {
            var close = OnBackgroundClicked();
            if (close && PopupNavigation.Instance.PopupStack.Count > 0 && PopupNavigation.Instance.PopupStack[PopupNavigation.Instance.PopupStack.Count - 1] == this)
            {
                PopupNavigation.Instance.PopAsync();
            }
            return close;
        }

        /// <summary>True closes the popup.</summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}
