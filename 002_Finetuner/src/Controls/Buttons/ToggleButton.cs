using Xamarin.Forms;

namespace Finetuner.Controls.Buttons
{
    /// <summary>
    /// A button that shows a selected state; IsActive enables or disables it.
    /// </summary>
    public class ToggleButton : Button
    {
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ToggleButton), false, propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateLook());

        /// <summary>
        /// Only IsEnabled follows IsActive; unlike ActionButton, an inactive toggle is not faded.
        /// </summary>
        public static readonly BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(ToggleButton), true, propertyChanged: (b, o, n) => ((ToggleButton)b).IsEnabled = (bool)n);

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// The IsSelected handler does not run for its default of false, so the unselected colours
        /// are set here.
        /// </summary>
        public ToggleButton()
        {
            UpdateLook();
        }

        private void UpdateLook()
        {
            // Selected shows white text on dark red. Unselected shows grey text on white.
            BackgroundColor = IsSelected ? Color.FromHex("#B70025") : Color.White;
            TextColor = IsSelected ? Color.White : Color.FromHex("#4A4A4A");
        }
    }
}
