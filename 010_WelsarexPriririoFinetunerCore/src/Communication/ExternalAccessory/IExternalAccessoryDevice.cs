/*
 * Endpoint describing an external accessory: its name, serial number, supported protocol strings
 * and whether it is connected now.
 */
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    public interface IExternalAccessoryDevice : IEndpoint
    {
        string Name { get; }
        string SerialNumber { get; }
        string[] SupportedProtocols { get; }
        bool Connected { get; }
    }
}
