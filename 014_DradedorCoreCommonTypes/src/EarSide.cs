/*
 * Ear sides; EitherOrLeft has Left's value, so the two cannot be told apart.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum EarSide
    {
        Left,
        Right,
        EitherOrLeft = Left,
    }
}
