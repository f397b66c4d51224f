using System.Collections.Generic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Utility
{
    // The delegate is defined for getting terget value of
    // Nelder-Mead algorithm
    internal delegate double Functional(List<double> vertex);
}
