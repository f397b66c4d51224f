/*
 * Draws an animated circular progress ring with SkiaSharp. Setting Value turns it into a
 * percentage of MaximumValue and starts a two-second animation from zero up to that percentage.
 * Each animation step stores the in-between percentage and invalidates the canvas. The paint
 * handler then squares the drawing area, clears it, and draws a thin background ring, the numeric
 * Value in the centre, and a gradient arc with round thumbs. The arc reads the animated field
 * while the text reads Value directly, so the number shows at once while the arc sweeps.
 */
using Finetuner.Abstractions;
using Finetuner.Extensions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.ProgressBars
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircularProgressBar : ContentView
    {
        /// <summary>
        /// Measured in view units and multiplied by the raw-pixel scale at draw time; the arc's
        /// stroke uses the full thickness and the background ring uses half of it.
        /// </summary>
        public static readonly BindableProperty ProgressBarThicknessProperty = BindableProperty.Create(nameof(ProgressBarThickness), typeof(double), typeof(CircularProgressBar), defaultValue: 15.0);
        /// <summary>
        /// Only Value has a change callback, so changing the other properties neither restarts the
        /// animation nor requests a redraw here.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(CircularProgressBar), defaultValue: 0.0, propertyChanged: OnValuePropertyChanged);
        /// <summary>
        /// While this stays at its default of 0, any Value maps to 0 percent, so MaximumValue has
        /// to be set before Value for the arc to move.
        /// </summary>
        public static readonly BindableProperty MaximumValueProperty = BindableProperty.Create(nameof(MaximumValue), typeof(double), typeof(CircularProgressBar), defaultValue: 0.0);
        public static BindableProperty BackshapeColorProperty = BindableProperty.Create(nameof(BackshapeColor), typeof(Color), typeof(CircularProgressBar), defaultValue: Color.FromHex("#EEEEEE"));
        public static BindableProperty StartColorProperty = BindableProperty.Create(nameof(StartColor), typeof(Color), typeof(CircularProgressBar), defaultValue: Color.FromHex("#C00C30"));
        public static BindableProperty EndColorProperty = BindableProperty.Create(nameof(EndColor), typeof(Color), typeof(CircularProgressBar), defaultValue: Color.FromHex("#F7403A"));

        /// <summary>
        /// Fraction of ProgressBarThickness used both to inset the background ring and as its
        /// stroke width.
        /// </summary>
        private const float baseCircleThickness = 0.5F;
        /// <summary>
        /// Fraction of the drawing width that the reference text "00.0" is sized to fill.
        /// </summary>
        private const float textWidthPercentage = 0.5F;
        private const float progressBarStartAngle = 270;

        /// <summary>
        /// Percentage the arc is drawn at. Each animation step writes it and DrawProgressArc reads
        /// it, going from 0 up to the target.
        /// </summary>
        private float currentAnimatedPercentage;
        /// <summary>
        /// Xamarin.Forms aborts a running animation committed under the same handle on the same
        /// owner, so a new Value replaces the sweep in progress.
        /// </summary>
        private const string progressAnimationIdentifier = "Percentage";
        private Animation progressBarAnimation;

        public double ProgressBarThickness
        {
            get
            {
                return (double)GetValue(ProgressBarThicknessProperty);
            }
            set
            {
                SetValue(ProgressBarThicknessProperty, value);
            }
        }

        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Example: Value 45 with MaximumValue 60 gives 45 / 60 * 100 = 75, so the arc animates to
        /// three quarters. A zero maximum yields 0 instead of dividing by zero, and values above
        /// the maximum give more than 100.
        /// </summary>
        private static void OnValuePropertyChanged(object bindable, object oldValue, object newValue)
        {
            CircularProgressBar progressBar = bindable as CircularProgressBar;
            double maxValue = progressBar.MaximumValue;
            double newPercentageValue = (double)newValue;
            progressBar.AnimateProgress(maxValue == 0 ? 0f : (float)(newPercentageValue / maxValue * 100.0));
        }

        public double MaximumValue
        {
            get
            {
                return (double)GetValue(MaximumValueProperty);
            }
            set
            {
                SetValue(MaximumValueProperty, value);
            }
        }

        public Color BackshapeColor
        {
            get => (Color)GetValue(BackshapeColorProperty);
            set => SetValue(BackshapeColorProperty, value);
        }

        public Color StartColor
        {
            get => (Color)GetValue(StartColorProperty);
            set => SetValue(StartColorProperty, value);
        }

        public Color EndColor
        {
            get => (Color)GetValue(EndColorProperty);
            set => SetValue(EndColorProperty, value);
        }

        public CircularProgressBar()
        {
            InitializeComponent();
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                SKImageInfo info = args.Info;
                SKCanvas canvas = args.Surface.Canvas;

                // This factor converts ProgressBarThickness into canvas pixels for every stroke
                // width and inset below.
                float scaleToRawPixels = info.Rect.GetScaleToRawPixels(Width);

                SKRect drawingArea = new SKRect(info.Rect.Left, info.Rect.Top, info.Rect.Right, info.Rect.Bottom);
                SKPoint delta = new SKPoint(0.0f, 0.0f);

                // Centres a square inside the canvas. Example: a 400 by 300 canvas gives an area
                // from x 50 to 350 and delta.X = 50. Only the arc uses delta, because it is drawn
                // from the origin and then translated.
                if (drawingArea.Width > drawingArea.Height)
                {
                    drawingArea = new SKRect(info.Rect.Left + (info.Rect.Width - info.Rect.Height) / 2f, info.Rect.Top, info.Rect.Right - (info.Rect.Width - info.Rect.Height) / 2f, info.Rect.Bottom);
                    delta.X = (info.Rect.Width - info.Rect.Height) / 2f;
                }
                else if (drawingArea.Width < drawingArea.Height)
                {
                    drawingArea = new SKRect(info.Rect.Left, info.Rect.Top + (info.Rect.Height - info.Rect.Width) / 2f, info.Rect.Right, info.Rect.Bottom - (info.Rect.Height - info.Rect.Width) / 2f);
                    delta.Y = (info.Rect.Height - info.Rect.Width) / 2f;
                }

                // Every animation frame repaints the whole surface, so the previous frame must be
                // wiped first.
                canvas.Clear();

                // The arc is drawn last so it lies on top of the ring and the text.
                DrawBackshape(canvas, drawingArea, scaleToRawPixels);
                DrawText(canvas, drawingArea, Value);
                DrawProgressArc(canvas, drawingArea, delta, scaleToRawPixels, Value);
            }
            catch (Exception)
            {
            }
        }

        private void DrawBackshape(SKCanvas canvas, SKRect drawingArea, float scaleToRawPixels)
        {
            // With thickness 15 and scale 2 this insets each side by 15 px and strokes 15 px wide.
            // The ring's centre line then matches the arc's, which is also inset by half its 30 px
            // stroke.
            drawingArea.Inflate((float)-ProgressBarThickness * scaleToRawPixels * baseCircleThickness, (float)-ProgressBarThickness * scaleToRawPixels * baseCircleThickness);

            // Draw fild in the background of the arc 
            canvas.DrawOval(drawingArea,
                            new SKPaint
                            {
                                Style = SKPaintStyle.Stroke,
                                Color = BackshapeColor.ToSKColor(),
                                StrokeWidth = (float)ProgressBarThickness * baseCircleThickness * scaleToRawPixels,
                                StrokeCap = SKStrokeCap.Round,
                                IsAntialias = true
                            });
        }

        private void DrawText(SKCanvas canvas, SKRect drawingArea, double value)
        {
            // Sizing against a fixed two-digit, one-decimal string in the current culture keeps
            // the font size the same whatever digits Value has.
            string grossLimitsString = "00" + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + "0";
            // Uses the raw Value rounded to one decimal, not the percentage.
            string resultString = string.Format("{0}", Math.Round(value, 1));

            // The typeface is loaded on every paint and disposed once this frame's text is drawn.
            using (SKTypeface customFont = DependencyService.Get<IFontLoader>().LoadAsSkiaFont("OpenSans-SemiBold.ttf"))
            {
                SKPaint paint = new SKPaint
                {
                    Color = EndColor.ToSKColor(),
                    Typeface = customFont,
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true
                };

                // Example: if the reference measures 40 px at the default size of 12 and the area
                // is 300 px wide, the size becomes 0.5 * 300 * 12 / 40 = 45, making the reference
                // 150 px wide.
                float grossWidth = paint.MeasureText(grossLimitsString);
                paint.TextSize = textWidthPercentage * drawingArea.Width * paint.TextSize / grossWidth;

                SKRect result = new SKRect();
                // The bounds are relative to the baseline, with Top negative, and their midpoint
                // is used below to centre the glyphs.
                paint.MeasureText(resultString, ref result);

                // vertically align the text by offsetting its midpoint
                canvas.DrawText(resultString, drawingArea.MidX, drawingArea.MidY - (result.Top + result.Bottom) / 2, paint);
            }
        }

        /// <summary>
        /// Works in square-local coordinates from (0,0) to (x,y). It draws a start half-disc, the
        /// gradient arc, a white outline half-circle, and a coloured end half-disc, in that order.
        /// </summary>
        private void DrawProgressArc(SKCanvas canvas, SKRect drawingArea, SKPoint delta, float scaleToRawPixels, double value)
        {
            // Save and the matching Restore keep the delta translation from leaking into later
            // drawing.
            canvas.Save();
            canvas.Translate(delta);

            float percentage = currentAnimatedPercentage;
            // Equals the arc's stroke width, and each thumb's diameter is based on it.
            float radiusInPixels = (float)ProgressBarThickness * scaleToRawPixels;
            float x = drawingArea.Width;
            float y = drawingArea.Height;
            // Example: 75 percent gives a 270 degree sweep.
            float progress = percentage / 100.0f * 360;
            // Width is used as the diameter because the area was made square.
            float radius = drawingArea.Width / 2;

            SKColor remainderColor = StartColor.ToSKColor();
            SKColor progressColor = EndColor.ToSKColor();

            SKColor[] progressColors = new SKColor[] { remainderColor, progressColor };

            // Above 100 the gradient starts partway toward the end colour. Example: 130 percent
            // starts 30 percent of the way.
            if (percentage > 100)
            {
                SKColor extendedProgressColor = GetInterpolatedColor(remainderColor, progressColor, percentage - 100);
                progressColors = new SKColor[] { extendedProgressColor, progressColor };
            }

            SKPaint progressPaint = new SKPaint()
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = (float)ProgressBarThickness * scaleToRawPixels
            };

            // Skia's angle 0 points to three o'clock, so the gradient is rotated to start at the
            // top, matching the arc.
            SKShader shader = SKShader.CreateSweepGradient(new SKPoint(drawingArea.Width / 2.0f, drawingArea.Height / 2.0f), progressColors, SKShaderTileMode.Clamp, 0, 360);
            // Above 100 the rotation follows the arc's end, so the colour seam moves with it
            // rather than staying at the top.
            float angle = percentage > 100 ? -90 + progress : -90;
            SKMatrix matrix = SKMatrix.CreateRotationDegrees(angle, drawingArea.Width / 2.0f, drawingArea.Height / 2.0f);
            shader = shader.WithLocalMatrix(matrix);

            progressPaint.Shader = shader;

            // paint for oval start thumb
            SKPaint startThumbPaint = new SKPaint()
            {
                Color = remainderColor,
                IsAntialias = true,
                Style = SKPaintStyle.Fill
            };

            // paint for semicircular end thumb
            SKPaint endThumbPaint = new SKPaint()
            {
                Color = SKColors.White,
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = (float)(radiusInPixels / Math.PI)
            };

            // -90 degrees is twelve o'clock, since canvas y grows downward.
            double radians = (0 - 90) * Math.PI / 180;

            // Oval is at the begining of the arc
            SKPoint startOvalPoint = new SKPoint((float)((radius - radiusInPixels / 2) * Math.Cos(radians) + x / 2),
                                                   (float)((radius - radiusInPixels / 2) * Math.Sin(radians)) + y / 2);
            SKRect ovalRing = new SKRect(startOvalPoint.X - radiusInPixels / 2, startOvalPoint.Y - radiusInPixels / 2, startOvalPoint.X + radiusInPixels / 2, startOvalPoint.Y + radiusInPixels / 2);
            using (SKPath circlePath = new SKPath())
            {
                // Angles 85 to 270 cover the left side of the small circle. Filled with its chord,
                // this forms a half-disc that rounds the arc's start, because the arc paint keeps
                // the default butt cap.
                circlePath.AddArc(ovalRing,
                                      85,
                                      185);
                canvas.DrawPath(circlePath, startThumbPaint);
            }

            // draw progress arc
            SKRect drawingOval = new SKRect(0 + radiusInPixels / 2, 0 + radiusInPixels / 2, x - radiusInPixels / 2, y - radiusInPixels / 2);
            using (SKPath arcPath = new SKPath())
            {
                // The extra half degree means even 0 percent draws a thin sliver under the thumbs.
                arcPath.AddArc(drawingOval,
                              -90, progress + 0.5f);
                canvas.DrawPath(arcPath, progressPaint);
            }

            // Oval is at the end of the arc - the rounded end of the progress
            double progressEndRadians = 3.14159265358979323846 * (progress - 90) / 180;
            SKPoint endOvalPoint = new SKPoint((float)((radius - radiusInPixels / 2) * Math.Cos(progressEndRadians) + x / 2),
                                                   (float)((radius - radiusInPixels / 2) * Math.Sin(progressEndRadians)) + y / 2);
            // The white outline is 1.3 times the thumb radius, with a stroke of radiusInPixels /
            // π, so it frames the coloured cap.
            float semicircleRadius = radiusInPixels / 2 * 1.3f;
            SKRect drawingArea2 = new SKRect(endOvalPoint.X - semicircleRadius, endOvalPoint.Y - semicircleRadius, endOvalPoint.X + semicircleRadius, endOvalPoint.Y + semicircleRadius);
            using (SKPath circlePath = new SKPath())
            {
                // Starting at progress - 90 and sweeping 180 covers the half of the end circle
                // that lies ahead of the arc in the clockwise direction.
                circlePath.AddArc(drawingArea2, progress - 90, 180);
                canvas.DrawPath(circlePath, endThumbPaint);
            }

            // draw progress thumb
            SKPaint endPaint = new SKPaint()
            {
                Color = GetInterpolatedColor(remainderColor, progressColor, percentage),
                IsAntialias = true,
                Style = SKPaintStyle.Fill
            };

            // Same centre as endOvalPoint. Its colour is interpolated by the same percentage so
            // the cap matches the gradient at the arc's end, and above 100 it is simply EndColor.
            SKPoint ovalPoint = new SKPoint((float)((radius - radiusInPixels / 2.0f) * Math.Cos(progressEndRadians) + (float)x / 2.0f),
                                                   (float)((radius - radiusInPixels / 2.0f) * Math.Sin(progressEndRadians)) + y / 2);

            SKRect ovalRing2 = new SKRect(ovalPoint.X - radiusInPixels / 2.0f, ovalPoint.Y - radiusInPixels / 2.0f, ovalPoint.X + radiusInPixels / 2.0f, ovalPoint.Y + radiusInPixels / 2.0f);
            using (SKPath circlePath = new SKPath())
            {
                // One degree wider than the white half-circle and filled, so the coloured cap
                // closes against the arc's end.
                circlePath.AddArc(ovalRing2, progress - 90 - 1, 181);
                canvas.DrawPath(circlePath, endPaint);
            }

            canvas.Restore();
        }

        /// <summary>
        /// Blends each channel linearly, and the result is opaque. Example: red 100 to 200 at 25
        /// percent gives 25 + 100 = 125.
        /// </summary>
        private SKColor GetInterpolatedColor(SKColor start, SKColor end, float percentage)
        {
            if (percentage > 100)
            {
                return end;
            }

            return new SKColor((byte)(((end.Red - start.Red) * percentage / 100) + start.Red),
                               (byte)(((end.Green - start.Green) * percentage / 100) + start.Green),
                               (byte)(((end.Blue - start.Blue) * percentage / 100) + start.Blue));
        }

        /// <summary>
        /// Each call restarts from 0 rather than from the current percentage, easing over 2000 ms
        /// with a 16 ms frame interval.
        /// </summary>
        private void AnimateProgress(double percentage)
        {
            double start = 0.0f;
            double destination = percentage;

            progressBarAnimation = new Animation(v => { currentAnimatedPercentage = (float)v; TriggerRedrawing(); }, start, destination, Easing.CubicInOut);
            // The finished callback drops the stored reference once the sweep completes or is
            // aborted.
            progressBarAnimation.Commit(this, progressAnimationIdentifier, length: 2000, rate: 16, finished: (l, c) => { progressBarAnimation = null; });
        }

        private void TriggerRedrawing()
        {
            // Marks the canvas dirty so the next paint pass reads the updated
            // currentAnimatedPercentage.
            canvasView.InvalidateSurface();
        }
    }
}
