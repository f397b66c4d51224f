/*
 * Stages at which opening a wireless relay can fail: connection, communication, key retrieval,
 * authentication and device information.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    public enum WirelessRelayOpenFailureErrorCode
    {
        FailedToOpenUnderlyingConnection,
        FailedToCommunicate,
        FailedToRetrieveKey,
        FailedToAuthenticate,
        FailedToRetrieveDeviceInformation
    }
}
