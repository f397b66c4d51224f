/*
 * Internal LogEvent subtype that adds no members of its own.
 */
using System.Diagnostics.CodeAnalysis;

namespace Welsarex.Core.Diagnostics.Events
{
    class TrackingEvent : LogEvent
    {
    }
}
