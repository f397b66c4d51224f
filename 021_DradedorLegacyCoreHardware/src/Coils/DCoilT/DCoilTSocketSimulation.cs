/*
 * Stands in for an ICoilSocket by serving two 64-bit frames, an ID frame and a state frame, and by
 * acting out the coil's replies. SendCommand picks a write mode and resets the write offset. Write
 * and Flush then answer according to that mode: they copy firmware blocks into an in-memory image
 * and return its CRC-16 on flush. A 0x20 command whose CRC-8 checks out rewrites fields of the ID
 * frame in place. Read returns that same frame object, so the next read shows the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Hardware.Coils.DCoilT
{
    /// <summary>
    ///     Contains the sequences (ID, Configuration) for the D Coil T and simulates writing to the coil.
    /// </summary>
    public class DCoilTSocketSimulation : ICoilSocket
    {
        #region public members

        /// <summary>
        ///     Creates an instance of the D Coil T socket simulation. If no sequences are given default sequences will be used.
        /// </summary>
        /// <param name="firmware">The firmware that will be simulated.</param>
        /// <param name="idSequence">The ID sequence that will be simulated.</param>
        /// <param name="stateSequence">The state sequence that will be simulated.</param>
        public DCoilTSocketSimulation(byte[] firmware = null, BitArray idSequence = null,
            BitArray stateSequence = null)
        {
            // With no image given, a zeroed 24 KiB buffer is used, room for exactly 24 blocks of
            // 1024 bytes; a supplied array is written into directly.
            this.firmware = firmware ?? CreateFirmware();
            this.idSequence = idSequence ?? CreateIdSequence();
            stateSequence = stateSequence ?? CreateStateSequence();

            // The ID frame comes first, then the state frame. The array holds the idSequence
            // reference, so edits made by SendCommand appear in later reads.
            sequences = new[] {this.idSequence, stateSequence};
        }

        #endregion

        #region fields

        private readonly BitArray idSequence;
        private readonly IEnumerable<BitArray> sequences;
        private readonly byte[] firmware;
        /// <summary>
        /// Next write position in the firmware image; every SendCommand sets it back to zero.
        /// </summary>
        private int writeOffset;
        /// <summary>
        /// Chosen by the last SendCommand and read by Write and Flush; in Unknown mode Write acks
        /// 0x00 and Flush reports two zero bytes.
        /// </summary>
        private WriteMode writeMode = WriteMode.Unknown;

        private enum WriteMode
        {
            Unknown,
            UpdateFirmware,
            UpdateIdSequence,
            StoreConfigurationNonVolatile
        }

        #endregion

        #region private members

        #region Firmware

        private byte[] CreateFirmware()
        {
            return new byte[24 * 1024];
        }

        #endregion

        private BitArray CreateIdSequence()
        {
            // Bits 0 to 7 and 56 to 63 carry the 1,0,1,0,1,0,1,1 pattern that ReadResponseHandler
            // looks for. Bits 8 and 9 are both false, which marks an ID frame. Bits 48 to 55 start
            // false for UpdateCrc to fill.
            var idSequence = new BitArray(64)
            {
                [0] = true,
                [1] = false,
                [2] = true,
                [3] = false,
                [4] = true,
                [5] = false,
                [6] = true,
                [7] = true,
                [8] = false,
                [9] = false,
                [10] = true,
                [11] = false,
                [12] = true,
                [13] = false,
                [14] = true,
                [15] = true,
                [16] = false,
                [17] = false,
                [18] = true,
                [19] = false,
                [20] = false,
                [21] = true,
                [22] = false,
                [23] = false,
                [24] = true,
                [25] = false,
                [26] = false,
                [27] = false,
                [28] = false,
                [29] = false,
                [30] = false,
                [31] = false,
                [32] = false,
                [33] = false,
                [34] = false,
                [35] = false,
                [36] = false,
                [37] = false,
                [38] = false,
                [39] = false,
                [40] = false,
                [41] = false,
                [42] = false,
                [43] = false,
                [44] = false,
                [45] = false,
                [46] = false,
                [47] = false,
                [48] = false,
                [49] = false,
                [50] = false,
                [51] = false,
                [52] = false,
                [53] = false,
                [54] = false,
                [55] = false,
                [56] = true,
                [57] = false,
                [58] = true,
                [59] = false,
                [60] = true,
                [61] = false,
                [62] = true,
                [63] = true
            };
            // Must run after every other bit is set, because the CRC-8 covers bits 8 to 47.
            UpdateCrc(idSequence);
            return idSequence;
        }

        private BitArray CreateStateSequence()
        {
            // Same framing as the ID frame, except that bit 8 is true and bit 9 false, which
            // DCoilTDevice reads as a state frame.
            var stateSequence = new BitArray(64)
            {
                [0] = true,
                [1] = false,
                [2] = true,
                [3] = false,
                [4] = true,
                [5] = false,
                [6] = true,
                [7] = true,
                [8] = true,
                [9] = false,
                [10] = false,
                [11] = false,
                [12] = false,
                [13] = false,
                [14] = false,
                [15] = false,
                [16] = true,
                [17] = true,
                [18] = true,
                [19] = false,
                [20] = false,
                [21] = false,
                [22] = false,
                [23] = false,
                [24] = false,
                [25] = false,
                [26] = false,
                [27] = false,
                [28] = false,
                [29] = false,
                [30] = false,
                [31] = false,
                [32] = false,
                [33] = false,
                [34] = false,
                [35] = false,
                [36] = false,
                [37] = false,
                [38] = false,
                [39] = false,
                [40] = false,
                [41] = false,
                [42] = false,
                [43] = false,
                [44] = false,
                [45] = false,
                [46] = false,
                [47] = false,
                [48] = false,
                [49] = false,
                [50] = false,
                [51] = false,
                [52] = false,
                [53] = false,
                [54] = false,
                [55] = false,
                [56] = true,
                [57] = false,
                [58] = true,
                [59] = false,
                [60] = true,
                [61] = false,
                [62] = true,
                [63] = true
            };
            UpdateCrc(stateSequence);
            return stateSequence;
        }

        #endregion

        #region implements ICoilSocket

        /// <inheritdoc />
        public void StartRead()
        {
        }

        /// <inheritdoc />
        public void Read(Action<IEnumerable<BitArray>> readAction)
        {
            // The callback receives both frames synchronously, so DCoilTDevice's constructor has
            // decoded them before it returns.
            readAction.Invoke(sequences);
        }

        /// <inheritdoc />
        public void SendCommand(byte commandByte, byte[] commandParameters = null, bool immediately = false)
        {
            // Bits are tested in the order 0x80, 0x20, 0x10, so a byte with several set, such as
            // 0xA0, selects firmware mode.
            if ((commandByte & 0x80) == 0x80)
            {
                // Write command
                writeMode = WriteMode.UpdateFirmware;
            }
            else if ((commandByte & 0x20) == 0x20)
            {
                // Null parameters give an empty payload; the check below then compares against
                // null and fails, so the frame stays unchanged while the mode still switches.
                var payload = commandParameters?.Take(5).ToArray() ?? new byte[0];
                for (var i = 0; i < payload?.Length; i++)
                    payload[i] = ReverseBits(payload[i]);

                var crc = new Crc8().ComputeHash(payload)[0];
                // The descriptor is accepted only if its last byte is the bit-reversed CRC-8 of
                // the bit-reversed first five bytes.
                if (commandParameters?.Last() == ReverseBits(crc))
                {
                    // The payload is still bit-reversed here: byte 0 goes to bits 8 to 15 and byte
                    // 1 to bits 16 to 23. Bytes 2 to 4 go in reversed order to bits 24 to 47, and
                    // the CRC goes to bits 48 to 55.
                    SetBits(idSequence, 8, new[] {payload[0]});
                    SetBits(idSequence, 16, new[] {payload[1]});
                    SetBits(idSequence, 24, payload.Skip(2).Reverse().ToArray());
                    SetBits(idSequence, 48, new[] {crc});
                }

                writeMode = WriteMode.UpdateIdSequence;
            }
            else if ((commandByte & 0x10) == 0x10)
            {
                writeMode = WriteMode.StoreConfigurationNonVolatile;
            }
            else
            {
                writeMode = WriteMode.Unknown;
            }

            // Because every command restarts the offset, an upload always begins at byte 0 of the
            // image.
            writeOffset = 0;
        }

        /// <summary>
        /// Reverses the order of all the bits taken from the array; the callers here pass only one
        /// byte.
        /// </summary>
        private byte[] ReverseBits(byte[] data)
        {
            var array = new BitArray(data);
            var boolArray = new bool[8 * data.Length];
            array.CopyTo(boolArray, 0);
            Array.Reverse(boolArray);
            var reversedArray = new BitArray(boolArray);
            return reversedArray.ToBytes(false);
        }

        private byte ReverseBits(byte data)
        {
            return ReverseBits(new[] {data})[0];
        }

        /// <inheritdoc />
        public virtual void Write(byte[] data, Action<byte[]> receiveAckAction)
        {
            // Modes other than firmware update and ID update ack 0x00, which DCoilTDevice counts
            // as a failed block.
            var result = new byte[] {0x00};

            switch (writeMode)
            {
                case WriteMode.UpdateFirmware:
                    result = WriteFirmware(data);
                    break;

                case WriteMode.UpdateIdSequence:
                    result = WriteIdSequence();
                    break;
            }

            receiveAckAction(result);
        }

        // Update Firmware command: Transferred via data channel = 1024 bytes
        private byte[] WriteFirmware(byte[] chunk)
        {
            try
            {
                // A block that would run past the end of the image makes Array.Copy throw, and
                // that is rethrown as IOException.
                Array.Copy(chunk, 0, firmware, writeOffset, chunk.Length);
                writeOffset += chunk.Length;
                // 0x06 is the per-block acknowledgement that DCoilTDevice.WasFirmwareSuccessful
                // requires.
                return new byte[] {0x6};
            }
            catch (Exception ex)
            {
                throw new IOException("Error while writing coil firmware", ex);
            }
        }

        // Update Configuration Command: No data
        private byte[] WriteIdSequence() { return new byte[] {0x6}; }

        /// <inheritdoc />
        public virtual void Flush(Func<byte[], bool> verifyCrcFunction)
        {
            var result = new byte[] {0x00, 0x00}; // == 2 bytes MUST be 2 bytes

            switch (writeMode)
            {
                case WriteMode.UpdateFirmware:
                    // The CRC-16 covers the whole image buffer, not only the bytes written since
                    // the last command.
                    result = StopWriteFirmare();
                    break;

                case WriteMode.UpdateIdSequence:
                    result = StopWriteIdSequence();
                    break;
            }

            // Reverse "result" because it is returned in LoHi byte order.
            Array.Reverse(result);

            // The callback gets the CRC bytes in reversed order; false aborts with
            // InvalidOperationException, true ends the flush quietly.
            if (!verifyCrcFunction(result))
                throw new InvalidOperationException("Firmware update failed - checksum does not match");
        }

        private byte[] StopWriteFirmare() { return CalculateCrc16(firmware); }

        /// <summary>
        /// An ID update reports two zero bytes as its CRC.
        /// </summary>
        private byte[] StopWriteIdSequence() { return new byte[2]; }

        #endregion

        #region methods

        private void UpdateCrc(BitArray sequence)
        {
            // Takes the five bytes in bits 8 to 47 and writes their CRC-8 into bits 48 to 55,
            // matching bytes 1 to 6 that ReadResponseHandler checks.
            var beforeCrc = GetBytes(sequence, 8, 5 * 8);
            var bytes = CalculateCrc8(beforeCrc);
            SetBits(sequence, 6 * 8, bytes);
        }

        private byte[] GetBytes(BitArray bits, int offset, int count)
        {
            // Copies count bits starting at offset into a new array, so the source frame is not
            // changed.
            var array = new BitArray(count);
            for (var index = 0; index < count; index++)
                array[index] = bits[offset + index];

            return array.ToBytes(true);
        }

        private byte[] CalculateCrc8(byte[] bytes)
        {
            using (var crc = new Crc8(0x07, 0, true, false))
            {
                return crc.ComputeHash(bytes);
            }
        }

        private byte[] CalculateCrc16(byte[] bytes)
        {
            using (var crc = new Crc16Ccitt(0x1021, 0, false, true))
            {
                return crc.ComputeHash(bytes, 0, bytes.Length);
            }
        }

        private void SetBits(BitArray bits, int offset, byte[] bytes)
        {
            var array = new BitArray(bytes);
            // Writing runs backwards from the end of the field, so a byte's most significant bit
            // (BitArray index 7) lands at offset. With several bytes, the last byte fills the
            // first eight positions, which is why SendCommand reverses the serial bytes.
            offset = offset + array.Length - 1;
            for (var index = 0; index < array.Length; index++)
                bits[offset - index] = array[index];
        }

        #endregion
    }
}
