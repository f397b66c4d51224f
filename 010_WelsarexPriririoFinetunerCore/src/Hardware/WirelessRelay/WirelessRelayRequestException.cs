namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
    using System;

    /// <summary>
    /// The wireless relay request exception class.
    /// </summary>
    /// <seealso cref="Exception" />
    public class WirelessRelayRequestException : Exception
    {
        /// <summary>
        /// Lets callers tell relay error codes apart without parsing the exception text.
        /// </summary>
        private readonly WirelessRelayErrorCode errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayRequestException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        public WirelessRelayRequestException(WirelessRelayErrorCode errorCode)
            : base(errorCode.ToString())
        {
            // The message comes from the enum ToString, so renaming an enum member changes the
            // logged text.
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayRequestException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="innerException">The inner exception.</param>
        public WirelessRelayRequestException(WirelessRelayErrorCode errorCode, Exception innerException)
            : base(errorCode.ToString(), innerException)
        {
            // Wraps a lower-level failure while keeping the relay error code.
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public WirelessRelayErrorCode ErrorCode => this.errorCode;
    }
}
