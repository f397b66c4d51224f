using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Extension of the <see cref="Xamarin.Forms.WebView"/> control which adds a bindable path to a PDF file to display.
    /// </summary>
    public class ExtendedPdfWebView : WebView
    {
        /// <summary>
        /// Defaults to null, so no PDF path is set until one is bound or assigned.
        /// </summary>
        public static readonly BindableProperty PdfPathProperty =
            BindableProperty.Create(nameof(PdfPath), typeof(string), typeof(ExtendedPdfWebView), null, BindingMode.OneWay);
        public string PdfPath
        {
            get => (string)GetValue(PdfPathProperty);
            set => SetValue(PdfPathProperty, value);
        }
    }
}
