/*
 * A delegate type that maps a list of doubles to a single double.
 */
using System.Collections.Generic;

namespace Dradedor.SignalProcessing.Asp2.Utility
{
    internal delegate double Functional(List<double> vertex);
}
