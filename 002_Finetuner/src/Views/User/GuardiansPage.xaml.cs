/*
 * Shows a user's guardians: the constructor builds a GuardiansViewModel for the given user, binds
 * the page to it, and each appearance reloads it. The two tap handlers switch a row between a role
 * tab and a remote-control tab. They do this by reaching into the parent Grid's children by index:
 * children 0 and 3 hold the tab headers, 1 and 4 are the underline BoxViews, and 2 and 5 are the
 * content StackLayouts. The remote-control handler ignores taps on observer guardians and counts
 * them in a static counter.
 */
using System;
using Finetuner.Models;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.User;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.Services.MoreOptions;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Finetuner.Views.Base;
using Finetuner.Converters;

namespace Finetuner.Views.User
{
    public partial class GuardiansPage : BaseContentPage
    {
        /// <summary>
        /// Typed as BaseViewModel because the page only needs LoadAsync; the same instance is the
        /// BindingContext.
        /// </summary>
        private readonly BaseViewModel viewModel;
        /// <summary>
        /// Static, so every GuardiansPage instance shares it; it counts ignored observer taps and
        /// is reset to 0 by any accepted remote-control tap.
        /// </summary>
        private static int tapped;

        public GuardiansPage(FinetunerUser user) : base(false)
        {
            this.InitializeComponent();
            // An empty title hides the back-button text on pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            viewModel = new GuardiansViewModel(user, App.Services.FindService<IAnalyticsService>(), new Navigation(), App.Services.FindService<IMoreOptionsService>());
            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            try
            {
                // OnAppearing is async void and nothing awaits it, so a load failure would
                // otherwise go unobserved; it is logged instead. Runs on every appearance, so
                // returning to the page reloads the data.
                await viewModel.LoadAsync(null);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("GuardiansPage", $"{e.Message}:{e.StackTrace}");
            }
        }

        public void OnRoleTabTapped(object sender, EventArgs e)
        {
            // Assumes the event is a TappedEventArgs; a tap without a command parameter changes
            // nothing.
            if (((TappedEventArgs)e).Parameter == null)
                return;

            var stackLayout = sender as StackLayout;
            if (stackLayout != null)
            {
                var label = stackLayout.Children[0] as Label;
                if (label != null)
                {
                    label.TextColor = (Color)Application.Current.Resources["MediumGrayTextColor"];
                }
            }

            // Throws if sender is not a View, and nothing below runs unless its parent is a Grid.
            var parent = (sender as View).Parent;

            var grid = parent as Grid;
            if (grid != null)
            {
                // Selecting the role tab: its underline (child 1) becomes 2 high and red, the
                // remote underline (child 4) becomes 1 high and gray, the role content (child 2)
                // shows and the remote content (child 5) hides.
                var boxView1 = grid.Children[1] as BoxView;
                if (boxView1 != null)
                {
                    boxView1.HeightRequest = 2;
                    boxView1.BackgroundColor = (Color)Application.Current.Resources["RedButtonColor"];
                }

                var boxView = grid.Children[4] as BoxView;
                if (boxView != null)
                {
                    boxView.HeightRequest = 1;
                    boxView.BackgroundColor = (Color)Application.Current.Resources["LightGrayWithOpacityColor"];
                }

                var stackLayout1 = grid.Children[5] as StackLayout;
                if (stackLayout1 !=null)
                    stackLayout1.IsVisible = false;

                var stackLayout2 = grid.Children[2] as StackLayout;
                if (stackLayout2 != null) 
                    stackLayout2.IsVisible = true;

                var stackLayout3 = grid.Children[3] as StackLayout;
                if (stackLayout3 != null)
                {
                    var label = stackLayout3.Children[0] as Label;
                    // The remote-control header's color is bound to the guardian's IsObserver
                    // through the converter rather than set to a fixed color.
                    label?.SetBinding(Label.TextColorProperty, new Binding("IsObserver", converter: new SelectedToColorConverter { SelectedColor = (Color)Application.Current.Resources["LightGrayWithOpacityColor"],UnselectedColor = (Color)Application.Current.Resources["LightTextColor"]}));
                }
            }
        }

        public void OnRemoteControlTabTapped(object sender, EventArgs e)
        {
            if (((TappedEventArgs)e).Parameter == null)
                return;

            // Observer guardians cannot open the remote-control tab, so the tap only bumps the
            // counter and the layout stays unchanged.
            if (((TappedEventArgs)e).Parameter is GuardiansViewModel.Guardian item)
            {
                if (item.IsObserver)
                {
                    tapped++; // increment tapped
                    return;
                }
            }

            tapped = 0;

            var stackLayout = sender as StackLayout;
            if (stackLayout != null)
            {
                var label = stackLayout.Children[0] as Label;
                if (label != null)
                {
                    label.TextColor = (Color)Application.Current.Resources["MediumGrayTextColor"];
                }
            }

            var parent = (sender as View).Parent;

            var grid = parent as Grid;
            if (grid != null)
            {
                // Mirror of the role handler: underline 4 becomes the red 2-high one, content 5
                // shows and content 2 hides.
                var boxView1 = grid.Children[1] as BoxView;
                if (boxView1 != null)
                {
                    boxView1.HeightRequest = 1;
                    boxView1.BackgroundColor = (Color)Application.Current.Resources["LightGrayWithOpacityColor"];
                }

                var boxView = grid.Children[4] as BoxView;
                if (boxView != null)
                {
                    boxView.HeightRequest = 2;
                    boxView.BackgroundColor = (Color)Application.Current.Resources["RedButtonColor"];
                }

                var stackLayout1 = grid.Children[5] as StackLayout;
                if (stackLayout1 != null)
                    stackLayout1.IsVisible = true;

                var stackLayout2 = grid.Children[2] as StackLayout;
                if (stackLayout2 != null)
                    stackLayout2.IsVisible = false;

                // The role header (child 0) gets a fixed LightTextColor value.
                var stackLayout3 = grid.Children[0] as StackLayout;
                if (stackLayout3 != null)
                {
                    var label = stackLayout3.Children[0] as Label;
                    if (label != null)
                        label.TextColor = (Color)Application.Current.Resources["LightTextColor"];
                }
            }
        }
    }
}
