/*
 * Shows a PDF inside a Forms WebView by loading a viewer page bundled in the app's assets and
 * passing it the asset location of the element's PdfPath.
 */
namespace Finetuner.Droid.Renderers
{
    using Android.Content;
    using Finetuner.Controls;
    using Xamarin.Forms.Platform.Android;

    public class ExtendedPdfWebViewRenderer : WebViewRenderer
    {
        public ExtendedPdfWebViewRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var extendedpdfWebView = this.Element as ExtendedPdfWebView;
                // Lets the file-scheme viewer page fetch the PDF through its file URL.
                this.Control.Settings.AllowUniversalAccessFromFileURLs = true;
                // PdfPath is URL-encoded so it can serve as the value of the viewer's file query
                // parameter, and it is resolved under the Content assets folder.
                this.Control.LoadUrl($"file:///android_asset/pdfjs/web/viewer.html?file=" + $"file:///android_asset/Content/{System.Net.WebUtility.UrlEncode(extendedpdfWebView.PdfPath)}");
            }
        }
    }
}
