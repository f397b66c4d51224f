namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    /// <summary>
    /// A cached relay entry, identified by name and an optional id that defaults to empty.
    /// </summary>
    public class WirelessRelayCached : BaseMedicalDeviceCached
    {
        public WirelessRelayCached(string name, string id = "")
            : base(name, id)
        {
        }
    }
}
