/*
 * Draws one filled star with a number in its centre, scaled to fit the canvas while keeping its
 * proportions. The number comes from the main-level value of the bound AchievementLevel. The whole
 * view is hidden while that level is None. Star and text colors are bindable, but unlike the
 * level, changing them requests no repaint of their own.
 */
using System;
using Finetuner.Abstractions;
using Finetuner.Extensions.Goal;
using Finetuner.Models.Goal;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.ExtractedViews.Goal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StarWithNumberView : ContentView
    {
        private const float textHeightPercentage = 0.25f;

        /// <summary>
        /// Registered without a change callback, so a new color shows only on the next paint of
        /// canvasView.
        /// </summary>
        public static BindableProperty StarColorProperty = BindableProperty.Create(
            propertyName: "StarColor",
            returnType: typeof(Color),
            declaringType: typeof(StarWithNumberView),
            defaultValue: Color.FromHex("#F7403A"),
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(StarWithNumberView),
            defaultValue: Color.FromHex("#FFFFFF"),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty AchievementLevelProperty =
        BindableProperty.Create(
            propertyName: nameof(AchievementLevel),
            returnType: typeof(LevelOfAchivement),
            declaringType: typeof(StarWithNumberView),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnAchievementLevelPropertyChanged
        );

        public Color StarColor
        {
            get => (Color)GetValue(StarColorProperty);
            set => SetValue(StarColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public LevelOfAchivement AchievementLevel
        {
            get { return (LevelOfAchivement)GetValue(AchievementLevelProperty); }
            set { SetValue(AchievementLevelProperty, value); }
        }

        private static void OnAchievementLevelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as StarWithNumberView;

            var value = (LevelOfAchivement)newValue;

            // Visibility follows each new level, and the surface is invalidated so the number
            // redraws.
            view.IsVisible = value != LevelOfAchivement.None;
            view.canvasView.InvalidateSurface();
        }

        public StarWithNumberView()
        {
            InitializeComponent();

            // The change callback runs only when the value changes, so the initial visibility is
            // set here from the current value.
            this.IsVisible = AchievementLevel != LevelOfAchivement.None;
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            // Clears the surface to transparent so nothing from the previous paint remains under
            // the new star.
            canvas.Clear();

            DrawStar(canvas, info);
            DrawText(canvas, info, AchievementLevel);
        }

        private void DrawStar(SKCanvas canvas, SKImageInfo info)
        {
            // Same path data as the three-star view, parsed again on every paint.
            SKPath starPath = SKPath.ParseSvgPathData("M 4.85,15.88 C 4.85,15.88 9.19,13.70 9.19,13.70 9.19,13.70 13.65,15.79 13.65,15.79 14.44,16.17 15.35,15.55 15.18,14.73 15.18,14.73 14.22,10.20 14.22,10.20 14.22,10.20 17.69,6.96 17.69,6.96 18.32,6.38 17.94,5.37 17.05,5.26 17.05,5.26 12.12,4.65 12.12,4.65 12.12,4.65 9.81,0.55 9.81,0.55 9.40,-0.19 8.26,-0.18 7.88,0.56 7.88,0.56 5.79,4.71 5.79,4.71 5.79,4.71 0.90,5.42 0.90,5.42 0.02,5.55 -0.31,6.56 0.35,7.13 0.35,7.13 3.99,10.30 3.99,10.30 3.99,10.30 3.26,14.84 3.26,14.84 3.13,15.66 4.08,16.27 4.85,15.88 Z");
            SKPaint starPaint = new SKPaint { Style = SKPaintStyle.Fill, Color = StarColor.ToSKColor(), IsAntialias = true };
            canvas.Save();
            // Fit vector image to screen
            starPath.GetBounds(out var rect);
            // Moves the origin to the canvas centre; integer division drops half a pixel on odd
            // sizes. It then scales by the smaller of the two fit ratios so the whole star fits
            // undistorted, and shifts the path's own centre onto that origin. If the path bounds
            // were 20 by 16 on a 200 by 100 canvas, the scale would be min(10, 6.25) = 6.25.
            canvas.Translate(info.Width / 2, info.Height / 2);
            canvas.Scale(Math.Min(info.Width / rect.Width, info.Height / rect.Height));
            canvas.Translate(-rect.MidX, -rect.MidY);

            // Draw the star
            canvas.DrawPath(starPath, starPaint);

            // Undoes the transforms so DrawText works in plain canvas pixels.
            canvas.Restore();
        }

        private void DrawText(SKCanvas canvas, SKImageInfo info, LevelOfAchivement achievementLevel)
        {
            int numberInsideStar = achievementLevel.ToMainLevelIntValue();

            // Need to make the font size relative to the image/drawing area size
            string numberInsideStarString = string.Format("{0}", numberInsideStar);
            string generalHeightMeasure = "0";

            using (SKTypeface defaultRelevantTypeface = DependencyService.Get<IFontLoader>().LoadAsSkiaFont("OpenSans-SemiBold.ttf"))
            {
                SKPaint paint = new SKPaint()
                {
                    Color = TextColor.ToSKColor(),
                    Typeface = defaultRelevantTypeface,
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true
                };


                float measureTextGeneralHeight = paint.MeasureText(generalHeightMeasure);  // font height relative to text size - needed to get an appropraite magnification coefficient
                // Unlike the three-star view, the size comes from the canvas width: the advance
                // width of a '0' becomes a quarter of info.Width.
                paint.TextSize = textHeightPercentage * info.Width * paint.TextSize / measureTextGeneralHeight;
                var measureTextRectangle = new SKRect();
                string someString = numberInsideStarString;
                paint.MeasureText(someString, ref measureTextRectangle); // get the measurement for the calculated font size

                // The measured bounds are relative to the baseline, so subtracting their vertical
                // midpoint centres the glyphs: a Top of -30 and a Bottom of 0 put the baseline 15
                // pixels below the centre.
                canvas.DrawText(numberInsideStarString, info.Rect.MidX,
                                info.Rect.MidY - (measureTextRectangle.Top + measureTextRectangle.Bottom) / 2, paint);
            }
        }
    }
}
