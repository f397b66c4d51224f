/*
 * Extension methods on Xamarin.Forms Color that swap the alpha channel or blend two colors by a
 * factor. The blend works either on the HSL components or on the RGB or RGBA channels.
 */
using Xamarin.Forms;

namespace Finetuner.Extensions
{
    public static class ColorExtensions
    {
        public static Color SetAlpha(this Color color, double alpha) => new Color(color.R, color.G, color.B, alpha);

        public static Color LinearHslInterpolation(this Color from, Color to, double factor)
        {
            // Each delta is from minus to, so from - delta * factor gives from at factor 0 and to
            // at factor 1. For example, hue 0.2 to 0.6 at 0.5 gives 0.2 - (-0.4 * 0.5) = 0.4. Hue
            // follows a straight line, and alpha is fixed at 1.
            var h = from.Hue - to.Hue;
            var s = from.Saturation - to.Saturation;
            var l = from.Luminosity - to.Luminosity;
            return Color.FromHsla(
                from.Hue - h * factor,
                from.Saturation - s * factor,
                from.Luminosity - l * factor,
                1);
        }

        public static Color LinearRgbInterpolation(this Color from, Color to, double factor) {
            var r = from.R - to.R;
            var g = from.G - to.G;
            var b = from.B - to.B;
            // Alpha is ignored on both inputs, and FromRgb builds an opaque color.
            return Color.FromRgb( from.R - r * factor,
                                   from.G - g * factor,
                                   from.B - b * factor);
        }

        public static Color LinearRgbaInterpolation(this Color from, Color to, double factor)
        {
            var r = from.R - to.R;
            var g = from.G - to.G;
            var b = from.B - to.B;
            // This is the same blend as the RGB version, except that alpha is interpolated as
            // well.
            var a = from.A - to.A;
            return Color.FromRgba(from.R - r * factor,
                                  from.G - g * factor,
                                  from.B - b * factor,
                                  from.A - a * factor);
        }
    }
}
