using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication
{
    /// <summary>
    /// Result of one relay command: the typed payload, the error code, the controller and
    /// transceiver states, and any exception.
    /// </summary>
    public class WirelessRelayCommunicatorResponse<T> where T:BasePacket
    {
        private T _response;
        private WirelessRelayErrorCode _errorCode;
        private WirelessRelayMainControllerState _stateMainController;
        private WirelessRelayRfTransceiverState _stateNrfA;
        private WirelessRelayRfTransceiverState _stateNrfB;
        private bool _audioStreaming;
        private Exception _exception;

        /// <summary>
        /// Get or set the response packet.
        /// </summary>
        /// <value>The response packet.</value>
        public T Response
        {
            get
            {
                return _response;
            }
            set
            {
                _response = value;
            }
        }

        /// <summary>
        /// Get or set the error code.
        /// </summary>
        /// <value>The error code.</value>
        public WirelessRelayErrorCode ErrorCode
        {
            get
            {
                return _errorCode;
            }
            set
            {
                _errorCode = value;
            }
        }

        /// <summary>
        /// Get or set the state of the Main controller.
        /// </summary>
        /// <value>The state of the main controller.</value>
        public WirelessRelayMainControllerState StateMainController
        {
            get
            {
                return _stateMainController;
            }
            set
            {
                _stateMainController = value;
            }
        }

        /// <summary>
        /// Get or set the state of the nrfa.
        /// </summary>
        /// <value>The state of the nrfa.</value>
        public WirelessRelayRfTransceiverState StateNrfA
        {
            get
            {
                return _stateNrfA;
            }
            set
            {
                _stateNrfA = value;
            }
        }

        /// <summary>
        /// Get or set the state of the nrfb.
        /// </summary>
        /// <value>The state of the nrfb.</value>
        public WirelessRelayRfTransceiverState StateNrfB
        {
            get
            {
                return _stateNrfB;
            }
            set
            {
                _stateNrfB = value;
            }
        }

        /// <summary>
        /// True if audio streaming is active for the master controller (used internally to stream audio).
        /// </summary>
        /// <value><c>true</c> if audio streaming; otherwise, <c>false</c>.</value>
        public bool AudioStreaming
        {
            get
            {
                return _audioStreaming;
            }
            set
            {
                _audioStreaming = value;
            }
        }

        /// <summary>
        /// Get or set the exception. Null if successful.
        /// </summary>
        /// <value>The execption.</value>
        public Exception Exception
        {
            get
            {
                return _exception;
            }
            set
            {
                _exception = value;
            }
        }

        /// <summary>
        /// False whenever an exception was stored, otherwise only true for NoError. Response may
        /// still be null, so check it on its own.
        /// </summary>
        public bool SuccessfullyExecuted
        {
            get
            {
                if (Exception != null)
                {
                    return false;
                }

                // With no exception, the relay's own error code decides the result.
                return ErrorCode == WirelessRelayErrorCode.NoError;  // OK
            }
        }
    }
}
