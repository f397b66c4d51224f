/*
 * Immutable pair of double coordinates; with no equality override, two Points compare by
 * reference.
 */
namespace Dradedor.Core.CommonTypes
{
    public class Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }
}
