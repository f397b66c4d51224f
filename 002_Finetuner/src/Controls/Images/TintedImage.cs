/*
 * Extends Image with a bindable TintColor property, transparent by default.
 */
using Xamarin.Forms;

namespace Finetuner.Controls.Images
{
    public class TintedImage : Image
    {
        /// <summary>
        /// Registered under the literal name "TintColor", which must match the CLR property below.
        /// </summary>
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create("TintColor", typeof(Color), typeof(TintedImage), Color.Transparent);

        public Color TintColor
        {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
       }
    }
}
