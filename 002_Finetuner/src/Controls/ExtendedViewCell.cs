using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Extension of the <see cref="ViewCell"/> control which adds a bindable background color for the selected state.
    /// </summary>
    public class ExtendedViewCell : ViewCell
    {
        /// <summary>
        /// Defaults to Color.Default until bound or assigned; binding is one-way, from source into
        /// the cell.
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default, BindingMode.OneWay);
        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }
    }
}
