// Stand-in for the Arendi .NET library's frame protocol (namespace Communication.Serial.Protocol), doing
// its real work: HDLC-style frames over an IConnection. A frame is flag 0x7E, control, payload, CRC-16
// (little-endian, from the Crc16Provider), flag; 0x7E and 0x7D inside are sent as 0x7D, byte ^ 0x20.
// Control (Variant3, HDLC extended mode): I-frame [N(S)<<1][N(R)<<1]; S-frame [0x01 | kind<<2][N(R)<<1]
// (RR kind 0, REJ kind 2); U-frame one byte, SABME 0x6F (reset) answered by UA 0x63. Sequence numbers
// run modulo 128; at most the window's count of frames wait unacknowledged. Every in-order I-frame is
// acknowledged with RR; a gap is answered once with REJ, and a received REJ resends what is unacknowledged.
using System;
using System.Collections.Generic;
using System.Threading;
using Arendi.DotNETLibrary.Communication.Serial.Driver;
using Arendi.DotNETLibrary.Communication.Serial.Protocol.CFC;
using Arendi.DotNETLibrary.Log;

namespace Arendi.DotNETLibrary.Communication.Serial.Protocol
{
    public class Frame
    {
        public Frame(byte[] data) => Data = data ?? throw new ArgumentNullException(nameof(data));

        public byte[] Data { get; }
    }

    public class FrameReceivedEventArgs<TFrame> : EventArgs
    {
        public FrameReceivedEventArgs(TFrame frame) => Frame = frame;

        public TFrame Frame { get; }
    }

    /// <summary>Raised when the remote side has acknowledged the frame.</summary>
    public class FrameTransmittedEventArgs<TFrame> : EventArgs
    {
        public FrameTransmittedEventArgs(TFrame frame) => Frame = frame;

        public TFrame Frame { get; }
    }

    /// <summary>Variant3: extended control field (two bytes, sequence numbers modulo 128).</summary>
    public enum HdlcVariant
    {
        Variant3
    }

    public class Protocol<TFrame> : IDisposable where TFrame : Frame
    {
        private const byte FlagByte = 0x7E, EscapeByte = 0x7D, EscapeXor = 0x20;
        private const byte Sabme = 0x6F, Ua = 0x63, ReceiveReady = 0, Reject = 2;
        private const int Modulo = 128, Overhead = 6, AcknowledgeTimeout = 30000;

        private readonly IConnection connection;
        private readonly Crc16Provider crcProvider;
        private readonly Func<byte[], TFrame> frameFactory;
        private readonly int mtu;
        private readonly object sync = new object();
        private readonly List<byte> incoming = new List<byte>();
        private readonly List<KeyValuePair<int, TFrame>> unacknowledged = new List<KeyValuePair<int, TFrame>>();
        private bool escaped, rejectSent, disposed;
        private int sendSequence, receiveSequence;

        /// <param name="mtu">Most bytes one TransmitData call may carry; longer encoded frames go out in parts.</param>
        public Protocol(IConnection connection, Crc16Provider crcProvider, Func<byte[], TFrame> frameFactory, int mtu,
            HdlcVariant variant = HdlcVariant.Variant3, int maxWindowSize = 7)
        {
            if (mtu <= Overhead)
                throw new ArgumentOutOfRangeException(nameof(mtu), "The mtu must exceed the frame overhead of " + Overhead + " bytes.");
            if (maxWindowSize < 1 || maxWindowSize >= Modulo)
                throw new ArgumentOutOfRangeException(nameof(maxWindowSize));
            this.connection = connection ?? throw new ArgumentNullException(nameof(connection));
            this.crcProvider = crcProvider ?? throw new ArgumentNullException(nameof(crcProvider));
            this.frameFactory = frameFactory ?? throw new ArgumentNullException(nameof(frameFactory));
            this.mtu = mtu;
            TransmitWindowSize = maxWindowSize;
            Log = LogManager.GetLogger("Protocol");
        }

        public event EventHandler<FrameReceivedEventArgs<TFrame>> FrameReceived;
        public event EventHandler<FrameTransmittedEventArgs<TFrame>> FrameTransmitted;

        public ILog Log { get; }

        /// <summary>Largest payload whose frame, before escaping, fits one transmission of mtu bytes.</summary>
        public int MaxPayloadSize => mtu - Overhead;

        /// <summary>Most frames that may wait for acknowledgement.</summary>
        public int TransmitWindowSize { get; }

        /// <summary>Starts with all sequence numbers at zero; with resetRemote the remote side is told to do the same.</summary>
        public void Initialize(bool resetRemote)
        {
            lock (sync)
            {
                ResetSequences();
                connection.DataReceived -= OnDataReceived;
                connection.DataReceived += OnDataReceived;
                connection.Open();
                if (resetRemote)
                    Send(new[] { Sabme }, null);
            }
        }

        /// <summary>Sends the frame; waits while the window is full (TimeoutException after 30 s without acknowledgement).</summary>
        public void TransmitFrame(TFrame frame)
        {
            if (frame.Data.Length > MaxPayloadSize)
                throw new ArgumentException($"Payload of {frame.Data.Length} bytes exceeds {MaxPayloadSize}.", nameof(frame));
            lock (sync)
            {
                while (unacknowledged.Count >= TransmitWindowSize)
                {
                    if (disposed)
                        throw new ObjectDisposedException(GetType().Name);
                    if (!Monitor.Wait(sync, AcknowledgeTimeout))
                        throw new TimeoutException("The remote side acknowledged no frame within " + AcknowledgeTimeout + " ms.");
                }
                unacknowledged.Add(new KeyValuePair<int, TFrame>(sendSequence, frame));
                SendInformation(sendSequence, frame.Data);
                sendSequence = (sendSequence + 1) % Modulo;
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                if (disposed)
                    return;
                disposed = true;
                Monitor.PulseAll(sync);
            }
            connection.DataReceived -= OnDataReceived;
            connection.Close();
            connection.Dispose();
        }

        private void ResetSequences()
        {
            sendSequence = receiveSequence = 0;
            rejectSent = escaped = false;
            unacknowledged.Clear();
            incoming.Clear();
        }

        private void OnDataReceived(object sender, DataReceivedEventArgs e)
        {
            var events = new List<Action>();
            lock (sync)
            {
                foreach (var b in e.Data)
                {
                    if (b == FlagByte)
                    {
                        if (incoming.Count > 0)
                            Process(incoming.ToArray(), events);
                        incoming.Clear();
                        escaped = false;
                    }
                    else if (b == EscapeByte)
                        escaped = true;
                    else
                    {
                        incoming.Add(escaped ? (byte)(b ^ EscapeXor) : b);
                        escaped = false;
                    }
                }
            }
            foreach (var raise in events)
                raise();
        }

        private void Process(byte[] raw, List<Action> events)
        {
            var length = raw.Length - 2;
            if (length < 1 || crcProvider.Calculate(raw, 0, length) != (raw[length] | raw[length + 1] << 8))
            {
                Log.Warn("Dropped a frame with a bad length or CRC");
                return;
            }
            var control = raw[0];
            if ((control & 1) == 0 && length >= 2)
            {
                Acknowledge(raw[1] >> 1, events);
                if (control >> 1 == receiveSequence)
                {
                    receiveSequence = (receiveSequence + 1) % Modulo;
                    rejectSent = false;
                    var payload = new byte[length - 2];
                    Array.Copy(raw, 2, payload, 0, payload.Length);
                    var frame = frameFactory(payload);
                    events.Add(() => FrameReceived?.Invoke(this, new FrameReceivedEventArgs<TFrame>(frame)));
                    SendSupervisory(ReceiveReady);
                }
                else if (!rejectSent)
                {
                    rejectSent = true;
                    SendSupervisory(Reject);
                }
            }
            else if ((control & 3) == 1 && length >= 2)
            {
                Acknowledge(raw[1] >> 1, events);
                if ((control >> 2 & 3) == Reject)
                    foreach (var pending in unacknowledged)
                        SendInformation(pending.Key, pending.Value.Data);
            }
            else if (control == Sabme)
            {
                ResetSequences();
                Send(new[] { Ua }, null);
            }
        }

        /// <summary>N(R) acknowledges every frame before it; a value outside the outstanding frames is ignored.</summary>
        private void Acknowledge(int nextExpected, List<Action> events)
        {
            if (unacknowledged.Count == 0)
                return;
            var count = (nextExpected - unacknowledged[0].Key + Modulo) % Modulo;
            if (count > unacknowledged.Count)
                return;
            for (var i = 0; i < count; i++)
            {
                var frame = unacknowledged[i].Value;
                events.Add(() => FrameTransmitted?.Invoke(this, new FrameTransmittedEventArgs<TFrame>(frame)));
            }
            unacknowledged.RemoveRange(0, count);
            Monitor.PulseAll(sync);
        }

        private void SendInformation(int sequence, byte[] payload) =>
            Send(new[] { (byte)(sequence << 1), (byte)(receiveSequence << 1) }, payload);

        private void SendSupervisory(byte kind) => Send(new[] { (byte)(1 | kind << 2), (byte)(receiveSequence << 1) }, null);

        private void Send(byte[] control, byte[] payload)
        {
            var raw = new List<byte>(control);
            if (payload != null)
                raw.AddRange(payload);
            var crc = crcProvider.Calculate(raw.ToArray(), 0, raw.Count);
            raw.Add((byte)crc);
            raw.Add((byte)(crc >> 8));
            var encoded = new List<byte> { FlagByte };
            foreach (var b in raw)
            {
                if (b == FlagByte || b == EscapeByte)
                    encoded.AddRange(new[] { EscapeByte, (byte)(b ^ EscapeXor) });
                else
                    encoded.Add(b);
            }
            encoded.Add(FlagByte);
            for (var offset = 0; offset < encoded.Count; offset += mtu)
            {
                var part = encoded.GetRange(offset, Math.Min(mtu, encoded.Count - offset)).ToArray();
                connection.TransmitData(part, 0, part.Length);
            }
        }
    }
}
