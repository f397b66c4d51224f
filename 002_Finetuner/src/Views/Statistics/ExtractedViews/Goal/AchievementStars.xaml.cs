/*
 * Draws three stars side by side with SkiaSharp: a larger middle star flanked by two smaller ones
 * whose bottoms line up with it. On each paint it fits a box of fixed aspect ratio inside the
 * canvas. It gives the middle star a square as tall as that box and splits the leftover width into
 * two equal squares for the outer stars. One parsed star path is mapped onto each square. The
 * bound AchievementLevel picks each star's paint and the number written on the middle star, and
 * any change to it requests a fresh paint.
 */
using Finetuner.Abstractions;
using Finetuner.Extensions.Goal;
using Finetuner.Models.Goal;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.ExtractedViews.Goal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AchievementStars : ContentView
    {
        /// <summary>
        /// Bindable so the level can be set from XAML or a binding; the change callback is what
        /// makes a new value appear on screen.
        /// </summary>
        public static readonly BindableProperty AchievementLevelProperty =
        BindableProperty.Create(
            propertyName: nameof(AchievementLevel),
            returnType: typeof(LevelOfAchivement),
            declaringType: typeof(AchievementStars),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnAchievementLevelPropertyChanged
        );

        public LevelOfAchivement AchievementLevel
        {
            get { return (LevelOfAchivement)GetValue(AchievementLevelProperty); }
            set { SetValue(AchievementLevelProperty, value); }
        }

        private static void OnAchievementLevelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // InvalidateSurface only requests a repaint of canvasView; the drawing itself happens
            // later, when the surface is painted.
            var view = bindable as AchievementStars;

            view.canvasView.InvalidateSurface();
        }

        /// <summary>
        /// Width over height of the box that holds all three stars; GetStarsDrawingArea keeps this
        /// ratio whatever the canvas shape.
        /// </summary>
        public const float middleStarDrawingAreaAspectRatio = 1.8867924f;

        /// <summary>
        /// Fraction of the middle star's height that the width of a '0' glyph is scaled to in
        /// DrawText.
        /// </summary>
        private float textHeightPercentage = 0.25f;

        /// <summary>
        /// Resolved from Application.Current.Resources when the view is constructed, so the keys
        /// must exist and hold Color values, and later resource changes do not reach this instance.
        /// </summary>
        private readonly SKColor activeStarColor = ((Color)Xamarin.Forms.Application.Current.Resources["RedButtonColor"]).ToSKColor();
        private readonly SKColor inactiveStarColor = ((Color)Xamarin.Forms.Application.Current.Resources["DisabledGreyButtonColor"]).ToSKColor();
        private readonly SKColor textColor = ((Color)Xamarin.Forms.Application.Current.Resources["WhiteColor"]).ToSKColor();

        public AchievementStars()
        {
            InitializeComponent();
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                SKImageInfo info = args.Info;
                SKCanvas canvas = args.Surface.Canvas;

                var canvasDrawingArea = info.Rect;
                var starsDrawingArea = GetStarsDrawingArea(canvasDrawingArea);

                // The path is parsed again on every paint; all three stars share it and differ
                // only in the transform DrawStar applies.
                SKPath starPath = SKPath.ParseSvgPathData("M 4.85,15.88 C 4.85,15.88 9.19,13.70 9.19,13.70 9.19,13.70 13.65,15.79 13.65,15.79 14.44,16.17 15.35,15.55 15.18,14.73 15.18,14.73 14.22,10.20 14.22,10.20 14.22,10.20 17.69,6.96 17.69,6.96 18.32,6.38 17.94,5.37 17.05,5.26 17.05,5.26 12.12,4.65 12.12,4.65 12.12,4.65 9.81,0.55 9.81,0.55 9.40,-0.19 8.26,-0.18 7.88,0.56 7.88,0.56 5.79,4.71 5.79,4.71 5.79,4.71 0.90,5.42 0.90,5.42 0.02,5.55 -0.31,6.56 0.35,7.13 0.35,7.13 3.99,10.30 3.99,10.30 3.99,10.30 3.26,14.84 3.26,14.84 3.13,15.66 4.08,16.27 4.85,15.88 Z");

                starPath.GetBounds(out var rect);
                // The reference box starts at the origin and is enlarged by the path's offset from
                // the origin once more on each axis, so the star keeps equal margins on both sides
                // when DrawStar stretches this box onto a target square.
                SKRect bounds = new SKRect(0, 0, rect.Location.X * 2 + rect.Width, rect.Location.Y * 2 + rect.Height);

                SKPaint activeStarPaint = new SKPaint { Style = SKPaintStyle.Fill, Color = activeStarColor, IsAntialias = true, StrokeWidth = 0 };
                SKPaint inactiveStarPaint = new SKPaint { Style = SKPaintStyle.Fill, Color = inactiveStarColor, IsAntialias = true, StrokeWidth = 0 };

                DrawFirstStar(canvas, starsDrawingArea, starPath, bounds, activeStarPaint, inactiveStarPaint);
                DrawMiddleStar(canvas, starsDrawingArea, starPath, bounds, activeStarPaint, inactiveStarPaint, AchievementLevel.ToMainLevelIntValue().ToString());
                DrawThirdStar(canvas, starsDrawingArea, starPath, bounds, activeStarPaint, inactiveStarPaint);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void DrawThirdStar(SKCanvas canvas, SKRectI starsDrawingArea, SKPath starPath, SKRect starBounds, SKPaint activeStarPaint, SKPaint inactiveStarPaint)
        {
            // The right star takes the active paint only when the sub-level value is 3.
            bool isActive = AchievementLevel.ToSubLevelIntValue() == 3;

            CalculateSmallAndMiddleSquareSize(starsDrawingArea, out var middleStarSquareSize, out var smallStarSquareSize);

            // With a box from x 55 to 244 and height 100, the middle square is 100 and each small
            // square 44.5, giving left 199, top 55, right 244 and bottom 100, so the bottom edge
            // lines up with the middle star.
            SKRectI starDrawingArea = new SKRectI(

                (int)(starsDrawingArea.Location.X + smallStarSquareSize + middleStarSquareSize),
                (int)(starsDrawingArea.Location.Y + (middleStarSquareSize - smallStarSquareSize)),
                (int)(starsDrawingArea.Location.X + smallStarSquareSize + middleStarSquareSize + smallStarSquareSize),
                starsDrawingArea.Location.Y + middleStarSquareSize
                );

            DrawStar(canvas, (SKRect)starDrawingArea, starPath, starBounds, isActive ? activeStarPaint : inactiveStarPaint);
        }

        private static void CalculateSmallAndMiddleSquareSize(SKRectI starsDrawingArea, out int middleStarSquareSize, out float smallStarSquareSize)
        {
            // The middle square's side equals the box height, and the leftover width is shared
            // equally by the two small stars: for a 189 by 100 box, middle 100, leftover 89, small
            // 44.5.
            middleStarSquareSize = starsDrawingArea.Size.Height;
            int sumOfSmallStarsSquareSides = starsDrawingArea.Size.Width - middleStarSquareSize;
            smallStarSquareSize = sumOfSmallStarsSquareSides / 2.0f;
        }

        private void DrawMiddleStar(SKCanvas canvas, SKRectI starsDrawingArea, SKPath starPath, SKRect starBounds, SKPaint activeStarPaint, SKPaint inactiveStarPaint, string text)
        {
            bool isActive = AchievementLevel > 0;

            CalculateSmallAndMiddleSquareSize(starsDrawingArea, out var middleStarSquareSize, out var smallStarSquareSize);

            // For the same 55-to-244 box this spans x 99 to 199, because the casts truncate 99.5
            // and 199.5, and y 0 to 100, the full box height.
            SKRectI starDrawingArea = new SKRectI(

                (int)(starsDrawingArea.Location.X + smallStarSquareSize),
                starsDrawingArea.Location.Y,
                (int)Math.Abs(starsDrawingArea.Location.X + smallStarSquareSize + middleStarSquareSize),
                starsDrawingArea.Location.Y + middleStarSquareSize
                );

            DrawStar(canvas, (SKRect)starDrawingArea, starPath, starBounds, isActive ? activeStarPaint : inactiveStarPaint);
            // The number, taken from the main-level value, is written only on an active middle
            // star.
            if (isActive) DrawText(canvas, (SKRect)starDrawingArea, text);
        }

        private void DrawFirstStar(SKCanvas canvas, SKRectI starsDrawingArea, SKPath starPath, SKRect starBounds, SKPaint activeStarPaint, SKPaint inactiveStarPaint)
        {
            bool isActive = (AchievementLevel == LevelOfAchivement.None || AchievementLevel.ToSubLevelIntValue() == 1);

            CalculateSmallAndMiddleSquareSize(starsDrawingArea, out var middleStarSquareSize, out var smallStarSquareSize);

            // Sits at the box's left edge, bottom-aligned with the middle star: for the same box,
            // x 55 to 99 and y 55 to 100.
            SKRectI starDrawingArea = new SKRectI(

                starsDrawingArea.Location.X,
                (int)(starsDrawingArea.Location.Y + (middleStarSquareSize - smallStarSquareSize)),

                (int)(starsDrawingArea.Location.X + smallStarSquareSize),
                starsDrawingArea.Location.Y + middleStarSquareSize
                );

            DrawStar(canvas, (SKRect)starDrawingArea, starPath, starBounds, isActive ? inactiveStarPaint : activeStarPaint);
        }

        private void DrawStar(SKCanvas canvas, SKRect drawingArea, SKPath starPath, SKRect starBounds, SKPaint starPaint)
        {
            // Save and Restore bracket the translate and scale so each star starts from the
            // untransformed canvas.
            canvas.Save();

            canvas.Translate(drawingArea.Location.X, drawingArea.Location.Y);
            // Width and height are scaled separately so the reference box fills the target
            // rectangle; a non-square target would stretch the star.
            canvas.Scale((drawingArea.Size.Width / starBounds.Size.Width), drawingArea.Size.Height / starBounds.Size.Height);

            canvas.DrawPath(starPath, starPaint);

            canvas.Restore();
        }

        private void DrawText(SKCanvas canvas, SKRect drawingArea, string text)
        {
            // The width of this single digit, measured at the paint's default text size, is the
            // yardstick for the font size.
            string generalHeightMeasure = "0";

            using (SKTypeface defaultRelevantTypeface = DependencyService.Get<IFontLoader>().LoadAsSkiaFont("OpenSans-SemiBold.ttf"))
            {
                SKPaint paint = new SKPaint()
                {
                    Typeface = defaultRelevantTypeface,
                    Color = textColor,
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true
                };

                // Need to make the font size relative to the drawing area size
                float measureTextGeneralHeight = paint.MeasureText(generalHeightMeasure);  // font height relative to text size - needed to get an appropraite magnification coefficient
                // Scales the text size so that a '0' is as wide as 25% of the area height. If a
                // '0' measured 7 at a default size of 12, a 100-pixel area would give 0.25 * 100 *
                // 12 / 7, about 42.9.
                paint.TextSize = textHeightPercentage * drawingArea.Size.Height * paint.TextSize / measureTextGeneralHeight;

                var bounds = new SKRect();
                paint.MeasureText(text, ref bounds); // get the measurement for the calculated font size

                // With centred alignment the x term reduces to the area's horizontal middle. The y
                // term puts the baseline at the middle plus half the measured text height, which
                // centres glyphs that sit on the baseline.
                canvas.DrawText(text,
                                drawingArea.Location.X + bounds.Size.Width / 2.0f + drawingArea.Size.Width / 2.0f - bounds.Size.Width / 2.0f,
                                drawingArea.Location.Y + bounds.Size.Height + drawingArea.Size.Height / 2.0f - bounds.Size.Height / 2.0f,
                                paint);
            }
        }

        private static SKRectI GetStarsDrawingArea(SKRectI canvasDrawingArea)
        {
            float canvasAspectRatio = (float)canvasDrawingArea.Width / (float)canvasDrawingArea.Height;
            SKRectI starsDrawingArea;

            if (canvasAspectRatio > middleStarDrawingAreaAspectRatio)
            {
                // A canvas wider than the ratio uses its full height and centres the box
                // horizontally: 300 by 100 gives width 188.68, left 55 and right 244.
                float starsDrawingAreaWidthValue = (float)canvasDrawingArea.Size.Height * middleStarDrawingAreaAspectRatio;
                starsDrawingArea = new SKRectI((int)((canvasDrawingArea.Size.Width - starsDrawingAreaWidthValue) / 2.0f),
                                               0,
                                               (int)((canvasDrawingArea.Size.Width + starsDrawingAreaWidthValue) / 2.0f),
                                               canvasDrawingArea.Height);
            }
            else if (canvasAspectRatio < middleStarDrawingAreaAspectRatio)
            {
                // A taller canvas uses its full width and centres the box vertically, with height
                // equal to width divided by the ratio.
                float starsDrawingAreaHeightValue = (float)canvasDrawingArea.Size.Width / middleStarDrawingAreaAspectRatio;
                starsDrawingArea = new SKRectI(0,
                                               (int)((canvasDrawingArea.Size.Height - starsDrawingAreaHeightValue) / 2.0f),
                                               canvasDrawingArea.Width,
                                               (int)((canvasDrawingArea.Size.Height + starsDrawingAreaHeightValue) / 2.0f));
            }
            else
            {
                // Equal ratios give the same rectangle as the taller case; the integer casts
                // truncate every edge.
                float starsDrawingAreaHeightValue = (float)canvasDrawingArea.Size.Width / middleStarDrawingAreaAspectRatio;
                starsDrawingArea = new SKRectI(0,
                               (int)((canvasDrawingArea.Size.Height - starsDrawingAreaHeightValue) / 2.0f),
                               canvasDrawingArea.Width,
                               (int)((canvasDrawingArea.Size.Height - starsDrawingAreaHeightValue) / 2.0f + starsDrawingAreaHeightValue));

            }
            return starsDrawingArea;
        }
    }
}
