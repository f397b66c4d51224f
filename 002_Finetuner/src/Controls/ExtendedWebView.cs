/*
 * Extends the web view with bindable properties for an index page, a root folder, HTML and
 * external link handling. Only OpenLinksInExternalBrowser is read here, in a Navigating handler
 * attached by the constructor. When it is set, absolute http links are upgraded to https, https
 * links are handed to the system browser, and the in-view navigation is cancelled. All other URLs
 * load in the view as usual.
 */
using System;
using Xamarin.Forms;

namespace Finetuner.Controls
{
    public class ExtendedWebView : WebView
    {
        public static readonly BindableProperty IndexPagePathProperty =
            BindableProperty.Create(nameof(IndexPagePath), typeof(string), typeof(ExtendedWebView));

        public static readonly BindableProperty RootFolderPathProperty =
            BindableProperty.Create(nameof(RootFolderPath), typeof(string), typeof(ExtendedWebView));

        public static readonly BindableProperty HtmlProperty =
            BindableProperty.Create(nameof(Html), typeof(string), typeof(ExtendedWebView));

        public static readonly BindableProperty OpenLinksInExternalBrowserProperty =
            BindableProperty.Create(nameof(OpenLinksInExternalBrowser), typeof(bool), typeof(ExtendedWebView));

        public string IndexPagePath
        {
            get => (string)GetValue(IndexPagePathProperty);
            set => SetValue(IndexPagePathProperty, value);
        }

        public string RootFolderPath
        {
            get => (string)GetValue(RootFolderPathProperty);
            set => SetValue(RootFolderPathProperty, value);
        }

        public string Html
        {
            get => (string)GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }

        public bool OpenLinksInExternalBrowser
        {
            get => (bool)GetValue(OpenLinksInExternalBrowserProperty);
            set => SetValue(OpenLinksInExternalBrowserProperty, value);
        }

        public ExtendedWebView()
        {
            Navigating += OnNavigating;
        }

        /// <summary>
        /// Any of the early returns leaves navigation in the view untouched. Only links that end up
        /// https are redirected.
        /// </summary>
        private void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (!OpenLinksInExternalBrowser)
            {
                return;
            }

            if (!Uri.TryCreate(e.Url, UriKind.Absolute, out var validUri))
            {
                return;
            }

            if (validUri.Scheme == Uri.UriSchemeHttp)
            {
                var uriBuilder = new UriBuilder(validUri);
                uriBuilder.Scheme = Uri.UriSchemeHttps;
                // Setting the port to -1 makes UriBuilder use the scheme's default port, so an
                // explicit port 80 from the http form is not kept with https.
                uriBuilder.Port = -1;
                validUri = uriBuilder.Uri;
            }

            if (validUri.Scheme != Uri.UriSchemeHttps)
            {
                return;
            }

            try
            {
                // Exceptions from opening the link are ignored. The navigation is still cancelled
                // afterwards, so a failed open leaves the view on its current page.
                Device.OpenUri(validUri);
            }
            catch (Exception) { }

            e.Cancel = true;
        }
    }
}
