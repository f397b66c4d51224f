using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Web view that shows its Html and fades in once the page has loaded.
    /// </summary>
    public class AnimatedWebView : ExtendedWebView
    {
        public AnimatedWebView()
        {
            Opacity = 0;
            Navigated += async (s, e) => await this.FadeTo(1, 250);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == HtmlProperty.PropertyName)
                Source = new HtmlWebViewSource { Html = Html };
        }
    }
}
