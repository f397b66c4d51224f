/*
 * Draws an image clipped to a diamond, a rounded square turned 45 degrees, with FillColor behind
 * the image, an optional BorderColor outline and an optional tint. Changes to the listed border,
 * fill and tint properties only invalidate the view. DrawChild then rebuilds the shape from the
 * current size and element values on each draw.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Finetuner.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Finetuner.Droid.Renderers
{
    [Preserve(AllMembers = true)]
    public class ExtendedDiamondImageRenderer : ImageRenderer
    {
        public ExtendedDiamondImageRenderer(Context context) : base(context)
        {
            // This is necessary to avoid a crash when the image is being moved
            // https://forums.xamarin.com/discussion/68952/circular-image-remnant-after-image-move
            AutoPackage = false;
        }
        public static void Init()
        {
            var now = DateTime.Now;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            // This happens only on first attachment; the software layer makes the path clipping in
            // DrawChild render in software on these API levels.
            if (e.OldElement == null && (int)Build.VERSION.SdkInt < 21) // < is the same as < Lollipop
            {
                SetLayerType(Android.Views.LayerType.Software, null);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == CircularImage.BorderColorProperty.PropertyName ||
                e.PropertyName == CircularImage.BorderThicknessProperty.PropertyName ||
                e.PropertyName == CircularImage.FillColorProperty.PropertyName ||
                e.PropertyName == CircularImage.TintColorProperty.PropertyName)
            {
                // Invalidate leads to a new DrawChild pass, which reads the changed values.
                Invalidate();
            }
        }

        protected override bool DrawChild(Canvas canvas, Android.Views.View child, long drawingTime)
        {
            try
            {
                // Centres the element within its parent layout on each draw.
                Element.HorizontalOptions = LayoutOptions.Center;
                Element.VerticalOptions = LayoutOptions.Center;

                var radius = (float)Math.Min(Width, Height);
                var innerRadius = radius / 2;
                // A square with side sqrt(2)·min/2 has a diagonal of min(Width, Height), so once
                // rotated the diamond spans exactly the shorter side. For a 200×300 view, the
                // square is about 141.4 px and is placed at (29.3, 79.3).
                var outerRadius = (float)Math.Sqrt(2) * innerRadius;

                var borderWidth = ((DiamondImage)Element).BorderThickness;
                float strokeWidth = 0;

                if (borderWidth > 0)
                {
                    var density = Context.Resources.DisplayMetrics.Density;
                    // Converts the thickness to pixels and rounds up, e.g. a thickness of 2 at
                    // density 3 gives ceil(6.5) = 7.
                    strokeWidth = (float)Math.Ceiling((borderWidth * density + 0.5f));
                }

                // The reduced radius only sets the corner rounding (radius / 4.5); the square's
                // size still comes from outerRadius.
                radius -= (strokeWidth / 2.0f);

                var scaleMatrix = new Matrix();
                var bounds = new RectF();

                var path = new Path();
                var squareBounds = new RectF(
                    (Width - outerRadius) / 2,
                    (Height - outerRadius) / 2,
                    (Width - outerRadius) / 2 + outerRadius,
                    (Height - outerRadius) / 2 + outerRadius);
                path.AddRoundRect(squareBounds, radius / 4.5f, radius / 4.5f, Path.Direction.Ccw);
                path.ComputeBounds(bounds, true);

                // Rotating about the path's own centre keeps the diamond centred in the view.
                scaleMatrix.PostRotate(45, bounds.CenterX(), bounds.CenterY());
                path.Transform(scaleMatrix);

                // The fill and the child image are drawn inside the clip. Restore removes the clip
                // before the border, so the stroke is not cut to the inside of the shape.
                canvas.Save();
                canvas.ClipPath(path);

                var solidPaint = new Paint
                {
                    AntiAlias = true,
                };
                solidPaint.SetStyle(Paint.Style.Fill);
                solidPaint.Color = ((DiamondImage)Element).FillColor.ToAndroid();

                canvas.DrawPath(path, solidPaint);

                solidPaint.Dispose();

                // The image is drawn after the fill, so it sits on top of FillColor.
                var result = base.DrawChild(canvas, child, drawingTime);

                path.Dispose();

                canvas.Restore();

                // The first path was disposed above, so an identical rotated path is rebuilt for
                // the border.
                path = new Path();
                path.AddRoundRect(squareBounds, radius / 4.5f, radius / 4.5f, Path.Direction.Ccw);
                path.Transform(scaleMatrix);
                if (strokeWidth > 0)
                {
                    var borderPaint = new Paint
                    {
                        AntiAlias = true,
                        StrokeWidth = strokeWidth,
                        Color = ((DiamondImage)Element).BorderColor.ToAndroid()
                    };

                    borderPaint.SetStyle(Paint.Style.Stroke);

                    canvas.DrawPath(path, borderPaint);

                    borderPaint.Dispose();
                }

                //Set tint
                if (((DiamondImage)Element).TintColor != Xamarin.Forms.Color.Transparent)
                {
                    // SrcIn keeps the image's alpha and replaces its colours with TintColor.
                    var colorFilter = new PorterDuffColorFilter(((DiamondImage)Element).TintColor.ToAndroid(), PorterDuff.Mode.SrcIn);
                    Control.SetColorFilter(colorFilter);
                }
                path.Dispose();

                return result;
            }
            catch (Exception ex)
            {
            }

            // This is reached only when the drawing above throws; the child is then drawn with no
            // clip, fill or border.
            return base.DrawChild(canvas, child, drawingTime);
        }
    }
}
