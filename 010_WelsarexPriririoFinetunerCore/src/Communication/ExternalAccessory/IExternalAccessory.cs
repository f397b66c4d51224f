using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    /// <summary>
    /// External accessories (iOS) as a communication interface, holding their device manager and
    /// connection factory.
    /// </summary>
    public interface IExternalAccessory : ICommunicationInterface
    {
    }
}
