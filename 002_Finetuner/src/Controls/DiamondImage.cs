namespace Finetuner.Controls
{
    /// <summary>
    /// Image drawn in a diamond shape by the platform renderer (ExtendedDiamondImageRenderer).
    /// </summary>
    public class DiamondImage : CircularImage
    {
    }
}
