using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Entry with a border colour (drawn by the platform renderer); validators colour it.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedEntry), Color.Default);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
