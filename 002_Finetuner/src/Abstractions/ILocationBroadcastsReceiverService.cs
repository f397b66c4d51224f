/*
 * Publishes received location broadcasts as an event whose arguments say whether location is
 * enabled; it is also a Welsarex IService.
 */
using System;
using Welsarex.Core;

namespace Finetuner.Abstractions
{
    public interface ILocationBroadcastsReceiverService: IService
    {
        event EventHandler<LocationBroadcastReceiverEventArgs> LocationBrodcastReceived;
    }
}
