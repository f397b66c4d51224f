using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Image drawn clipped to a circle by the platform renderer, with border, fill and tint.
    /// </summary>
    public class CircularImage : Image
    {
        /// <summary>
        /// All four properties default to transparent or zero, so a plain CircularImage draws no
        /// border, fill or tint.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircularImage), Color.Transparent);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(CircularImage), 0d);

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(CircularImage), Color.Transparent);

        /// <summary>
        /// These properties are only stored here. The platform renderer draws them, so a new
        /// property needs renderer support too.
        /// </summary>
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(CircularImage), Color.Transparent);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
