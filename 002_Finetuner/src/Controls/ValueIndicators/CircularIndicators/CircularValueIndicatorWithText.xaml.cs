/*
 * Draws a circular ring with a centred numeric value on a SkiaSharp canvas, next to a description
 * label. Setting Value invalidates the canvas so that OnPaintSurface repaints it, while setting
 * DescriptionText writes straight into the label. Each paint clears the canvas, strokes the ring
 * inset by half its thickness, and then draws the value text sized from a fixed sample string. The
 * thickness and colour properties are read only during painting.
 */
using Finetuner.Abstractions;
using Finetuner.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.ValueIndicators.CircularIndicators
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircularValueIndicatorWithText : ContentView
    {
        /// <summary>
        /// Fraction of the canvas width that the sample value string is scaled to fill.
        /// </summary>
        private const float valueTextWidthPercentage = 0.6f;
        private const float descriptionTextFontSize = 17f;

        /// <summary>
        /// Ring stroke thickness in layout units; it is converted to pixels at paint time.
        /// </summary>
        public static readonly BindableProperty CircleThicknessProperty =
            BindableProperty.Create("CircleThickness", typeof(double), typeof(CircularValueIndicatorWithText), 10.0);

        public double CircleThickness
        {
            get => (double)GetValue(CircleThicknessProperty);
            set => SetValue(CircleThicknessProperty, value);
        }

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create("Value", typeof(double), typeof(CircularValueIndicatorWithText), 0.0, propertyChanged: OnValuePropertyChanged);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        /// <summary>
        /// Only requests a repaint, and the new value is read back from Value during drawing.
        /// </summary>
        private static void OnValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = bindable as CircularValueIndicatorWithText;
            c.canvasView.InvalidateSurface();
        }

        public static readonly BindableProperty DescriptionTextProperty =
            BindableProperty.Create("DescriptionText", typeof(string), typeof(CircularValueIndicatorWithText), defaultValue: string.Empty, propertyChanged: OnDescriptionTextPropertyChanged);

        public string DescriptionText
        {
            get => (string)GetValue(DescriptionTextProperty);
            set => SetValue(DescriptionTextProperty, value);
        }
        /// <summary>
        /// Copies the text into the label directly, with no canvas redraw involved.
        /// </summary>
        private static void OnDescriptionTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var c = bindable as CircularValueIndicatorWithText;
            c.descriptionLabel.Text = (string)newValue;
        }

        public static BindableProperty CircleColorProperty =
            BindableProperty.Create("CircleColor", typeof(Color), typeof(CircularValueIndicatorWithText), defaultValue: Color.FromHex("#EEEEEE"));

        public Color CircleColor {
            get => (Color)GetValue(CircleColorProperty);
            set => SetValue(CircleColorProperty, value);
        }

        public static BindableProperty DescriptionTextColorProperty =
            BindableProperty.Create(nameof(DescriptionTextColor), typeof(Color), typeof(CircularValueIndicatorWithText), defaultValue: Color.FromHex("#4d4d4d"));

        public Color DescriptionTextColor
        {
            get => (Color)GetValue(DescriptionTextColorProperty);
            set => SetValue(DescriptionTextColorProperty, value);
        }

        public static BindableProperty ValueTextColorProperty =
            BindableProperty.Create(nameof(ValueTextColor), typeof(Color), typeof(CircularValueIndicatorWithText), defaultValue: Color.FromHex("#F7403A"));

        public Color ValueTextColor
        {
            get => (Color)GetValue(ValueTextColorProperty);
            set => SetValue(ValueTextColorProperty, value);
        }

        public CircularValueIndicatorWithText()
        {
            InitializeComponent();
        }

        #region Canvas drawing functions

        /// <summary>
        /// Any exception thrown while drawing is caught here, so it does not leave this handler.
        /// </summary>
        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                var info = args.Info;
                var canvas = args.Surface.Canvas;

                // Factor that turns layout units such as CircleThickness into canvas pixels.
                var scaleToRawPixels = info.Rect.GetScaleToRawPixels(Width);

                var drawingArea = new SKRect
                {
                    Left = info.Rect.Left,
                    Top = info.Rect.Top,
                    Right = info.Rect.Right,
                    Bottom = info.Rect.Bottom
                };
                // A stroke is centred on its path, so shrinking the oval rectangle by half the
                // stroke width keeps the ring inside the canvas. For example, thickness 10 at
                // scale 2 gives a 20 px stroke and a 10 px inset on each side.
                drawingArea.Inflate((float)(-CircleThickness * scaleToRawPixels * 0.5), (float)(-CircleThickness * scaleToRawPixels * 0.5));

                canvas.Clear();

                DrawBackshape(canvas, drawingArea, scaleToRawPixels);

                // The text is laid out against the full canvas rectangle, not the inset ring area.
                DrawValueText(canvas, info.Rect, Value);
            }
            catch (Exception)
            {
                // ignored
            }
        }
        private void DrawBackshape(SKCanvas canvas, SKRect drawingArea, float scaleToRawPixels)
        {
            canvas.DrawOval(drawingArea, new SKPaint { Style = SKPaintStyle.Stroke, Color = CircleColor.ToSKColor(), StrokeWidth = (float)CircleThickness * scaleToRawPixels, StrokeCap = SKStrokeCap.Round, IsAntialias = true });
        }

        private void DrawValueText(SKCanvas canvas, SKRect drawingArea, double value)
        {
            // Sample string in the current culture's decimal separator, such as "00.0", used for
            // sizing so that the text size does not change with the value's digits.
            var testFormat = "00" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "0";
            // Rounds to one decimal place and formats with the current culture, so 12.345 becomes
            // "12.3".
            var valueStr = $"{Math.Round(value, 1)}";

            // The typeface is loaded through the dependency service on every paint and disposed
            // when drawing ends.
            using (var customFont = DependencyService.Get<IFontLoader>().LoadAsSkiaFont("OpenSans-SemiBold.ttf"))
            {
                var valuePaint = new SKPaint { Color = ValueTextColor.ToSKColor(), Typeface = customFont, TextAlign = SKTextAlign.Center, IsAntialias = true };
                SKRect textBounds = new SKRect();
                var ttBounds = valuePaint.MeasureText(testFormat, ref textBounds);

                // The sample is first measured at the default size, and then the size is scaled in
                // proportion. For example, at width 300 with a 24 px sample at size 12, the new
                // size is 0.6 × 300 × 12 / 24 = 90.
                valuePaint.TextSize = (valueTextWidthPercentage * drawingArea.Width) * valuePaint.TextSize / ttBounds;
                // Measures again at the new size so that textBounds holds the vertical extent used
                // for centring.
                valuePaint.MeasureText(testFormat, ref textBounds);

                // Subtracting the midpoint of the sample's top and bottom bounds, which are negative
                // above the baseline, centres the glyphs vertically on the canvas rather than
                // placing the baseline at the centre.
                canvas.DrawText(valueStr, (drawingArea.MidX), drawingArea.MidY - (textBounds.Top + textBounds.Bottom) / 2f, valuePaint);
            }
        }

        #endregion
    }
}
