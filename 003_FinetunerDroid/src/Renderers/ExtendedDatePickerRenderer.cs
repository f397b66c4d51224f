/*
 * Draws the ExtendedDatePicker as a centred text field with a rounded, bordered background,
 * showing either the formatted date or placeholder text. OnElementChanged strips the default
 * margins and padding, then Paint sets the final background, gravity and padding, and
 * TogglePlaceholder chooses the text. Later Date changes rerun only TogglePlaceholder.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Finetuner.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Finetuner.Droid.Renderers
{
    internal class ExtendedDatePickerRenderer : DatePickerRenderer
    {
        public ExtendedDatePickerRenderer(Context context) : base(context)
        {
        }

        ExtendedDatePicker ExtendedDatePicker => (ExtendedDatePicker)Element;

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement is null) return;

            // Clears the default background; Paint below installs the rounded shape in its place.
            Control.Background = null;

            // One margin-free parameter object, copied from the control's current one, is shared
            // by the renderer and the control.
            var lp = new MarginLayoutParams(Control.LayoutParameters);
            lp.SetMargins(0,0,0,0);

            this.LayoutParameters = lp;
            Control.LayoutParameters = lp;

            Control.SetPadding(0, 0, 0, 0);
            // Paint later sets the control's padding to 10 px left and right and adds vertical
            // centring, so its values win over these.
            this.SetPadding(0, 0, 0, 0);

            // Tekst dosrodkowany w poziomie
            Control.Gravity = GravityFlags.CenterHorizontal;

            // Rozmiar tekstu
            Control.SetTextSize(ComplexUnitType.Sp, ExtendedDatePicker.FontSize);

            // Wygląd pickera
            Paint(ExtendedDatePicker);
            TogglePlaceholder();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == ExtendedDatePicker.DateProperty.PropertyName)
            {
                TogglePlaceholder();
            }
        }

        /// <summary>
        /// Only a date strictly before today shows, formatted with Format in DatePickerTextColor;
        /// today or any later date shows PlaceholderText in PlaceholderTextColor. For example,
        /// yesterday shows the date, while today shows the placeholder.
        /// </summary>
        private void TogglePlaceholder()
        {
            if (ExtendedDatePicker.Date < DateTime.Now.Date)
            {
                Control.Text = ExtendedDatePicker.Date.ToString(ExtendedDatePicker.Format);
                Control.SetTextColor(ExtendedDatePicker.DatePickerTextColor.ToAndroid());
            }
            else
            {
                Control.Text = ExtendedDatePicker.PlaceholderText;
                Control.SetTextColor(ExtendedDatePicker.PlaceholderTextColor.ToAndroid());
            }
        }

        void Paint(ExtendedDatePicker element)
        {
            var shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetColor(element.BackgroundColor.ToAndroid());
            // The stroke width and the padding below are raw pixels, while the corner radius is
            // converted from dp.
            shape.SetStroke(1, element.BorderColor.ToAndroid());
            shape.SetCornerRadius(DpToPixels(Context, 5));
            Control.SetBackground(shape);

            Control.Typeface = Typeface.Default;
            Control.Gravity = GravityFlags.CenterHorizontal | GravityFlags.CenterVertical;
            Control.SetPadding(10, 0, 10, 0);
        }


        /// <summary>
        /// Scales by the display density, e.g. 5 dp at a density of 2 gives 10 px.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
    }
}
