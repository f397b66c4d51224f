/*
 * A content view that hosts a scroll view from its XAML, plus top and bottom shadow views that
 * show when more content lies above or below. Content assigned to ViewContent is moved into the
 * scroll view. The shadows are recomputed when the content's size changes and when the scroll view
 * reports changes to ScrollY or ContentSize. ScrollToAsync animates the scroll position toward an
 * element, one step per animation tick.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedScrollview : ContentView
    {
        public static readonly BindableProperty ViewContentProperty =
            BindableProperty.Create(nameof(ViewContent), typeof(View), typeof(ExtendedScrollview), null, propertyChanged: OnViewContentPropertyChanged);

        public static readonly BindableProperty ScrollviewAutomationIdProperty =
            BindableProperty.Create(nameof(ScrollviewAutomationId), typeof(string), typeof(ExtendedScrollview), null, propertyChanged: OnScrollviewAutomationIdPropertyChanged);

        /// <summary>
        /// Moves the SizeChanged handler from the old view to the new one. A null new value only
        /// detaches the handler; scrollView keeps its previous content, and the shadows are not
        /// refreshed.
        /// </summary>
        private static void OnViewContentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ExtendedScrollview)bindable;

            if (oldValue is View oldView)
            {
                oldView.SizeChanged -= control.OnContentViewSizeChanged;
            }

            if (newValue is View newView)
            {
                // Removing first keeps the handler from being attached twice to the same view.
                newView.SizeChanged -= control.OnContentViewSizeChanged;
                newView.SizeChanged += control.OnContentViewSizeChanged;

                control.scrollView.Content = newView;
                control.UpdateShadows();
            }
        }

        private void OnContentViewSizeChanged(object sender, EventArgs e)
        {
            UpdateShadows();
        }

        public View ViewContent
        {
            get => (View)GetValue(ViewContentProperty);
            set => SetValue(ViewContentProperty, value);
        }

        private static void OnScrollviewAutomationIdPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ExtendedScrollview)bindable;
            control.scrollView.AutomationId = (string)newValue;
        }

        public string ScrollviewAutomationId
        {
            get => (string)GetValue(ScrollviewAutomationIdProperty);
            set => SetValue(ScrollviewAutomationIdProperty, value);
        }

        public ExtendedScrollview()
        {
            InitializeComponent();
            // Needs InitializeComponent to have created scrollView first.
            scrollView.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Runs on the main thread and aborts any running "ScrollAnim", so a new call replaces the
        /// last one. Scrolls of 0.1 or less are skipped. Otherwise it animates from ScrollY to the
        /// target plus 20 over 500 ms with CubicOut easing. For example, from 100 toward an element
        /// at 400, it scrolls 100 to 420.
        /// </summary>
        public void ScrollToAsync(VisualElement element)
        {
             Device.BeginInvokeOnMainThread(() =>
             {
                 scrollView.AbortAnimation("ScrollAnim");
                 var point = scrollView.GetScrollPositionForElement(element, ScrollToPosition.MakeVisible);
                 if (Math.Abs(scrollView.ScrollY - point.Y) > 0.1)
                 {
                     var animation = new Animation(y => scrollView.ScrollToAsync(scrollView.ScrollX, y, false), scrollView.ScrollY, point.Y + 20);
                     animation.Commit(this, "ScrollAnim", 4, 500, Easing.CubicOut);
                 }
             });
        }

        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // ContentSize is included so the shadows update when content grows or shrinks without
            // scrolling.
            if (args.PropertyName == "ScrollY" || args.PropertyName == "ContentSize")
            {
                UpdateShadows();
            }
        }

        public void UpdateShadows()
        {
            var viewContent = ViewContent;

            // top shadow
            topShadow.IsVisible = scrollView.ScrollY > 0;

            // bottom shadow
            var contentHeight = scrollView.ContentSize.Height;
            // A height of 0 or -1 means the content size is not measured yet. The height of
            // ViewContent is used instead, with -1 treated as 0.
            if (contentHeight == 0 || contentHeight == -1)
            {
                if (viewContent != null)
                {
                    contentHeight = ViewContent.Height;
                    if (contentHeight == -1)
                        contentHeight = 0;
                }
            }
            // Visible while at least one unit of content lies below the viewport. For example,
            // with content 1000, view 600 and ScrollY 300, 100 units remain and the shadow shows;
            // with ScrollY 399.5, only 0.5 remains and it hides.
            bottomShadow.IsVisible = contentHeight - scrollView.Height - scrollView.ScrollY >= 1;
        }
    }
}
