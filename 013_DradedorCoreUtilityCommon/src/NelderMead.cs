/*
 * Minimizes a function of several variables by the Nelder-Mead simplex method over dim+1 vertices
 * held as coordinate lists. Each pass evaluates every vertex, ranks best, worst and second worst,
 * and replaces the worst by a reflected, expanded or contracted point, or shrinks all vertices
 * toward the best. The search ends after the iteration limit or once the per-coordinate change of
 * the summed vertices falls below tol.
 */
using System;
using System.Collections.Generic;

namespace Dradedor.Core.Utility.Common
{
    /// <summary>
    /// Utility class for minimization of multidimensional functions using the Nelder-Mead simplex method.
    /// </summary>
    public class NelderMead
    {
        /// <summary>
        /// Sends init.Coords to the list overload and wraps the result in a new Point; when no
        /// simplex is given, that coordinate list becomes a vertex and may be overwritten during
        /// the search.
        /// </summary>
        static public SimplexFunction.Point FindMinimum(Functional f, SimplexFunction.Point init, double tol = 0.2, List<List<double>> x = null, int iterations = 50)
        {
            SimplexFunction.Point p = new SimplexFunction.Point();
            p.Coords = FindMinimum(f, init.Coords, tol, x, iterations);
            return p;
        }
        /// <summary>
        /// Finds the minimum of a function using the Nelder-Mead simplex method.
        /// </summary>
        /// <param name="f">The function to be minimized</param>
        /// <param name="init">Initial guess</param>
        /// <param name="tol">Convergence tolerance</param>
        /// <param name="x">The coordinates of the triangle in search-space</param>
        /// <param name="iterations">Max. number of iterations</param>
        /// <returns>The minimal point</returns>
        static public List<double> FindMinimum(Functional f, List<double> init, double tol = 0.2, List<List<double>> x = null, int iterations = 50)
        {
            int dim = init.Count;

            if (x == null)
            {
                x = new List<List<double>>();
            }

            List<double> mean = new List<double>(dim);
            List<double> previousMean = new List<double>(dim);
            List<double> z = new List<double>(dim + 1);

            for (int i = 0; i < dim; i++)
            {
                mean.Add(0.0);
                previousMean.Add(0.0);
                z.Add(0.0);
            }
            z.Add(0.0);

            int best, worse, secWorse, k;

            best = 0;
            worse = 0;
            secWorse = 0;
            k = 0;

            // Adding dim+1 vectors to the list x
            if (x.Count == 0)
            {
                // Builds dim vertices, each moving one coordinate of init by 5%, plus init as the
                // last vertex. A zero coordinate is moved by 0.05 instead.
                for (int i = 0; i < dim; i++)
                {
                    var x1 = new List<double>(init);

                    double delta = init[i] * 0.05;
                    if (delta == 0.0)
                    {
                        delta = 0.05;
                    }

                    x1[i] = x1[i] + delta;

                    x.Add(x1);
                }
                // The caller's init list itself is the last vertex, not a copy. A supplied
                // non-empty x must already hold dim+1 lists of dim coordinates, as the loop below
                // reads x[0] to x[dim].
                x.Add(init);

                for (int j = 0; j < mean.Count; j++)
                {
                    mean[j] = init[j] * (dim + 1);
                }
            }
            k = 0;
            while (k < iterations)
            {
                for (int i = 0; i < dim + 1; i++)
                {
                    z[i] = f(x[i]);
                }

                best = 0;
                worse = 0;
                secWorse = 0;

                for (int i = 0; i < z.Count; i++)
                {
                    if (z[i] < z[best])
                    {
                        best = i;
                    }

                    if (z[i] > z[worse])
                    {
                        worse = i;
                    }
                }

                // secWorse starts at best and takes the highest value strictly below the worst;
                // for z = {3, 1, 5} best is 1, worse 2 and secWorse 0. With all values equal it
                // stays at best.
                secWorse = best;
                for (int i = 0; i < z.Count; i++)
                {
                    if (z[i] < z[worse] && z[i] > z[secWorse])
                    {
                        secWorse = i;
                    }
                }

                var x_o = new List<double>(dim);

                for (int i = 0; i < dim; i++)
                {
                    x_o.Add(0.0);
                }

                for (int i = 0; i < x.Count; i++)
                {
                    if (i != worse)
                    {
                        for (int j = 0; j < dim; j++)
                        {
                            x_o[j] += x[i][j];
                        }
                    }
                }

                for (int i = 0; i < dim; i++)
                {
                    // Taken before the division below, mean is the coordinate-wise sum over all
                    // vertices, while x_o becomes the centroid of every vertex but the worst.
                    mean[i] = x_o[i] + x[worse][i];
                }

                for (int i = 0; i < x_o.Count; i++)
                {
                    x_o[i] = (double)x_o[i] / (double)dim;
                }

                double eps = 0.0;
                for (int i = 0; i < dim; i++)
                {
                    eps += Math.Abs(previousMean[i] - mean[i]);
                }
                // Stops when the sum's average change per coordinate is under tol. On the first
                // pass previousMean is all zero, so init = {0, 0} gives sums {0.05, 0.05}, eps /
                // dim = 0.05 and an immediate stop.
                if (eps / dim < tol)
                {
                    break;
                }

                // Swapping lets previousMean keep this sum while the old list is reused, as every
                // entry of mean is rewritten on the next pass.
                var temp = previousMean;
                previousMean = mean;
                mean = temp;

                var x_r = new List<double>(dim);
                for (int i = 0; i < dim; i++)
                {
                    // Reflects the worst vertex through the centroid: centroid 1 and worst 3 give
                    // 2 * 1 - 3 = -1.
                    x_r.Add(
                            x_o[i] + 1.0 * (x_o[i] - x[worse][i])
                            );
                }

                double fr = f(x_r);

                // A reflected value between best and second worst, inclusive, simply replaces the
                // worst vertex.
                if (z[best] <= fr && fr <= z[secWorse])
                {
                    for (int i = 0; i < x_r.Count; i++)
                    {
                        x[worse][i] = x_r[i];
                    }
                }
                else if (fr < z[best])
                {
                    var x_e = new List<double>(dim);
                    for (int i = 0; i < dim; i++)
                    {
                        // Expansion goes twice as far from the centroid, -3 in the example above;
                        // the better of it and the reflected point replaces the worst.
                        x_e.Add(
                                x_r[i] + 1.0 * (x_r[i] - x_o[i])
                               );

                    }

                    if (f(x_e) < fr)
                    {
                        for (int i = 0; i < dim; i++)
                        {
                            x[worse][i] = x_e[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < dim; i++)
                        {
                            x[worse][i] = x_r[i];
                        }
                    }
                }
                else if (fr > z[secWorse])
                {
                    var x_c = new List<double>(dim);
                    for (int i = 0; i < dim; i++)
                    {
                        // Contraction lies halfway between the centroid and the worst vertex; if
                        // it beats the worst value it is kept, otherwise every vertex except the
                        // best is pulled halfway toward the best.
                        x_c.Add(
                                x_o[i] + 0.5 * (x[worse][i] - x_o[i])
                               );
                    }

                    if (f(x_c) < z[worse])
                    {
                        for (int i = 0; i < dim; i++)
                        {
                            x[worse][i] = x_c[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < x.Count; i++)
                        {
                            if (i != best)
                            {
                                for (int j = 0; j < dim; j++)
                                {
                                    x[i][j] = x[best][j] + 0.5 * (x[i][j] - x[best][j]);
                                }
                            }
                        }

                    }
                }

                k++;
            }

            // Returns the vertex ranked lowest at the start of the last pass, as the list held in
            // x rather than a copy; with iterations = 0 this is x[0].
            return x[best];
        }
    }
}
