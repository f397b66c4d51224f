// Part of the Xamarin.Forms platform stand-in: what the phone's renderers do when a page comes on
// screen or leaves it. It finds the page on top (modal stack, navigation stack, flyout detail, tab)
// and sends it Appearing, and Disappearing to the one it replaces; the main page appears while no
// modal page covers it, and a flyout page passes that on to its flyout (drawer) page. Nothing is drawn.
using System;
using System.Linq;
using Xamarin.Forms;

namespace HeadlessForms
{
    public class PageTracker
    {
        private readonly Application application;
        private Page shown;

        public PageTracker(Application application) => this.application = application;

        public event EventHandler<Page> PageShown;

        public Page Shown => shown;

        public static Page TopPage(Page root) => Inner(root?.Navigation.ModalStack.LastOrDefault() ?? root);

        private static Page Inner(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return navigation.CurrentPage == null ? page : Inner(navigation.CurrentPage);
                case FlyoutPage flyout:
                    return flyout.Detail == null ? page : Inner(flyout.Detail);
                case TabbedPage tabbed:
                    return tabbed.CurrentPage == null ? page : Inner(tabbed.CurrentPage);
                default:
                    return page;
            }
        }

        /// <summary>Looks for a new page on top; call it from the main thread.</summary>
        public void Check()
        {
            var root = application.MainPage;
            var top = TopPage(root);
            if (top == shown)
            {
                return;
            }
            shown?.SendDisappearing();
            bool covered = root?.Navigation.ModalStack.Count > 0;
            foreach (var page in new[] { root, (root as FlyoutPage)?.Flyout })
            {
                if (covered) page?.SendDisappearing(); else page?.SendAppearing();
            }
            shown = top;
            top?.SendAppearing();
            PageShown?.Invoke(this, top);
        }

        /// <summary>Checks the top page every interval on the main thread for as long as the platform runs.</summary>
        public void Start(TimeSpan interval)
        {
            Device.StartTimer(interval, () =>
            {
                Check();
                return true;
            });
        }
    }
}
