/*
 * Loads a font by name as a SkiaSharp typeface for drawing.
 */
using SkiaSharp;

namespace Finetuner.Abstractions
{
    public interface IFontLoader
    {
        SKTypeface LoadAsSkiaFont(string name);
    }
}
