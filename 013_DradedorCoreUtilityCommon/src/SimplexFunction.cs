using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Dradedor.Core.Utility.Common
{
	/// <summary>
	/// Class containing utilities for simplex multidimensional functions using Nelder-Mead / downhill simplex method.
	/// </summary>
	public class SimplexFunction
	{
		#region Static service methods

		private const double defaultCoord = 0;
		private const double defaultsimplexEdgeLength = 20;
		private const double reflectionCoefficient = 1.0;
		private const double expansionCoefficient = 1.0;
		private const double contractionCoefficient = 0.5;
		private const double shrinkCoefficient = 0.5;
		private const double defaultTolerance = 0.2;
		private const int defaultMaximumNumberOfIterations = 50;



		/// <summary>
		/// Find minimum value of function. Deep copy <b>initialVertex</b> and <b>simplex</b> if you run this in loop, so after first step they aren't changed accidentally.
		/// </summary>
		/// <param name="f">Function in multidimensional space.</param>
		/// <param name="dimensions">Number of dimensions of function.</param>
		/// <param name="iterations">Maximum number of iterations. Increase it for more accurate result.</param>
		/// <param name="initialVertex">Initial vertex. Where will be first simplex generated.</param>
		/// <param name="tolerance">Average value of (|x<sup>current</sup>| - |x<sup>centroid</sup>)| on each axis. If this value is lower than tolerance, new iteration of loop ends.</param>
		/// <param name="simplex">If reference is null, then will be generated new simplex</param>
		/// <param name="simplexEdgeLength">Edge length of simplex polytope.</param>
		/// <returns>Estimated Vertex at point of minimum value of function.</returns>
		public static Point FindMinimumNelderMead(Function f, int dimensions, int iterations = defaultMaximumNumberOfIterations, Point initialVertex = new Point(), double tolerance = defaultTolerance, Simplex simplex = null, double simplexEdgeLength = defaultsimplexEdgeLength)
		{
			// Wraps f so the delegate NelderMead.FindMinimum takes can be fed a plain list of
			// coordinates.
			Functional functional = new Functional((List<double> coordsList) =>
			{
				return f(new Point() { Coords = coordsList });
			});

			// The caller's tolerance and iterations are passed on, and null in place of simplex;
			// the dimensions and simplexEdgeLength arguments are not used.
			return NelderMead.FindMinimum(functional, initialVertex, tolerance, null, iterations);
		}
		
		/// <summary>
		/// Find minimum value of function. Deep copy <b>initialVertex</b> and <b>simplex</b> if you run this in loop, so after first step they aren't changed accidentally.
		/// </summary>
		/// <param name="f">Function in multidimensional space.</param>
		/// <param name="dimensions">Number of dimensions of function.</param>
		/// <param name="iterations">Maximum number of iterations. Increase it for more accurate result.</param>
		/// <param name="initialVertex">Initial vertex. Where will be first simplex generated.</param>
		/// <param name="tolerance">Average value of (|x<sup>current</sup>| - |x<sup>centroid</sup>)| on each axis. If this value is lower than tolerance, new iteration of loop ends.</param>
		/// <param name="simplex">If reference is null, then will be generated new simplex</param>
		/// <param name="simplexEdgeLength">Edge length of simplex polytope.</param>
		/// <returns>Estimated Vertex at point of minimum value of function.</returns>
		public static Point FindMinimum(Function f, int dimensions, int iterations = defaultMaximumNumberOfIterations, Point initialVertex = new Point(), double tolerance = defaultTolerance, Simplex simplex = null, double simplexEdgeLength = defaultsimplexEdgeLength)
		{
			Stopwatch sw = new Stopwatch();
			sw.Start();
			//If there is not specific intial vertex, then initial vertex is generated as vertex with zero coordinates
			if (initialVertex.Coords == null)
			{
				// A null coordinate list is replaced inside the caller's Point too, since the
				// struct copy shares the same List reference.
				initialVertex.Coords = new List<double>(dimensions);
			}
			// Coordinates are added only when the list is empty; a list of the wrong length is
			// used as it is.
			if (initialVertex.Coords.Count == 0)
			{
				for (int i = 0; i < dimensions; i++)
				{
					initialVertex.Coords.Add(defaultCoord);
				}
			}

			//If simplex isn't specified, new created simplex is used
			if (simplex == null)
			{
				simplex = new Simplex();
			}
			// A points list whose length is neither zero nor dimensions + 1 is thrown away, so a
			// fresh simplex gets built below.
			if (simplex.Points == null || simplex.Points.Count != 0 && simplex.Points.Count != (dimensions + 1))
			{
				simplex.Points = new List<Point>((dimensions + 1));
			}
			if (simplex.Points.Count == 0)
			{
				simplex.Points = CreateSimplex(dimensions, initialVertex, simplexEdgeLength);
			}
			// Values are reset on the same rule as Points, but on their own; a caller simplex with
			// points and no values gets the values computed again.
			if (simplex.Values == null || simplex.Values.Count != 0 && simplex.Values.Count != (dimensions + 1))
			{
				simplex.Values = new List<double>((dimensions + 1));
			}
			if (simplex.Values.Count == 0)
			{
				CalculateSimplexValues(f, simplex);
			}

			//Order points in simplex if they are not ordered
			OrderSimplex(simplex);

			Point previousCentroid = new Point();
			// An empty previous centroid skips the convergence test on the first pass, since there
			// is nothing to compare against yet.
			previousCentroid.Coords = new List<double>(dimensions + 1);

			int iter = 0;
			//Main loop
			for (int i = 0; i < iterations; i++)
			{
				iter++;
				Point centroid = GetCentroid(simplex);

				//If difference between current centroid and previouscentroid is lower than tolerance, then end of calculation
				if (previousCentroid.Coords.Count != 0)
				{
					double currentCoordsDifference = 0;
					for (int j = 0; j < dimensions; j++)
					{
						currentCoordsDifference += Math.Abs(previousCentroid.Coords.ElementAt(j) - centroid.Coords.ElementAt(j));
					}
					// Mean absolute shift of the centroid per axis; for example shifts of 0.1 and
					// 0.2 in two dimensions give 0.15, which is below the default 0.2 and stops
					// the loop.
					if ((currentCoordsDifference / dimensions) < tolerance)
					{
						break;
					}
				}
				previousCentroid = centroid;

				Point reflected = Reflection(simplex, previousCentroid);
				double newVal = f(reflected);

				//Check if newly reflected point isn't worse than best but better than second worst
				if (simplex.Values.First() <= newVal && newVal <= simplex.Values.ElementAt(simplex.Values.Count - 2))
				{
					AddNewElement(simplex, reflected, newVal);
				}
				//Check if newly reflected point is better than any vertex in simplex
				else if (newVal < simplex.Values.First())
				{
					Point expanded = Expansion(simplex, previousCentroid, reflected);

					//If expanded point is better than reflected, delete worst vertex and insert expanded in simplex.
					//If expanded isnt't better then insert reflected in simplex
					if (f(expanded) < newVal)
					{
						// Expanded beats reflected, which beats the best, so it goes to the front
						// and the list stays sorted.
						simplex.Points.RemoveAt(simplex.Points.Count - 1);
                        simplex.Values.RemoveAt(simplex.Values.Count - 1);
                        simplex.Points.Insert(0, expanded);
                        simplex.Values.Insert(0, f(expanded));
					}
					else
                    {
						simplex.Points.RemoveAt(simplex.Points.Count - 1);
						simplex.Values.RemoveAt(simplex.Values.Count - 1);
						simplex.Points.Insert(0, reflected);
                        simplex.Values.Insert(0, newVal);
					}
				}
				//Check if newly reflected point is worse than second worst point
				else if (newVal > simplex.Values.ElementAt(simplex.Values.Count - 2))
				{
					//Try to contract simplex. And if contracted is worse than worst vertex in current simplex, then shrink whole simplex 
					Point contracted = Contraction(simplex, centroid);
					// f is evaluated up to three times on the same contracted point; a costly or
					// non-deterministic f pays for or feels each call.
					if (f(contracted) < simplex.Values.Last())
					{
                        AddNewElement(simplex, contracted, f(contracted));
					}
					else
					{
						// Shrink returns a new Simplex, so from here on a simplex passed in by the
						// caller is no longer updated.
						simplex = Shrink(simplex, f);
						OrderSimplex(simplex);
					}
				}
			}

			sw.Stop();

			// Index 0 holds the lowest value seen, because the list is kept sorted.
			return simplex.Points.First();
		}

		/// <summary>
		/// Create <b>simplex</b> for Nelder-Mead algorithm. <b>initialVertex</b> must be molded with dimensions.
		/// </summary>
		/// <param name="dimensions">Dimensions of function.</param>
		/// <param name="initialVertex"><b>Vertex</b> from which will be created new simplex.</param>
		/// <param name="stepSize">Step size used to offset the coordinates of the new vertexes.</param>
		/// <returns>New <b>List</b> of vertexes for Nelder-Mead algorithm.</returns>
		private static List<Point> CreateSimplex(int dimensions, Point initialVertex, double stepSize)
		{
			List<Point> simplexArray = new List<Point>((dimensions) + 1);

			if (initialVertex.Coords == null)
			{
				initialVertex.Coords = new List<double>(dimensions);
			}
			if (initialVertex.Coords.Count == 0)
			{
				for (int i = 0; i < dimensions; i++)
				{
					initialVertex.Coords.Add(defaultCoord);
				}
			}

			// The caller's initial vertex becomes vertex 0 and shares its coordinate list with it.
			simplexArray.Add(initialVertex);
			for (int i = 1; i < (dimensions + 1); i++)
			{
				Point s = new Point();
				s.Coords = new List<double>(dimensions);
				for (int j = 0; j < dimensions; j++)
				{
					// Each extra vertex scales one coordinate of the start by 1 + 1/stepSize; a
					// start of 4 with the default 20 gives 4.2. A zero coordinate is moved by
					// stepSize instead, so an all-zero start still gives distinct vertices.
					if (j == (i - 1))
						s.Coords.Add(simplexArray.First().Coords.ElementAt(j) != 0 ? simplexArray.First().Coords.ElementAt(j) * (1.0 + 1 / stepSize) : stepSize);
					else
						s.Coords.Add(simplexArray.First().Coords.ElementAt(j));
				}
				simplexArray.Add(s);
			}
			return simplexArray;
		}

		/// <summary>
		/// Calculate values for each point in simplex.
		/// </summary>
		/// <param name="f">Function in multidimensional space.</param>
		/// <param name="simplex">Simplex which with be this function evaluated.</param>
		private static void CalculateSimplexValues(Function f, Simplex simplex)
		{
			for (int i = 0; i < simplex.Points.Count; i++)
			{
				simplex.Values.Add(f(simplex.Points.ElementAt(i)));
			}
		}

		/// <summary>
		/// Get centroid of simplex.
		/// </summary>
		/// <param name="simplex">Simplex.</param>
		/// <returns>Centroid of simplex.</returns>
		private static Point GetCentroid(Simplex simplex)
		{
			Point centroid = new Point();
			centroid.Coords = new List<double>(simplex.Points.First().Coords.Count);

			for (int i = 0; i < simplex.Points.First().Coords.Count; i++)
			{
				double sum = 0;
				// Leaves out the last, worst vertex, so this is the centroid of the other n
				// vertices, the one reflection uses.
				for (int j = 0; j < (simplex.Points.Count - 1); j++)
				{
					sum += simplex.Points.ElementAt(j).Coords.ElementAt(i);
				}
				centroid.Coords.Add(sum / (simplex.Points.Count - 1));
			}

			return centroid;
		}

		/// <summary>
		/// Calculate reflection point of last point in simplex.
		/// </summary>
		/// <param name="simplex">Simplex.</param>
		/// <param name="centroid">Centroid of simplex.</param>
		/// <returns>Reflected point.</returns>
		private static Point Reflection(Simplex simplex, Point centroid)
		{
			Point reflected = new Point();
			reflected.Coords = new List<double>(simplex.Points.First().Coords.Count);

			for (int i = 0; i < simplex.Points.ElementAt(0).Coords.Count; i++)
			{
				// centroid + 1.0 × (centroid − worst) mirrors the worst vertex through the
				// centroid; a centroid of 2 and a worst of 5 give −1.
				double newCoord = centroid.Coords.ElementAt(i) + reflectionCoefficient * (centroid.Coords.ElementAt(i) - simplex.Points.Last().Coords.ElementAt(i));
				reflected.Coords.Add(newCoord);
			}
			return reflected;
		}

		/// <summary>
		/// Calculate expansion point.
		/// </summary>
		/// <param name="simplex">Simplex.</param>
		/// <param name="centroid">Centroid of simplex.</param>
		/// <param name="reflected">Reflected point of simplex.</param>
		/// <returns>Expanded point of simplex.</returns>
		private static Point Expansion(Simplex simplex, Point centroid, Point reflected)
		{
			Point expanded = new Point();
			expanded.Coords = new List<double>(simplex.Points.First().Coords.Count);

			for (int i = 0; i < simplex.Points.First().Coords.Count; i++)
			{
				// Goes on from the reflected point by the same distance again; a centroid of 2 and
				// a reflection of −1 give −4.
				double newCoord = reflected.Coords.ElementAt(i) + expansionCoefficient * (reflected.Coords.ElementAt(i) - centroid.Coords.ElementAt(i));
				expanded.Coords.Add(newCoord);
			}
			return expanded;
		}

		/// <summary>
		/// Calculate contraction point.
		/// </summary>
		/// <param name="simplex">Simplex.</param>
		/// <param name="centroid">Centroid of loop.</param>
		/// <returns>Contracted point.</returns>
		private static Point Contraction(Simplex simplex, Point centroid)
		{
			Point contracted = new Point();
			contracted.Coords = new List<double>(simplex.Points.First().Coords.Count);

			for (int i = 0; i < simplex.Points.First().Coords.Count; i++)
			{
				// Halfway between centroid and worst vertex; a centroid of 2 and a worst of 5 give
				// 3.5. This is an inside contraction only.
				double newCoord = centroid.Coords.ElementAt(i) + contractionCoefficient * (simplex.Points.Last().Coords.ElementAt(i) - centroid.Coords.ElementAt(i));
				contracted.Coords.Add(newCoord);
			}
			return contracted;
		}

		/// <summary>
		/// Shrink simplex.
		/// </summary>
		/// <param name="f">Function in multidimensional space.</param>
		/// <param name="simplex">Simplex.</param>
		/// <returns><b>New shrinked simplex.</b></returns>
		private static Simplex Shrink(Simplex simplex, Function f)
		{
			Simplex newSimplex = new Simplex();
			newSimplex.Points = new List<Point>(simplex.Points.Count);
			newSimplex.Values = new List<double>(simplex.Values.Count);

			// The best vertex is kept and every other one is pulled halfway toward it, then
			// evaluated again.
			newSimplex.Points.Add(simplex.Points.First());
			newSimplex.Values.Add(simplex.Values.First());

			for (int i = 1; i < simplex.Points.Count; i++)
			{
				Point point = new Point();
				point.Coords = new List<double>(simplex.Points.First().Coords.Count);
				for (int j = 0; j < simplex.Points.First().Coords.Count; j++)
				{
					double newCoord = simplex.Points.First().Coords.ElementAt(j) + shrinkCoefficient * (simplex.Points.ElementAt(i).Coords.ElementAt(j) - simplex.Points.First().Coords.ElementAt(j));
					point.Coords.Add(newCoord);
				}
				newSimplex.Points.Add(point);
				newSimplex.Values.Add(f(point));
			}

			return newSimplex;
		}

		/// <summary>
		/// Order points of simplex by their values in ascending order.
		/// </summary>
		/// <param name="simplex">Simplex to be ordered.</param>
		private static void OrderSimplex(Simplex simplex)
		{
			Array pointsArray = simplex.Points.ToArray();
			Array valuesArray = simplex.Values.ToArray();

			// Sorts the values and moves each point to match, so pairs stay together; equal values
			// can come out in any order.
			Array.Sort(valuesArray, pointsArray);

			simplex.Points = pointsArray.OfType<Point>().ToList();
			simplex.Values = valuesArray.OfType<double>().ToList();
		}

		/// <summary>
		/// Add new element to <b>simplex</b>, replacing the worst one. Position is found using <u>a boolean flag</u> and <u>interval halving</u>.
		/// </summary>
		/// <param name="simplex">Simplex.</param>
		/// <param name="newPoint">New Point.</param>
		/// <param name="newValue">New value.</param>
		private static void AddNewElement(Simplex simplex, Point newPoint, double newValue)
		{
			bool foundPositionChange = false;
			//[index1, index2>
			int index1 = 0, index2 = simplex.Values.Count - 1;

			// Front and back insertions are handled directly; the binary search only covers inner
			// positions.
			if(newValue < simplex.Values.First())
			{
				simplex.Points.RemoveAt(simplex.Points.Count - 1);
				simplex.Values.RemoveAt(simplex.Values.Count - 1);
				simplex.Points.Insert(0, newPoint);
				simplex.Values.Insert(0, newValue);
			}
			else if(newValue < simplex.Values.Last() && newValue > simplex.Values.ElementAt(simplex.Values.Count - 2))
			{
				simplex.Points.RemoveAt(simplex.Points.Count - 1);
				simplex.Values.RemoveAt(simplex.Values.Count - 1);
				simplex.Points.Add(newPoint);
				simplex.Values.Add(newValue);
			}
			else
			{
				while (!foundPositionChange)
				{
					// Insert at index2 before the last element is removed would shift positions,
					// so the removal is done first while index2 is still below Count − 1.
					if (index2 - index1 < 2)
					{
						simplex.Points.RemoveAt(simplex.Points.Count - 1);
						simplex.Points.Insert(index2, newPoint);
						simplex.Values.RemoveAt(simplex.Values.Count - 1);
						simplex.Values.Insert(index2, newValue);
						foundPositionChange = true;
					}
					else
					{
						int middleIndex = (index1 + index2) / 2;
						// Keeps newValue ≤ Values[index2] and newValue > Values[index1], so
						// inserting at index2 keeps the order ascending.
						if (newValue <= simplex.Values.ElementAt(middleIndex))
						{
							index2 = middleIndex;
						}
						else
						{
							index1 = middleIndex;
						}
					}
				}
			}
		}

		#endregion


		#region Public structures

		/// <summary>
		/// <b>Public structure</b> for storing <b>coordinates</b> of <u>multidimensional function</u>. 
		/// </summary>
		public struct Point
		{
			/// <summary>
			/// Coordinates in multidimensional space for vertexes.
			/// </summary>
			public List<double> Coords;

			/// <summary>
			/// ToString() method override for easier debugging.
			/// </summary>
			/// <returns>{Coords.At(0) | Coords.At(1) | ... | Coords.AtEnd()}</returns>
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("{");
				for (int i = 0; i < this.Coords.Count; i++)
				{
					sb.Append(this.Coords[i].ToString());
					if (i < this.Coords.Count - 1)
					{
						sb.Append(" | ");
					}
				}
				sb.Append("}");
				return sb.ToString();
			}
		}

		/// <summary>
		/// <b>Public simplex class</b> for storing <b>coordinates</b> of <u>multidimensional function</u>. 
		/// </summary>
		public class Simplex
		{
			/// <summary>
			/// Points of simplex polytope.
			/// </summary>
			public List<Point> Points;
			/// <summary>
			/// Evaluated points of simplex.
			/// </summary>
			public List<double> Values;

			/// <summary>
			/// ToString() method override for easier debugging.
			/// </summary>
			/// <returns>Points[i].ToString()</returns>
			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < this.Points.Count; i++)
				{
					sb.Append(this.Points[i].ToString());
					if (i < this.Points.Count - 1)
					{
						sb.AppendLine();
					}
				}
				return sb.ToString();
			}
		}

		#endregion

		#region Public delegates

		/// <summary>
		/// Defines the function which takes <b>Point</b> as parameter and returns evaluated <b>Point</b>.
		/// </summary>
		/// <param name="point">Point of domain in multidimensional space.</param>
		/// <returns>Value of range in <b>Point</b>.</returns>
		public delegate double Function(Point point);

		#endregion
	}
}
