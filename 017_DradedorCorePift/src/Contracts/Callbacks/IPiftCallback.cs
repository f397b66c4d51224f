using System;

namespace Dradedor.Core.Pift.Contracts.Callbacks
{
    /// <summary>
    /// Declares callbacks that <see cref="Dradedor.Core.Pift.Contracts.Services.IPift"/> depends on.
    /// </summary>
    public interface IPiftCallback
    {
        /// <summary>
        /// Checks the type of coil.
        /// </summary>
        Type CheckCoilType();
    }
}
