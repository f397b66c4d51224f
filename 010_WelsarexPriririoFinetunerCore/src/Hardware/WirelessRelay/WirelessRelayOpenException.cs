namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    using System;

    /// <summary>
    /// The wireless relay exception class.
    /// </summary>
    /// <seealso cref="Exception" />
    public class WirelessRelayOpenException : Exception
    {
        /// <summary>
        /// Kept in a field so that handlers can branch on the code rather than parse the message.
        /// </summary>
        private readonly WirelessRelayOpenFailureErrorCode errorCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayOpenException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        public WirelessRelayOpenException(WirelessRelayOpenFailureErrorCode errorCode)
            : base(errorCode.ToString())
        {
            // The message is the enum name, so an undefined numeric value shows up as a number.
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayOpenException"/> class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="innerException">The inner exception.</param>
        public WirelessRelayOpenException(WirelessRelayOpenFailureErrorCode errorCode, Exception innerException)
            : base(errorCode.ToString(), innerException)
        {
            // The inner exception keeps the low-level cause, and the error code gives the
            // category.
            this.errorCode = errorCode;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public WirelessRelayOpenFailureErrorCode ErrorCode => this.errorCode;
    }
}
