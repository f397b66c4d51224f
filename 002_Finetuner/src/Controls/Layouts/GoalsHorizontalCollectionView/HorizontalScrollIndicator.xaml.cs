/*
 * Draws a page indicator on a SkiaSharp canvas and asks for a repaint whenever NumberOfItems or
 * ActiveItemNumber changes. All sizes come from the canvas height. CoordinatesCalculationHelper
 * computes where each mark goes, and each mark is then stroked as a round-capped line in the
 * colour it was given. ActiveItemNumber may be fractional, so the long red mark shrinks on one
 * page and grows on the next as it moves between them.
 */
using Finetuner.Controls.Layouts.GoalsHorizontalCollectionView.Helper;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Layouts.GoalsHorizontalCollectionView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorizontalScrollIndicator : ContentView
	{
		public static readonly BindableProperty NumberOfItemsProperty = BindableProperty.Create(propertyName: "NumberOfItems",
					returnType: typeof(int),
					declaringType: typeof(HorizontalScrollIndicator),
					propertyChanged: OnNumberOfItemsPropertyChanged);

		private static void OnNumberOfItemsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var controlInstance = bindable as HorizontalScrollIndicator;			
			// Only asks canvasView to redraw; the marks themselves are worked out during painting.
			controlInstance.canvasView.InvalidateSurface();
		}

		public int NumberOfItems
		{
			get => (int)GetValue(NumberOfItemsProperty);
			set => SetValue(NumberOfItemsProperty, value);
		}

		public static readonly BindableProperty ActiveItemNumberProperty = BindableProperty.Create(propertyName: "ActiveItemNumber",
			   returnType: typeof(double),
			   declaringType: typeof(HorizontalScrollIndicator),
			   propertyChanged: OnActiveItemNumberPropertyChanged);

		private static void OnActiveItemNumberPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var controlInstance = bindable as HorizontalScrollIndicator;
			controlInstance.canvasView.InvalidateSurface();
		}

		public double ActiveItemNumber
		{
			get => (double)GetValue(ActiveItemNumberProperty);
			set => SetValue(ActiveItemNumberProperty, value);
		}

		public HorizontalScrollIndicator()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Recomputes every mark from scratch on each paint, so no layout state is kept between
		/// frames.
		/// </summary>
		private void DrawPageIndicator(object sender, SKPaintSurfaceEventArgs args)
		{
			// Height is an int, so these are whole pixels. For height 48: stroke 16, spacing 32,
			// active 96; inactive marks have no length, so their round caps draw dots.
			var φ = args.Info.Height / 3;
			var spacing = φ * 2;
			var lengthOfInactive = (float)0;
			var lengthOfActive = spacing * 3;

			// Integer division puts the line on the vertical centre, rounded down.
			var yPosition = args.Info.Height / 2;

			var canvas = args.Surface.Canvas;
			// Wipes the surface to transparent so only this frame's marks are visible.
			canvas.Clear();

			// The red colour here is replaced by each section's own colour below.
			var strokePainter = new SKPaint
			{
				IsAntialias = true,
				Color = SKColors.Red,
				Style = SKPaintStyle.Stroke,
				StrokeCap = SKStrokeCap.Round,
				StrokeWidth = φ
			};

            // φ is passed as indicatorHeight. Example: height 48, 3 items and width 400 give 96 +
            // 96 + 48 = 240 of content, so drawing starts at x 80.
            var locations = CoordinatesCalculationHelper.GetLocations((float) ActiveItemNumber, 
				                                                       NumberOfItems, 
				                                                       spacing, 
				                                                       lengthOfInactive, 
				                                                       lengthOfActive, 
				                                                       yPosition,
				                                                       φ, 
				                                                       args.Info.Width, 
				                                                       SKColors.Red, 
				                                                       SKColors.LightGray);

			foreach (var section in locations)
			{
				strokePainter.Color = section.color;
                // DrawLine runs from the start point to the end point; a zero-length section draws
                // as a round dot.
                canvas.DrawLine(section.position, section.length, strokePainter);
            }
		}
	}
}
