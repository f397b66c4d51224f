namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// DCoil is zero and so is the default.
    /// </summary>
    public enum ProcessorCoilType
    {
        DCoil,
        DCoilT,
    }
}
