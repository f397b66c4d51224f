namespace Dradedor.Core.Fitting.Contracts.FittingMaps.Certificates
{
    /// <summary>
    /// Record that a step of the stimulation regime was done on a map; maps carry them from
    /// filter to filter.
    /// </summary>
    public class ActionCertificate
    {
        public ActionCertificate(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }
}
