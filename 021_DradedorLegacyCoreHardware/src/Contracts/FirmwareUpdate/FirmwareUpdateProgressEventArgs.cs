/*
 * Event data carrying one firmware update progress status value, set at construction and read-only
 * afterwards.
 */
using System;

namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    public class FirmwareUpdateProgressEventArgs : EventArgs
    {

        public FirmwareUpdateProgressEventArgs(FirmwareUpdateProgress status)
        {
            Status = status;
        }

        public FirmwareUpdateProgress Status { get; }
    }
}
