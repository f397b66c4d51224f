/*
 * Hardware that exchanges data models and reports its connection state.
 */
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IMedicalDevice : IHardware, IDataExchange
    {
        ConnectionState ConnectionState { get; }
    }
}
