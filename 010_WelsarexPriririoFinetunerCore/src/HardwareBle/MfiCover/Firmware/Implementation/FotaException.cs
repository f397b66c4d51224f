/*
 * Exception that pairs a failure message with a FotaStatus value, so a catcher can branch on the
 * status instead of parsing the message text.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    using System;

    public class FotaException : Exception
    {
        /// <summary>
        /// Fixed at construction; there is no setter.
        /// </summary>
        private readonly FotaStatus _status;

        public FotaStatus Status
        {
            get { return this._status; }
        }

        public FotaException(string message, FotaStatus status) : base(message)
        {
            this._status = status;
        }

        public FotaException(string message, FotaStatus status, Exception innerException) : base(message, innerException)
        {
            this._status = status;
        }
    }
}
