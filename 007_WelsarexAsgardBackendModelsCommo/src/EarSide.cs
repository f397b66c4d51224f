namespace Welsarex.Asgard.Backend.Models.Common
{
    /// <summary>
    /// Same numbering as Dradedor.Core.CommonTypes.EarSide, which the app casts it to.
    /// </summary>
    public enum EarSide
    {
        Left,
        Right
    }
}
