/*
 * A BoxView with a bindable CornerRadius and a bindable NewColor. A change to NewColor is copied
 * into the base Color while the view is briefly hidden and then shown again.
 */
using Xamarin.Forms;

namespace Finetuner.Controls
{
    public class RoundedBox : BoxView
    {
        public double CornerRadius
        {
            get { return  (double)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(double), typeof(RoundedBox), default(double));

        public Color NewColor
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the stored value changes. Until NewColor is first set to a
        /// new value, the base Color keeps its own default.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create("NewColor", typeof(Color), typeof(RoundedBox), Color.Transparent, propertyChanged: HandleColorPropertyChanged);

        private static void HandleColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (RoundedBox)bindable;
            view.IsVisible = false; //disable the selected Renderer from earlier
            view.Color = view.NewColor;
            view.IsVisible = true; //Re-enable the Renderer
        }
    }
}
