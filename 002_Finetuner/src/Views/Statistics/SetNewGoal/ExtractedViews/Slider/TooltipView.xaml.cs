/*
 * Shows a tooltip for a slider: the bindable Text value is copied into the label each time it
 * changes, and two SkiaSharp paint handlers draw the tooltip's background shapes. One handler
 * fills a rounded rectangle over its whole surface. The other fills a downward-pointing triangle.
 * Both clear their canvas first, fill with the application resource "TintInactiveColor", and
 * swallow any exception raised while painting.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Finetuner.Views.Statistics.SetNewGoal.ExtractedViews.Slider
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TooltipView : ContentView
    {
        /// <summary>
        /// Binds two-way by default, and every change is routed through OnTextPropertyChanged,
        /// which updates the label.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            "Text", typeof(string), typeof(TooltipView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnTextPropertyChanged);

        private static void OnTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var tView = (TooltipView)bindable;
            tView.label.Text = (string)newvalue;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public TooltipView()
        {
            InitializeComponent();
        }

        private void Rectangle_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                var info = args.Info;
                var canvas = args.Surface.Canvas;
                canvas.Clear();

                // The corner radius scales with width only, for example a width of 200 px gives a
                // 20 px radius on both axes.
                float cornerRadius = info.Width * 0.1f;
                var rect = new SKRect(0, 0, info.Width, info.Height);

                var backgroundPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TintInactiveColor"]).ToSKColor(),
                    IsAntialias = true
                };

                canvas.DrawRoundRect(rect, cornerRadius, cornerRadius, backgroundPaint);
            }
            catch (Exception)
            {
            }
        }

        private void Triangle_PaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            try
            {
                var info = args.Info;
                var canvas = args.Surface.Canvas;
                canvas.Clear();

                // Each side gives up 35% of the width, so the triangle's top edge spans the middle
                // 30%. For a width of 100, the base runs from 35 to 65 and the apex sits at 50 on
                // the bottom edge.
                var widthOffset = (float)(info.Width * 0.35);

                var firstPoint = widthOffset;
                var firstPointYCoordinate = args.Info.Rect.Top;

                var secondPoint = info.Width - widthOffset;
                var secondPointYCoordinate = args.Info.Rect.Top;

                // Width is an int, so this is integer division, and an odd width of 101 puts the
                // apex at 50.
                var thirdPoint = info.Width / 2;
                var thirdPointYCoordinate = args.Info.Rect.Bottom;

                var path = new SKPath
                {
                    FillType = SKPathFillType.Winding
                };
                path.MoveTo(firstPoint, firstPointYCoordinate);
                path.LineTo(secondPoint, secondPointYCoordinate);
                path.LineTo(thirdPoint, thirdPointYCoordinate);
                // Returns to the first point before Close, so the three edges form a closed
                // triangle that is then filled.
                path.LineTo(firstPoint, firstPointYCoordinate);
                path.Close();

                var backgroundPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["TintInactiveColor"]).ToSKColor(),
                    IsAntialias = true
                };

                canvas.DrawPath(path, backgroundPaint);
            }
            catch (Exception)
            {
            }
        }
    }
}
