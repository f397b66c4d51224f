/*
 * Draws a horizontal goal slider on SkiaSharp canvases and turns touches into a bindable Value
 * between Minimum and Maximum, with a floating tooltip showing the value. A touch maps its X
 * position onto the range, sets Value, moves and animates the tooltip, and then asks both canvases
 * to repaint. The slider paint reruns SetupConstants and DrawSlider before DrawThumb, since the
 * thumb reads the sizes and positions they store in fields. The label paint reads the bar edges
 * that the slider paint stored. Device flow direction swaps which end of the bar stands for
 * Minimum.
 */
using System;
using System.Globalization;
using Finetuner.Abstractions;
using Dradedor.Core.Utility.Common;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace Finetuner.Views.Statistics.SetNewGoal.ExtractedViews.Slider
{
    public partial class SliderWithTooltipView : ContentView
    {
        /// <summary>
        /// Names passed to Commit and AbortAnimation, so a release can stop a running float
        /// animation by name before the drop animation starts.
        /// </summary>
        private const string FloatAnimationIdentifier = "FloatAnimation";
        private const string DropAnimationIdentifier = "DropAnimation";
        private const string TranslationAnimationIdentifier = "TranslationAnimation";

        /// <summary>
        /// Thumb radius as a fraction of height, used both for touch mapping in view units and for
        /// drawing in pixels, so the touch bar and the drawn bar keep the same proportions.
        /// </summary>
        private const float thumbSizeInPercents = 0.2f;

        /// <summary>
        /// The last touch type, kept so DrawThumb can pick the thumb size on the next paint.
        /// </summary>
        private Finetuner.Effects.TouchActionType touchType;

        public static readonly BindableProperty IsControlEnabledProperty = BindableProperty.Create(
            nameof(IsControlEnabled),
            typeof(bool),
            typeof(SliderWithTooltipView),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnIsControlEnabledPropertyChanged);

        public bool IsControlEnabled
        {
            get => (bool)GetValue(IsControlEnabledProperty);
            set => SetValue(IsControlEnabledProperty, value);
        }

        /// <summary>
        /// TwoWay, so a value set from a touch flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value),
            typeof(double),
            typeof(SliderWithTooltipView),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnValuePropertyChanged);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(
            nameof(Maximum),
            typeof(double),
            typeof(SliderWithTooltipView),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnMaximumPropertyChanged);

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(
            nameof(Minimum),
            typeof(double),
            typeof(SliderWithTooltipView),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnMinimumPropertyChanged);

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        /// <summary>
        /// Geometry in canvas pixels, set by SetupConstants and DrawSlider during each slider paint
        /// and read afterwards by DrawThumb and DrawMaxMinText.
        /// </summary>
        private float sliderHeight;
        private float sliderVerticalLinesWidth;
        private float selectedThumbThickness;
        private float thumbSize;

        private float progressBarYPosition;
        private float barLeftPositionInSkiaMeasures;
        private float barRightPositionInSkiaMeasures;

        private float sliderPositionInSkiaMeasures;

        /// <summary>
        /// Float, so dividing by it in DrawVerticalLinesOnSlider gives a fractional spacing instead
        /// of integer division.
        /// </summary>
        private const float numberOfVerticalLines = 17;
        private const float textSizeInProgressWidhtPercentage = 0.06f;

        public SliderWithTooltipView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the named canvases exist and are invalidated.
            TriggerRedrawing();
        }

        private void HandleTouchAction(object sender, Finetuner.Effects.TouchActionEventArgs args)
        {
            // A disabled control ignores touches, and OnIsControlEnabledPropertyChanged shows the
            // overlay instead.
            if (!IsControlEnabled)
            {
                return;
            }

            // Repeats the bar padding that DrawSlider uses, in view units: with a 300 by 50 slider
            // the thumb is 10, the padding 20 and the touchable bar 20 to 280.
            var thumbSizeInViewMeasures = slider.Height * thumbSizeInPercents;
            var thumbSizeWithPadding = 2 * thumbSizeInViewMeasures;
            var barViewLeft = thumbSizeWithPadding;
            var barViewRight = slider.Width - thumbSizeWithPadding;

            touchType = args.Type;

            // Clamp is given the bar edges as limits, so the position that goes on to be mapped is
            // bounded by the bar ends, not by the raw touch.
            var absoluteClampedTouchPosition = args.Location.X.Clamp(barViewLeft, barViewRight);

            // Left to right, the left edge maps to Minimum. Right to left, the edges swap. With
            // Minimum 0, Maximum 100 and a bar from 20 to 280, a touch at 150 gives 50.
            var toolTipValueBasedOnTouchPosition = MapValueFromOneRangeToAnother(
                absoluteClampedTouchPosition,
                IsLeftFlow ? barViewLeft : barViewRight,
                IsLeftFlow ? barViewRight : barViewLeft,
                Minimum,
                Maximum);

            // Setting Value raises OnValuePropertyChanged, which repaints only when the value
            // really changed. The redraw at the end of this method still covers a thumb size
            // change.
            Value = toolTipValueBasedOnTouchPosition;

            UpdateToolTipPositionAndValue(absoluteClampedTouchPosition);

            tooltip.IsVisible = true;

            // Press or enter grows the tooltip from scale 0 to 1 over 250 ms, lifting it by its
            // own height times the scale.
            if (touchType == Finetuner.Effects.TouchActionType.Pressed || touchType == Finetuner.Effects.TouchActionType.Entered)
            {
                var floatAnimation = new Animation();

                floatAnimation.Add(
                    0.0,
                    1.0,
                    new Animation(
                        s =>
                        {
                            tooltip.Scale = s;
                            tooltip.TranslationY = -(tooltip.Height * s);
                        }));

                floatAnimation.Commit(tooltip, FloatAnimationIdentifier, length: 250);
            }
            else if (touchType == Finetuner.Effects.TouchActionType.Released
                || touchType == Finetuner.Effects.TouchActionType.Exited
                || touchType == Finetuner.Effects.TouchActionType.Cancelled)
            {
                // The float animation is stopped first, and the drop starts from the current
                // Scale, so a release in mid-float shrinks from where the tooltip is.
                tooltip.AbortAnimation(FloatAnimationIdentifier);

                var dropAnimation = new Animation();

                dropAnimation.Add(
                    0.0,
                    1.0,
                    new Animation(
                        s =>
                        {
                            tooltip.Scale = s;
                            tooltip.TranslationY = -(tooltip.Height * s);
                            },
                        start: tooltip.Scale,
                        end: 0.0));

                dropAnimation.Commit(tooltip, DropAnimationIdentifier, length: 250);
            }

            TriggerRedrawing();
        }

        private void UpdateToolTipPositionAndValue(double touchPosition)
        {
            // Rounds Value to the nearest half: 3.26 times 2 is 6.52, which rounds to 7, and 7
            // divided by 2 gives 3.5.
            var unroundedToolTipValue = Math.Round(this.Value * 2, MidpointRounding.AwayFromZero) / 2;

            // The offset is measured from the slider's horizontal centre: on a 300 wide slider a
            // touch at 280 gives 130.
            var widthOffset = touchPosition - slider.Width / 2;
            tooltip.TranslationX = widthOffset;
            // ToString takes the current culture, so the decimal separator follows the device
            // settings.
            tooltip.Text = Math.Round(unroundedToolTipValue, 1).ToString();
        }

        /// <summary>
        /// Paints the end labels on their own canvas, using bar positions from the slider canvas's
        /// last paint.
        /// </summary>
        void Handle_MaxMin_Paint(object sender, SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            var canvas = e.Surface.Canvas;

            canvas.Clear();

            DrawMaxMinText(canvas, info);
        }

        void Handle_Slider_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            var canvas = e.Surface.Canvas;

            canvas.Clear();

            // Must run before DrawSlider and DrawThumb, which read sliderHeight, thumbSize and
            // selectedThumbThickness.
            SetupConstants(info);

            DrawSlider(canvas, info);

            DrawThumb(canvas);
        }

        /// <summary>
        /// With a 1000 by 100 canvas, thumbSize is 20 and the padding is 40. The bar then runs from
        /// 40 to 960 at height 60, and 920 is passed on as its length.
        /// </summary>
        private void DrawSlider(SKCanvas canvas, SKImageInfo info)
        {
            var progressBarXPadding = 2 * thumbSize;

            var totalLengthOfBar = info.Width - 2 * progressBarXPadding;

            progressBarYPosition = info.Height - 2 * thumbSize;

            barLeftPositionInSkiaMeasures = progressBarXPadding;
            barRightPositionInSkiaMeasures = info.Width - progressBarXPadding;

            // The reverse of the touch mapping: Value goes to a pixel X, with Minimum at the left
            // edge when the flow is left to right and at the right edge otherwise.
            sliderPositionInSkiaMeasures = (float)MapValueFromOneRangeToAnother(
                Value,
                IsLeftFlow ? Minimum : Maximum,
                IsLeftFlow ? Maximum : Minimum,
                barLeftPositionInSkiaMeasures,
                barRightPositionInSkiaMeasures);

            canvas.DrawLine(
                barLeftPositionInSkiaMeasures,
                progressBarYPosition,
                barRightPositionInSkiaMeasures,
                progressBarYPosition,
                new SKPaint
                {
                    Color = ((Color)Application.Current.Resources["LightGrayColor"]).ToSKColor(),
                    StrokeCap = SKStrokeCap.Round,
                    IsAntialias = true,
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = sliderHeight
                });

            // The red filled part runs from the Minimum end of the bar to the thumb, so it grows
            // from the right when the flow is right to left.
            canvas.DrawLine(
                IsLeftFlow ? barLeftPositionInSkiaMeasures : barRightPositionInSkiaMeasures,
                progressBarYPosition,
                sliderPositionInSkiaMeasures,
                progressBarYPosition,
                new SKPaint
                {
                    Color = ((Color)Application.Current.Resources["RedButtonColor"]).ToSKColor(),
                    StrokeCap = SKStrokeCap.Round,
                    IsAntialias = true,
                    Style = SKPaintStyle.Fill,
                    StrokeWidth = sliderHeight
                });

            DrawVerticalLinesOnSlider(canvas, totalLengthOfBar);
        }

        private void DrawVerticalLinesOnSlider(SKCanvas canvas, float totalLengthOfBar)
        {
            // The ticks span the stroke thickness of the bar, centred on its line.
            var lineYTop = progressBarYPosition - sliderHeight / 2;

            var lineYBottom = progressBarYPosition + sliderHeight / 2;

            // Adds sliderHeight because the round caps stick out half a stroke at each end: 920
            // plus 10 gives 930, and 17 gaps of about 54.7 each.
            var lengthOfBar = sliderHeight + totalLengthOfBar;
            var distanceBetweenEveryLine = lengthOfBar / numberOfVerticalLines;

            var halfSliderHeight = sliderHeight / 2;

            // Starts one gap in from the outer edge of the left cap, about 89.7 in the example, so
            // the loop draws 16 interior ticks and none on the caps.
            var someStep = barLeftPositionInSkiaMeasures - halfSliderHeight + distanceBetweenEveryLine;
            for (var i = 0; i < numberOfVerticalLines - 1; i += 1)
            {
                // Ticks left of the thumb sit on red when the flow is left to right and are drawn
                // white. The colours swap right to left, where red lies right of the thumb.
                canvas.DrawLine(
                    someStep,
                    lineYTop,
                    someStep,
                    lineYBottom,
                    someStep < sliderPositionInSkiaMeasures
                    ? new SKPaint
                    {
                        Color = ((Color)Application.Current.Resources[IsLeftFlow ? "WhiteColor" : "GreyButtonColor"]).ToSKColor(),
                        IsAntialias = true,
                        Style = SKPaintStyle.Stroke,
                        StrokeWidth = sliderVerticalLinesWidth
                    }
                    : new SKPaint
                    {
                        Color = ((Color)Application.Current.Resources[IsLeftFlow ? "GreyButtonColor" : "WhiteColor"]).ToSKColor(),
                        IsAntialias = true,
                        Style = SKPaintStyle.Stroke,
                        StrokeWidth = sliderVerticalLinesWidth
                    });

                someStep += distanceBetweenEveryLine;
            }
        }

        private void DrawThumb(SKCanvas canvas)
        {
            // Full size only while pressed or moving. Every other last touch type, and the initial
            // default, draws the thumb at 80 percent.
            var thumbSizeToUse = touchType == Finetuner.Effects.TouchActionType.Pressed || touchType == Finetuner.Effects.TouchActionType.Moved ? thumbSize : thumbSize * 0.8f;

            // Outline of thumb
            canvas.DrawCircle(
                sliderPositionInSkiaMeasures,
                progressBarYPosition,
                thumbSizeToUse,
                new SKPaint
                {
                    Color = ((Color)Application.Current.Resources["RedButtonColor"]).ToSKColor(),
                    IsAntialias = true,
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = selectedThumbThickness
                });

            // Middle section of thumb - white part
            canvas.DrawCircle(
                sliderPositionInSkiaMeasures,
                progressBarYPosition,
                thumbSizeToUse * 0.7f,
                new SKPaint
                {
                    Color = ((Color)Application.Current.Resources["WhiteColor"]).ToSKColor(),
                    IsAntialias = true,
                    Style = SKPaintStyle.Fill,
                    StrokeWidth = 0,
                    BlendMode = SKBlendMode.Src // Will clear intersecting part of thumb outline
                });
        }

        private void DrawMaxMinText(SKCanvas canvas, SKImageInfo info)
        {
            // Below 0.5 the labels are not drawn, and the canvas keeps only the Clear from
            // Handle_MaxMin_Paint.
            if (Maximum < 0.5)
            {
                return;
            }

            // The typeface comes from the platform IFontLoader and is disposed when the using
            // block ends, after both labels are drawn.
            using (var typeFace = DependencyService.Get<IFontLoader>().LoadAsSkiaFont("OpenSans-Regular.ttf"))
            {
                // We measure a sample value so we can find out how large is a amount of characters we want to use.
                // We want to fit it in a certain part of entire bar maxWidth.
                var textMeasure = $"0{NumberFormatInfo.CurrentInfo.NumberDecimalSeparator}0";
                var textMinValue = $"{Math.Round(this.Minimum, 1)}";

                var paint = new SKPaint
                {
                    Color = ((Color)Application.Current.Resources["MediumGrayTextColor"]).ToSKColor(),
                    Typeface = typeFace,
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true
                };

                var textMeasureWidth = paint.MeasureText(textMeasure);
                var textSizeInWidthPercents = info.Width * textSizeInProgressWidhtPercentage;

                // Scales the paint's starting TextSize so the sample fills 6 percent of the width.
                // At width 1000 the target is 60, and a sample measuring 20 at size 12 gives 60
                // times 12 divided by 20, which is 36.
                var textSize = textSizeInWidthPercents * paint.TextSize / textMeasureWidth;

                var textColor = ((Color)Application.Current.Resources["MediumGrayTextColor"]).ToSKColor();

                // Left aligned at the outer edge of the left cap, and raised above the bar by half
                // a stroke plus a thumb radius.
                canvas.DrawText(
                    $"{(IsLeftFlow ? Minimum : Maximum)}",
                    barLeftPositionInSkiaMeasures - sliderHeight / 2,
                    (float)(progressBarYPosition - sliderHeight / 2 - thumbSize),
                    new SKPaint
                    {
                        Style = SKPaintStyle.Fill,
                        IsAntialias = true,
                        Color = textColor,
                        TextAlign = SKTextAlign.Left,
                        TextSize = textSize,
                        Typeface = typeFace
                    });

                // Right aligned at the outer edge of the right cap, so the two labels frame the
                // full drawn bar.
                canvas.DrawText(
                    $"{(IsLeftFlow ? Maximum : Minimum)}",
                    barRightPositionInSkiaMeasures + sliderHeight / 2,
                    (float)(progressBarYPosition - sliderHeight / 2 - thumbSize),
                    new SKPaint
                    {
                        Style = SKPaintStyle.Fill,
                        IsAntialias = true,
                        Color = textColor,
                        TextAlign = SKTextAlign.Right,
                        TextSize = textSize,
                        Typeface = typeFace
                    });
            }
        }

        private void TriggerRedrawing()
        {
            // slider is null until InitializeComponent has created the named views, so earlier
            // calls do nothing.
            if (slider != null)
            {
                slider.InvalidateSurface();
                sliderMaxMinText.InvalidateSurface();
            }
        }

        private void SetupConstants(SKImageInfo info)
        {
            // All sizes scale with canvas height: at 100 pixels the bar stroke is 10, ticks 1,
            // thumb radius 20 and ring stroke 10.
            sliderHeight = info.Height * 0.1f;
            sliderVerticalLinesWidth = sliderHeight * 0.1f;
            thumbSize = info.Height * thumbSizeInPercents;
            selectedThumbThickness = thumbSize * 0.5f;
        }

        /// <summary>
        /// Linear interpolation between ranges: 150 in 50 to 250 mapped onto 0 to 100 gives 0 plus
        /// 100 times 100 divided by 200, which is 50. Either range may run backwards to mirror the
        /// direction.
        /// </summary>
        private double MapValueFromOneRangeToAnother(
            double sourceRangeValue,
            double sourceRangeLeft,
            double sourceRangeRight,
            double destinationRangeLeft,
            double destinationRangeRight)
        {
            var mul = (sourceRangeValue - sourceRangeLeft) * (destinationRangeRight - destinationRangeLeft);
            var sourceryRange = sourceRangeRight - sourceRangeLeft;

            var result = destinationRangeLeft + mul / sourceryRange;

            // NaN comes from 0 divided by 0, for example when Minimum equals Maximum and the value
            // equals both. The result then falls back to the left end of the destination when the
            // flow is left to right, and to the right end otherwise.
            if (double.IsNaN(result))
            {
                return IsLeftFlow ? destinationRangeLeft : destinationRangeRight;
            }

            return result;
        }

        private static void OnIsControlEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as SliderWithTooltipView;
            // The overlay is shown exactly while the control is disabled.
            control.overlayView.IsVisible = !(bool)newValue;
        }

        private static void OnValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWihtTooltip = bindable as SliderWithTooltipView;

            sliderWihtTooltip.TriggerRedrawing();
        }

        /// <summary>
        /// Both canvases use the limits: the labels print them, and the slider maps Value through
        /// them.
        /// </summary>
        private static void OnMaximumPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWihtTooltip = bindable as SliderWithTooltipView;

            // The labels, the thumb position and the red segment all depend on the limits, so
            // both canvases are redrawn.
            sliderWihtTooltip.sliderMaxMinText.InvalidateSurface();
            sliderWihtTooltip.slider.InvalidateSurface();
        }

        private static void OnMinimumPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var sliderWihtTooltip = bindable as SliderWithTooltipView;

            sliderWihtTooltip.sliderMaxMinText.InvalidateSurface();
            sliderWihtTooltip.slider.InvalidateSurface();
        }

        /// <summary>
        /// Reads the device-wide flow direction, not this view's own FlowDirection.
        /// </summary>
        private bool IsLeftFlow => Device.FlowDirection == FlowDirection.LeftToRight;
    }
}
