namespace Dradedor.Core.Pift.Contracts.Callbacks
{
    /// <summary>
    /// Declares a member for obtaining <see cref="PiftImplantTypeInfo"/>.
    /// </summary>
    public interface IReadImplantInfoCallback
    {
        /// <summary>
        /// Gets the <see cref="PiftImplantTypeInfo"/>.
        /// </summary>
        PiftImplantTypeInfo GetImplantTypeInfo();
    }
}
