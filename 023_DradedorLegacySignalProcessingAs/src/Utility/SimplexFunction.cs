/*
 * Minimizes a caller-supplied function of a point with a Nelder–Mead simplex search. FindMinimum
 * builds or repairs a simplex of dimensions + 1 vertices and keeps its parallel Points and Values
 * lists sorted ascending by value. Each iteration replaces the worst vertex with a reflected,
 * expanded or contracted point, or shrinks the whole simplex toward the best vertex. The loop
 * stops at the iteration limit or when the centroid barely moves, and returns the lowest-valued
 * vertex. FindMinimumNelderMead instead adapts the function and hands the search to
 * NelderMead.FindMinimum.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    public class SimplexFunction
    {
        #region Defaults
        private const double defaultCoord = 0;
        private const double defaultsimplexEdgeLength = 20;
        /// <summary>
        /// With these coefficients a reflected point lies as far beyond the centroid as the worst
        /// vertex lies before it, and an expanded point lies twice that far. A contracted point
        /// sits halfway between the centroid and the worst vertex, and a shrunken vertex sits
        /// halfway to the best one.
        /// </summary>
        private const double reflectionCoefficient = 1;
        private const double expansionCoefficient = 1;
        private const double contractionCoefficient = 0.5;
        private const double shrinkCoefficient = 0.5;
        private const double defaultTolerance = 0.2;
        private const int defaultMaximumNumberOfIterations = 50;
        #endregion

        #region Minimizer

        public static Point FindMinimumNelderMead(Function f, int dimensions, int iterations = 50, Point initialVertex = null, double tolerance = 0.2, Simplex simplex = null, double simplexEdgeLength = 20)
        {
            // Adapts f so that it can be called with a bare coordinate list, by wrapping that list
            // in a new Point on each call.
            var function = new Functional(coordsList => f(new SimplexFunction.Point(coordsList)));
            return NelderMead.FindMinimum(function, initialVertex, tolerance, (List<List<double>>)null, iterations);
        }
        public static Point FindMinimum(Function f, int dimensions, int iterations = 50, Point initialVertex = null, double tolerance = 0.2, Simplex simplex = null, double simplexEdgeLength = 20)
        {
            var sw = new Stopwatch();
            sw.Start();

            // A missing or empty start vertex becomes the origin. An empty Coords list supplied by
            // the caller is filled in place, so the caller's Point is changed.
            if (initialVertex == null)
            {
                initialVertex = new Point(new List<double>(dimensions));
            }
            if (initialVertex.Coords.Count == 0)
            {
                for (int i = 0; i < dimensions; i++) initialVertex.Coords.Add(defaultCoord);
            }
            if (simplex == null)
                simplex = new Simplex();
            // A Points list of the wrong size is discarded and rebuilt from initialVertex. A
            // caller list of exactly dimensions + 1 vertices is kept as the starting simplex.
            if (simplex.Points == null || (simplex.Points.Count != 0 && simplex.Points.Count != dimensions + 1))
                simplex.Points = new List<Point>(dimensions + 1);
            if (simplex.Points.Count == 0)
                simplex.Points = CreateSimplex(dimensions, initialVertex, simplexEdgeLength);
            // Values must line up index by index with Points, so an empty list is computed from
            // the current points.
            if (simplex.Values == null ||(simplex.Values.Count != 0 && simplex.Values.Count != dimensions + 1))
                simplex.Values = new List<double>(dimensions + 1);
            if (simplex.Values.Count == 0)
                CalculateSimplexValues(f, simplex);



            // The loop depends on ascending order: index 0 holds the best vertex, the last index
            // the worst, and Count - 2 the second worst.
            OrderSimplex(simplex);
            // Starts empty so that the first pass skips the convergence test, which needs a
            // previous centroid.
            Point centroid = new Point(new List<double>(dimensions + 1));

            int i2 = 0;
            for (int i = 0; i < iterations; i++)
            {
                i2++;

                Point newCentroid = GetCentroid(simplex);
                //Have we reached a sufficiently good  solution already ?
                if (centroid.Coords.Count != 0)
                {
                    // Mean absolute per-coordinate shift of the centroid. For example, a move from
                    // (1, 2) to (1.1, 2.1) gives 0.2 / 2 = 0.1, which is below the default 0.2, so
                    // the search stops.
                    double optimalCoordsDistance = 0;
                    for (int j = 0; j < dimensions; j++)
                        optimalCoordsDistance += Math.Abs(centroid.Coords.ElementAt(j) - newCentroid.Coords.ElementAt(j));
                    if (optimalCoordsDistance / dimensions < tolerance)
                    {
                        break;
                    }
                }
                centroid = newCentroid;
                var reflectedPoint = Reflection(simplex, centroid);
                var reflectedPointValue = f(reflectedPoint);

                // A reflected value between the best and the second worst replaces the worst
                // vertex at its sorted position.
                if (simplex.Values.First() <= reflectedPointValue && reflectedPointValue <= simplex.Values.ElementAt(simplex.Values.Count - 2))
                {
                    AddNewElement(simplex, reflectedPoint, reflectedPointValue);
                }
                else if (reflectedPointValue < simplex.Values.First())
                {
                    // When the reflection beats the best vertex, the search tries going twice as
                    // far and keeps whichever of the two points scores lower.
                    Point expandedPoint = Expansion(simplex, centroid, reflectedPoint);
                    if (f(expandedPoint) < reflectedPointValue)
                    {
                        // The kept value is below the current best, so dropping the worst vertex
                        // and inserting at index 0 preserves the order without a search.
                        simplex.Points.RemoveAt(simplex.Points.Count - 1);
                        simplex.Values.RemoveAt(simplex.Values.Count - 1);
                        simplex.Points.Insert(0, expandedPoint);
                        simplex.Values.Insert(0, f(expandedPoint));
                    }
                    else
                    {
                        simplex.Points.RemoveAt(simplex.Points.Count - 1);
                        simplex.Values.RemoveAt(simplex.Values.Count - 1);
                        simplex.Points.Insert(0, reflectedPoint);
                        simplex.Values.Insert(0, reflectedPointValue);
                    }
                }
                else if (reflectedPointValue > simplex.Values.ElementAt(simplex.Values.Count - 2))
                {
                    // This branch runs whenever the reflected value exceeds the second worst,
                    // including when it also exceeds the worst. The contracted point is built from
                    // the worst vertex, not from the reflected one.
                    Point contractedPoint = Contraction(simplex, centroid);
                    if (f(contractedPoint) < simplex.Values.Last())
                        AddNewElement(simplex, contractedPoint, f(contractedPoint));
                    else
                    {
                        // Shrink returns a new, unsorted Simplex, so the result must be reassigned
                        // and reordered before the next centroid is taken.
                        simplex = Shrink(simplex, f);
                        OrderSimplex(simplex);
                    }
                }
            }
            sw.Stop();
            // Because of the ordering invariant, the first vertex has the lowest value found.
            return simplex.Points.First();
        }

        /// <summary>
        /// Each extra vertex copies the initial vertex and scales one coordinate by (1 +
        /// 1/stepSize). With stepSize 20 and coordinate 5, that coordinate becomes 5.25. A
        /// coordinate of zero becomes 1/stepSize, so a start at the origin still gives distinct
        /// vertices.
        /// </summary>
        private static List<Point> CreateSimplex(int dimensions, Point initialVertex, double stepSize)
        {
            var simplex = new List<Point>(dimensions + 1);
            if (initialVertex == null)
            {
                initialVertex = new Point(new List<double>(dimensions));
            }
            if (initialVertex.Coords.Count == 0)
            {
                for (int i = 0; i < dimensions; i++) initialVertex.Coords.Add(defaultCoord);
            }

            simplex.Add(initialVertex);

            // Vertex i differs from the first vertex only in coordinate i - 1. A larger
            // simplexEdgeLength therefore gives a smaller step: with the default 20, a nonzero
            // coordinate moves by 5 percent.
            for (int i = 1; i < dimensions + 1; i++)
            {
                Point point = new Point(new List<double>(dimensions));
                for (int j = 0; j < dimensions; j++)
                {
                    if (j == i - 1)
                        point.Coords.Add(simplex.First().Coords.ElementAt(j) == 0 ? 1 / stepSize : (simplex.First().Coords.ElementAt(j)) * (1 + (1 / stepSize)));
                    else
                        point.Coords.Add(simplex.First().Coords.ElementAt(j));
                }
                simplex.Add(point);
            }
            return simplex;
        }

        /// <summary>
        /// Appends one value per point, so Values must be empty beforehand for the indices to match
        /// Points.
        /// </summary>
        private static void CalculateSimplexValues(Function f, Simplex simplex)
        {
            for (int i = 0; i < simplex.Points.Count; i++)
            {
                simplex.Values.Add(f(simplex.Points.ElementAt(i)));
            }
        }

        #endregion

        #region Complex Operations

        /// <summary>
        /// Point with an average coordinate values
        /// </summary>
        /// <param name="simplex"></param>
        /// <returns></returns>
        private static Point GetCentroid(Simplex simplex)
        {
            Point centroid = new Point(new List<double>(simplex.Points.First().Coords.Count));
            for (int i = 0; i < simplex.Points.First().Coords.Count; i++)
            {
                double centroidCoord = 0;
                for (int j = 0; j < simplex.Points.Count - 1; j++) // Must not take vertex with the highest value !
                    centroidCoord += simplex.Points.ElementAt(j).Coords.ElementAt(i);
                // Divides by Count - 1, the number of vertices summed. For sorted vertices (0,0),
                // (2,0) and (5,5), the centroid is (1,0).
                centroid.Coords.Add(centroidCoord / (simplex.Points.Count - 1));
            }

            return centroid;
        }

        private static Point Reflection(Simplex simplex, Point centroid)
        {
            Point reflectionPoint = new Point(new List<double>(simplex.Points.First().Coords.Count));
            for (int i = 0; i < simplex.Points.ElementAt(0).Coords.Count; i++)
            {
                // Mirrors the worst vertex through the centroid. A centroid of (1,0) and a worst
                // vertex of (5,5) give (-3,-5).
                var newCoord = centroid.Coords.ElementAt(i) + reflectionCoefficient * (centroid.Coords.ElementAt(i) - simplex.Points.Last().Coords.ElementAt(i));
                reflectionPoint.Coords.Add(newCoord);
            }

            return reflectionPoint;
        }

        private static Point Expansion(Simplex simplex, Point centroid, Point reflected)
        {
            Point expandedPoint = new Point(new List<double>(simplex.Points.First().Coords.Count));

            for (int i = 0; i < simplex.Points.First().Coords.Count; i++)
            {
                // Continues from the reflected point by the same offset again. A reflected point
                // of (-3,-5) and a centroid of (1,0) give (-7,-10).
                var newCoord = reflected.Coords.ElementAt(i) + expansionCoefficient * (reflected.Coords.ElementAt(i) - centroid.Coords.ElementAt(i));
                expandedPoint.Coords.Add(newCoord);
            }

            return expandedPoint;
        }

        private static Point Contraction(Simplex simplex, Point centroid)
        {
            Point contractedPoint = new Point(new List<double>(simplex.Points.First().Coords.Count));

            for (int i = 0; i < simplex.Points.First().Coords.Count; i++)
            {
                // Moves from the centroid halfway toward the worst vertex. A centroid of (1,0) and
                // a worst vertex of (5,5) give (3,2.5).
                var newCoord = centroid.Coords.ElementAt(i) + contractionCoefficient * (simplex.Points.Last().Coords.ElementAt(i) - centroid.Coords.ElementAt(i));
                contractedPoint.Coords.Add(newCoord);
            }

            return contractedPoint;
        }

        private static Simplex Shrink(Simplex simplex, Function f)
        {
            Simplex shrinkedSimplex = new Simplex();
            shrinkedSimplex.Points = new List<Point>(simplex.Points.Count);
            shrinkedSimplex.Values = new List<double>(simplex.Values.Count);

            // The best vertex and its value carry over unchanged. Every other vertex moves halfway
            // toward the best vertex and is evaluated again.
            shrinkedSimplex.Points.Add(simplex.Points.First());
            shrinkedSimplex.Values.Add(simplex.Values.First());
            for (int i = 1; i < simplex.Points.Count; i++)
            {
                Point point = new Point(new List<double>(simplex.Points.First().Coords.Count));
                for (int j = 0; j < simplex.Points.First().Coords.Count; j++)
                {
                    var newCoord = simplex.Points.First().Coords.ElementAt(j) + shrinkCoefficient * (simplex.Points.ElementAt(i).Coords.ElementAt(j) - simplex.Points.First().Coords.ElementAt(j));
                    point.Coords.Add(newCoord);
                }
                shrinkedSimplex.Points.Add(point);
                shrinkedSimplex.Values.Add(f(point));
            }
            return shrinkedSimplex;
        }
        #endregion

        #region Simplex Management

        /// <summary>
        /// The objective the search minimizes: a lower return value means a better point.
        /// </summary>
        public delegate double Function(Point point);

        private static void OrderSimplex(Simplex simplex)
        {
            var AoPoints = simplex.Points.ToArray();
            var AoValues = simplex.Values.ToArray();
            // Array.Sort with a keys array reorders the points in step with their values,
            // ascending. The lists are then replaced with new ones.
            Array.Sort(AoValues, AoPoints);

            simplex.Points = AoPoints.OfType<Point>().ToList();
            simplex.Values = AoValues.OfType<double>().ToList();
        }

        /// <summary>
        /// Requires Values to be sorted ascending. It drops the worst vertex and places the new
        /// pair so that the order still holds.
        /// </summary>
        private static void AddNewElement(Simplex simplex, Point newPoint, double newValue)
        {
            bool insertionFinished = false;
            int currentIndex = 0;
            int endIndex = simplex.Values.Count - 1;

            // A new best value goes straight to the front, and the worst vertex is removed from
            // the end.
            if (newValue < simplex.Values.First())
            {
                simplex.Points.RemoveAt(simplex.Points.Count - 1);
                simplex.Values.RemoveAt(simplex.Values.Count - 1);
                simplex.Points.Insert(0, newPoint);
                simplex.Values.Insert(0, newValue);
            }
            else if (newValue < simplex.Values.Last() && newValue > simplex.Values.ElementAt(simplex.Values.Count - 2))
            {
                simplex.Points.RemoveAt(simplex.Points.Count - 1);
                simplex.Values.RemoveAt(simplex.Values.Count - 1);
                simplex.Points.Add(newPoint);
                simplex.Values.Add(newValue);

            }
            else
            {
                // A binary search narrows the range until its ends are adjacent, then inserts at
                // endIndex. For example, values [1,3,5,9] with 4 go through mid 1 (start moves to
                // 1), then mid 2 (end moves to 2). The worst vertex is removed and 4 is inserted
                // at index 2, giving [1,3,4,5].
                while (!insertionFinished)
                {
                    if (endIndex - currentIndex < 2)
                    {
                        simplex.Points.RemoveAt(simplex.Points.Count - 1);
                        simplex.Points.Insert(endIndex, newPoint);
                        simplex.Values.RemoveAt(simplex.Values.Count - 1);
                        simplex.Values.Insert(endIndex, newValue);
                        insertionFinished = true;
                    }
                    else
                    {
                        int midindex = (currentIndex + endIndex) / 2;
                        if (newValue <= simplex.Values.ElementAt(midindex))
                            endIndex = midindex;
                        else
                            currentIndex = midindex;
                    }
                }
            }
        }
        #endregion

        #region Simplex classes

        public class Point
        {
            public Point(IEnumerable<double> coords)
            {
                // Copies the given coordinates into a new list, so later changes to the source
                // sequence do not affect this point.
                Coords = new List<double>(coords);
            }

            public List<double> Coords { get; }

            /// <summary>
            /// Formats the point as, for example, {1 | 2.5}, using invariant-culture numbers.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append("{");
                for (int i = 0; i < Coords.Count; i++)
                {
                    sb.Append(Coords[i].ToString(CultureInfo.InvariantCulture));
                    if (i < Coords.Count - 1) sb.Append(" | ");
                }
                sb.Append("}");

                return sb.ToString();
            }
        }

        public class Simplex
        {
            /// <summary>
            /// Values[i] is the function value at Points[i]. Both lists stay null until FindMinimum
            /// fills them.
            /// </summary>
            public List<Point> Points = null;
            public List<double> Values = null;

            /// <summary>
            /// Writes one vertex per line, with no trailing line break.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();
                for (int i = 0; i < Points.Count; i++)
                {
                    sb.Append(Points[i]);
                    if (i < Points.Count - 1)
                    {
                        sb.AppendLine();
                    }

                }
                return sb.ToString();
            }
        }
        #endregion
    }
}
