using Xamarin.Forms;

namespace Finetuner.Controls
{
    /// <summary>
    /// Progress bar with its own track and fill colours (applied by the platform renderer).
    /// </summary>
    public class ExtendedProgressBar : ProgressBar
    {
        public static readonly BindableProperty BackColorProperty =
            BindableProperty.Create(nameof(BackColor), typeof(Color), typeof(ExtendedProgressBar), Color.Default);

        public Color BackColor
        {
            get => (Color)GetValue(BackColorProperty);
            set => SetValue(BackColorProperty, value);
        }
    }
}
