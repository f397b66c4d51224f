namespace Dradedor.Core.Utility.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// The Functional.
    /// </summary>
    /// <param name="vertex">The vertex.</param>
    /// <returns>The <see cref="double"/>.</returns>
    public delegate double Functional(List<double> vertex);
}
