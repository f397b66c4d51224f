using System;
using System.Collections.Generic;
using System.Linq;
#region DOC

/**
 * To find the minimum of the given function the Nelder-Mead Simplex Algorithm is used. This algorithm uses N+1 evaluation points to
 * find the minimum of the given function with N parameters.
 * 
 * Sources:
 * http://en.wikipedia.org/wiki/Nelder-Mead_method
 * http://www.codeproject.com/KB/recipes/NelderMeadApplet.aspx
 * 
 **/
#endregion

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    /// <summary>
    /// Provides the classic Nelder-Mead Simplex Algorithm
    /// </summary>
    internal class NelderMead
    {
        /// <summary>
        /// Finds the point of the minimum in the function that is defined by the delegate, starting from the given point.
        /// </summary>
        /// <param name="f">The function that shall be minimized</param>
        /// <param name="init">The initial point from where the algorithm shall start</param>
        /// <param name="tol">The tolerance for the termination criterion</param>
        /// <param name="x">Optional parameter to define the initial simplex</param>
        /// <param name="iterations">Optional parameter to define the maximum number of iterations</param>
        /// <returns>The point of the minimum in the given function</returns>
        public static SimplexFunction.Point FindMinimum(Functional f, SimplexFunction.Point init, double tol = 0.2, List<List<double>> x = null, int iterations = 50)
        {
            return new SimplexFunction.Point(FindMinimum(f, init.Coords, tol, x, iterations));
        }

        /// <summary>
        /// This function "implements" the Nelder-Mead Simplex Algorithm and yields the point of the minimum in the function that is defined by the delegate
        /// </summary>
        /// <param name="f">The Nelder-Mead class that contains the function itself that shall be minimized, i.e. the nonlinear simulation. If such a function does not exist it shall be created in SimplexFunction.cs</param>
        /// <param name="init">The initial point from where the algorithm shall start</param>
        /// <param name="tol">The tolerance for the termination criterion</param>
        /// <param name="x">Optional parameter to define the initial (N+1)xN simplex, where N is the dimension of the initial point</param>
        /// <param name="iterations">Optional parameter to define the number of iterations, this parameter gets overwritten when the termination criterion is fulfilled</param>
        /// <returns>The point of the minimum in the given function</returns>
        public static List<double> FindMinimum(Functional f, List<double> init, double tol = 0.2, List<List<double>> x = null, int iterations = 50)
        {
            int dimensions = init.Count;
            // A caller-supplied simplex is modified in place. Its length must be dimensions + 1,
            // with rows of length dimensions.
            if (x == null)
                x = new List<List<double>>();
            var fx = new List<double>(dimensions);
            var fm = new List<double>(dimensions);
            var fr = new List<double>(dimensions + 1);
            int p = 0, s = 0, l = 0, i;

            for (i = 0; i < dimensions; ++i)
            {
                fx.Add(0);
                fm.Add(0);
                fr.Add(0);
            }
            fr.Add(0);
            //Initial simplex
            if (x.Count == 0)
            {
                // Each default vertex moves one coordinate by 5% of its own value; a zero
                // coordinate is moved by 0.05 instead.
                for (i = 0; i < dimensions; ++i)
                {
                    var vertex = new List<double>(init);
                    vertex[i] += init[i] != 0 ? init[i] * 0.05 : 0.05;
                    x.Add(vertex);
                }
                // init itself is stored as a vertex, so later steps can change the caller's list.
                x.Add(init);
                // fx holds the vertex-coordinate sums from the previous pass. Seeding it with
                // infinity keeps the first pass from stopping at once.
                for (i = 0; i < fx.Count; ++i)
                    fx[i] = double.PositiveInfinity;
            }

            for (int itr = 0; itr < iterations; ++itr)
            {
                // All vertices are evaluated again on every iteration, which costs dimensions + 1
                // calls of f.
                for (i = 0; i < dimensions + 1; ++i)
                    fr[i] = f(x[i]);

                p = 0; s = 0; l = 0;
                // p is the best vertex and l the worst. Ties keep the lower index.
                for (i = 0; i < fr.Count; ++i)
                {
                    if (fr[i] < fr[p])
                    {
                        p = i;
                    }
                    if (fr[i] > fr[l])
                    {
                        l = i;
                    }
                }
                // s becomes the second worst: the highest value still below the worst. If no such
                // value exists it stays equal to p.
                s = p;
                for (i = 0; i < fr.Count; ++i)
                    if (fr[i] < fr[l] && fr[i] > fr[s])
                        s = i;
                var m = new List<double>(dimensions);
                for (i = 0; i < dimensions; ++i)
                    m.Add(0);
                // m is the centroid of every vertex except the worst.
                for (int j = 0; j < x.Count; ++j)
                    if (j != l)
                        for (i = 0; i < dimensions; ++i)
                            m[i] += x[j][i];
                // fm is the sum of all vertices. The loop stops when the mean change in that sum
                // since the previous pass falls below tol.
                for (i = 0; i < dimensions; ++i)
                    fm[i] = m[i] + x[l][i];
                for (i = 0; i < m.Count; ++i)
                    m[i] /= dimensions;
                double fme = 0;
                for (i = 0; i < dimensions; ++i)
                    fme += Math.Abs(fx[i] - fm[i]);
                if (fme / dimensions  < tol)
                {
                    break;
                }

                // After the swap, fx holds this pass's sums for the next comparison.
                var temp = fx;
                fx = fm;
                fm = temp;

                var fre = new List<double>(dimensions);
                // This is a reflection of the worst vertex through the centroid with coefficient
                // 1.
                for (i = 0; i < dimensions; ++i)
                    fre.Add(m[i] + 1.0 * (m[i] - x[l][i]));
                double fe = f(fre);

                // The reflection is accepted when it lies between the best and second-worst
                // values.
                if (fr[p] <= fe && fe <= fr[s])
                {
                    for (i = 0; i < fre.Count; ++i)
                        x[l][i] = fre[i];
                }
                else if (fe < fr[p])
                {
                    //Try expansion
                    var fee = new List<double>(dimensions);
                    for (i = 0; i < dimensions; ++i)
                        fee.Add(fre[i] + 1.0 * (fre[i] - m[i]));
                    if (f(fee) < fe)
                    {
                        for (i = 0; i < dimensions; ++i)
                        {
                            x[l][i] = fee[i];
                        }
                    }
                    else
                    {
                        for (i = 0; i < dimensions; ++i)
                        {
                            x[l][i] = fre[i];
                        }
                    }
                }
                else if (fe > fr[s])
                {
                    var fc = new List<double>(dimensions);
                    for (i = 0; i < dimensions; ++i)
                        fc.Add(m[i] + 0.5 * (x[l][i] - m[i]));
                    if (f(fc) < fr[l])
                    {
                        for (i = 0; i < dimensions; ++i)
                        {
                            x[l][i] = fc[i];
                        }
                    }
                    else
                    {
                        // If the contraction does not improve on the worst, every vertex except
                        // the best is pulled halfway towards it.
                        for(int j = 0; j < x.Count; ++j)
                            for (i = 0; i < dimensions; ++i)
                                if (j != p)
                                    x[j][i] = x[p][i] + 0.5 * (x[j][i] - x[p][i]);
                    }
                }
            }
            // p comes from the last ranking. The list returned is the vertex itself, not a copy.
            return x[p];
        }
    }
}
