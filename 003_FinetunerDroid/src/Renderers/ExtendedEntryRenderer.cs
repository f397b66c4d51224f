/*
 * Gives Android entry fields a rounded, bordered background built from the element's
 * BackgroundColor and BorderColor, with centred default-font text and side padding.
 * OnElementChanged paints once the native control exists. OnElementPropertyChanged repaints when
 * either colour changes. Both go through Paint, which rebuilds the whole background each time, and
 * DpToPixels scales the corner radius to the screen's density.
 */
namespace Finetuner.Droid.Renderers
{
    using System.ComponentModel;
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Finetuner.Controls;
    using Xamarin.Forms.Platform.Android;
    using ColorExtension = Xamarin.Forms.Platform.Android.ColorExtensions;

    /// <summary>
    /// Custom renderer for the Entry type to provide a subtle border and styling.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ExtendedEntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        /// <summary>
        /// Holds the drawable most recently set as the control's background; Paint replaces it on
        /// every call rather than updating it.
        /// </summary>
        private GradientDrawable gradientBackground;

        public ExtendedEntryRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // Paint writes to the native control, so painting waits until it exists; the cast
            // below requires the element to be an ExtendedEntry.
            if (this.Control != null)
            {
                var element = (ExtendedEntry)this.Element;
                this.Paint(element);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only these two properties feed the background drawable, so other property changes
            // leave it untouched.
            if (e.PropertyName == Xamarin.Forms.VisualElement.BackgroundColorProperty.PropertyName
                    || e.PropertyName == ExtendedEntry.BorderColorProperty.PropertyName)
            {
                if (this.Element != null)
                {
                    this.Paint((ExtendedEntry)this.Element);
                }
            }
        }

        /// <summary>
        /// Paints the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        private void Paint(ExtendedEntry element)
        {
            // Inspiration: https://social.msdn.microsoft.com/Forums/en-US/c60fc97c-56b4-4dba-a55e-782c51750813/custom-renderer-of-xamarinformsentry-in-androidxamarin?forum=xamarinforms#10e425c4-b82f-48ff-a96a-5fb20c5436bc
            // Font: http://stackoverflow.com/questions/13576932/change-default-typeface-in-android-webview

            this.gradientBackground = new GradientDrawable();
            this.gradientBackground.SetShape(ShapeType.Rectangle);
            this.gradientBackground.SetColor((int)ColorExtension.ToAndroid(element.BackgroundColor));
            // The stroke width is 1 raw pixel, whereas the corner radius below is scaled by
            // density.
            this.gradientBackground.SetStroke(1, ColorExtension.ToAndroid(element.BorderColor));

            this.gradientBackground.SetCornerRadius(DpToPixels(this.Context, 5));
            this.Control.SetBackground(this.gradientBackground);

            this.Control.Typeface = Typeface.Default;
            this.Control.Gravity = GravityFlags.Center;
            // Padding values are raw pixels: 10 on the left and right, none on the top and bottom.
            this.Control.SetPadding(10, 0, 10, 0);
        }

        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            // ApplyDimension multiplies by the display density, so 5 dp at a density of 2.0 gives
            // 10 pixels.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
    }
}
