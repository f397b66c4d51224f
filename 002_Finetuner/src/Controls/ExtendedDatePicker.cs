/*
 * Extends the date picker with bindable settings for border color, text colors, font size and a
 * placeholder. Each property only stores its value through GetValue and SetValue, and nothing in
 * this class reads them back, so how they look depends on whatever draws the control.
 */
using Xamarin.Forms;

namespace Finetuner.Controls
{
    public class ExtendedDatePicker : DatePicker
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(ExtendedDatePicker), Color.White);
        /// <summary>
        /// The default color is read from Application.Current.Resources when the class's static
        /// fields are initialized. The application and a "LightTextColor" entry must therefore
        /// exist before the type is first used, or type initialization throws.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create("PlaceholderTextColor", typeof(Color), typeof(ExtendedDatePicker), (Color)Application.Current.Resources["LightTextColor"]);
        /// <summary>
        /// Same requirement as above, for a "MediumGrayTextColor" resource entry.
        /// </summary>
        public static readonly BindableProperty DatePickerTextColorProperty = BindableProperty.Create("DatePickerTextColor", typeof(Color), typeof(ExtendedDatePicker), (Color)Application.Current.Resources["MediumGrayTextColor"]);
        /// <summary>
        /// Declared as float with a default of 15, so the value is stored and read back as a float.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(float), typeof(ExtendedDatePicker), 15f);
        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create("PlaceholderText", typeof(string), typeof(ExtendedDatePicker), "Enter Date");
        public static readonly BindableProperty ShowPlaceholderProperty = BindableProperty.Create("ShowPlaceholder", typeof(bool), typeof(ExtendedDatePicker), false);

        /// <summary>
        /// Border color
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        /// <summary>
        /// Placeholder color
        /// </summary>
        public Color PlaceholderTextColor
        {
            get => (Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }

        /// <summary>
        /// Date picker text color
        /// </summary>
        public Color DatePickerTextColor
        {
            get => (Color)GetValue(DatePickerTextColorProperty);
            set => SetValue(DatePickerTextColorProperty, value);
        }

        /// <summary>
        /// Font size for text
        /// </summary>
        public float FontSize
        {
            get => (float)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        /// <summary>
        /// Placeholder text which is to be shown in the date picker
        /// </summary>
        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        /// <summary>
        /// Whether the placeholder should be displayed. It is false by default, per
        /// ShowPlaceholderProperty.
        /// </summary>
        public bool ShowPlaceholder
        {
            get => (bool)GetValue(ShowPlaceholderProperty);
            set => SetValue(ShowPlaceholderProperty, value);
        }
    }
}
