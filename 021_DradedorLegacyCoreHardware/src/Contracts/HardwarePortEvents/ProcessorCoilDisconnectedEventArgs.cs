/*
 * Event data with no members; a coil disconnect carries no details here.
 */
using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents
{
    public class ProcessorCoilDisconnectedEventArgs : EventArgs
    {
    }
}
