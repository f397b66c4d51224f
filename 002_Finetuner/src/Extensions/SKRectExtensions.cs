/*
 * Ratio of the rectangle's pixel width to a given width; for example, 1080 over 360 gives 3.
 */
using SkiaSharp;

namespace Finetuner.Extensions
{
    public static class SKRectExtensions
    {
        public static float GetScaleToRawPixels(this SKRectI rect, double width) => rect.Width / (float)width;
    }
}
