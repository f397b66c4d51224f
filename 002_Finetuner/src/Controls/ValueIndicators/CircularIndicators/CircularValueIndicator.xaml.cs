/*
 * A Xamarin.Forms view that draws a ring and, centred inside it, a number, using SkiaSharp.
 * Setting Value invalidates canvasView, and the paint handler then clears the canvas and redraws
 * everything. The ring is stroked inside the canvas, inset by half its thickness. The text is
 * sized against the canvas width and centred on both axes. Any exception thrown while painting is
 * swallowed, so a failed frame stays blank.
 */
using System;
using Finetuner.Abstractions;
using Finetuner.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.ValueIndicators.CircularIndicators
{
    /// <summary>
    /// With the help of:
    /// https://docs.microsoft.com/en-us/xamarin/xamarin-forms/user-interface/graphics/skiasharp/paths/effects
    /// https://docs.microsoft.com/en-us/xamarin/xamarin-forms/user-interface/graphics/skiasharp/shapes/rectangular-shapes
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircularValueIndicator : ContentView
    {
        /// <summary>
        /// Thickness is in view units, with a default of 10. It has no change callback, so a new
        /// thickness only shows at the next repaint.
        /// </summary>
        public static readonly BindableProperty CircleThicknessProperty = BindableProperty.Create(
            "CircleThickness", typeof(double), typeof(CircularValueIndicator), 10d, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// This is the only property here whose change callback forces a redraw.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            "Value", typeof(double), typeof(CircularValueIndicator), 0d, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnValuePropertyChanged);

        // The widthPercentage of the max text
        private const float valueTextWidthPercentage = 0.6f;

        public CircularValueIndicator()
        {
            InitializeComponent();
        }

        public double CircleThickness
        {
            get => (double)GetValue(CircleThicknessProperty);
            set => SetValue(CircleThicknessProperty, value);
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Invalidating the surface schedules a fresh PaintSurface pass rather than drawing
        /// immediately.
        /// </summary>
        private static void OnValuePropertyChanged(object bindable, object oldValue, object newValue)
        {
            var circularIndicator = bindable as CircularValueIndicator;
            circularIndicator.canvasView.InvalidateSurface();
        }

        /// <summary>
        /// As with CircleThickness, a colour change has no callback and waits for the next repaint.
        /// </summary>
        public static BindableProperty CircleColorProperty = BindableProperty.Create(
            "CircleColor", typeof(Color), typeof(CircularValueIndicator), Color.FromHex("#EEEEEE"), defaultBindingMode: BindingMode.TwoWay);

        public Color CircleColor
        {
            get => (Color)GetValue(CircleColorProperty);
            set => SetValue(CircleColorProperty, value);
        }

        public static BindableProperty ValueTextColorProperty = BindableProperty.Create(
            "ValueTextColor", typeof(Color), typeof(CircularValueIndicator), Color.FromHex("#F7403A"), defaultBindingMode: BindingMode.TwoWay);

        public Color ValueTextColor
        {
            get => (Color)GetValue(ValueTextColorProperty);
            set => SetValue(ValueTextColorProperty, value);
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                // Get the canvas wherer to draw on
                SKImageInfo info = args.Info;
                SKCanvas canvas = args.Surface.Canvas;

                // Calc the scale to map CircleThickness to raw pixels
                var scaleToRawPixels = info.Rect.GetScaleToRawPixels(this.Width);

                // Convert to skrect and calculate drawing area
                var drawingArea = new SKRect(info.Rect.Left, info.Rect.Top, info.Rect.Right, info.Rect.Bottom);
                // A stroke is centred on its path, so insetting by half the stroke keeps the ring
                // inside the canvas. For example, a 200px canvas with thickness 10 and scale 2
                // gives a 20px stroke and a 180px oval, whose outer edge touches the canvas
                // bounds.
                drawingArea.Inflate((float)(-CircleThickness * scaleToRawPixels * 0.5), (float)(-CircleThickness * scaleToRawPixels * 0.5));

                // Clear old content
                canvas.Clear();

                // Draw the backshape
                DrawBackshape(canvas, drawingArea, scaleToRawPixels);

                // Draw the value text
                DrawValueText(canvas, info.Rect, Value);
            }
            catch (Exception)
            {
            }
        }

        private void DrawBackshape(SKCanvas canvas, SKRect drawingArea, float scaleToRawPixels)
        {
            var paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = CircleColor.ToSKColor(),
                StrokeWidth = (float)CircleThickness * scaleToRawPixels,
                StrokeCap = SKStrokeCap.Round,
                IsAntialias = true,
            };

            // A square canvas yields a circle, while a non-square one yields an ellipse.
            canvas.DrawOval(drawingArea, paint);
        }

        private void DrawValueText(SKCanvas canvas, SKRect drawingArea, double value)
        {
            // Define the drawing area text
            var maxText = "00" + System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "0"; // 00.0
            // The value is rounded to one decimal and formatted with the current culture, so
            // 12.345 shows as "12.3" and 7 shows as "7".
            var valueText = String.Format("{0}", Math.Round(value, 1));
            using (var loadFontResult = DependencyService.Get<IFontLoader>().LoadAsSkiaFont("OpenSans-SemiBold.ttf"))
            {
                var paint = new SKPaint()
                {
                    Color = ValueTextColor.ToSKColor(),
                    Typeface = loadFontResult,
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true,
                };
                var measuredTextWidth = paint.MeasureText(maxText);
                // The size is scaled so the template spans 60% of the width. For example, a
                // default size of 12, a template measuring 30 and a canvas 300 wide give
                // 0.6*300*12/30 = 72.
                paint.TextSize = valueTextWidthPercentage * drawingArea.Width * paint.TextSize / measuredTextWidth;
                SKRect textBounds = new SKRect();
                paint.MeasureText(valueText, ref textBounds);
                // In center vertically
                float textY = drawingArea.MidY - (textBounds.Top + textBounds.Bottom) / 2;

                // Draw the value text
                canvas.DrawText(valueText, drawingArea.MidX, textY, paint);
            }
        }
    }
}
