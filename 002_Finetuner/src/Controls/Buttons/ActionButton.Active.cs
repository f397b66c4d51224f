using Xamarin.Forms;

namespace Finetuner.Controls.Buttons
{
    public partial class ActionButton
    {
        /// <summary>
        /// An inactive button is disabled (taps do nothing) and shown faded.
        /// </summary>
        public static readonly BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(ActionButton), true, propertyChanged: OnIsActiveChanged);

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        /// <summary>
        /// IsActive defaults to true, so this handler first runs only when the button is set
        /// inactive.
        /// </summary>
        private static void OnIsActiveChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ActionButton)bindable;
            control.IsEnabled = (bool)newValue;
            // Fully opaque when active, half transparent when inactive.
            control.Opacity = (bool)newValue ? 1d : 0.5d;
        }
    }
}
