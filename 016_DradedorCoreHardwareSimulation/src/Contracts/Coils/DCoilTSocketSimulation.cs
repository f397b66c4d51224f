/*
 * Simulates a coil socket that serves two 64-bit bit sequences to readers and accepts firmware or
 * ID writes. SendCommand picks a write mode from the command byte and resets the write offset.
 * Write then handles each data chunk in that mode and returns an acknowledgement, and Flush hands
 * a checksum for the mode to the caller's verifier. The ID sequence object is shared between the
 * read list and the ID update path, so an accepted ID command shows up on the next Read. Each
 * generated sequence carries a CRC8 of bits 8 to 47 in bits 48 onward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.Hardware.Contracts.Connectivity;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Hardware.Simulation.Contracts.Coils
{
    public class DCoilTSocketSimulation : ICoilSocket
    {
        /// <summary>
        /// Set by SendCommand and read by Write and Flush. Unknown and
        /// StoreConfigurationNonVolatile have no handling of their own, so they get the defaults: a
        /// single zero acknowledgement byte and a two-zero-byte checksum.
        /// </summary>
        private enum WriteMode
        {
            Unknown,
            UpdateFirmware,
            UpdateIdSequence,
            StoreConfigurationNonVolatile
        }

        /// <summary>
        /// Same instance as the first element of sequences; SendCommand edits it in place.
        /// </summary>
        private readonly BitArray idSequence;
        /// <summary>
        /// Holds exactly two entries, ID first and state second, built once in the constructor.
        /// </summary>
        private readonly IEnumerable<BitArray> sequences;
        /// <summary>
        /// Write copies chunks into this image at writeOffset, and Flush hashes its whole length,
        /// including bytes never written.
        /// </summary>
        private readonly byte[] firmware;

        /// <summary>
        /// Byte position for the next firmware chunk; each chunk advances it and every SendCommand
        /// resets it to 0.
        /// </summary>
        private int writeOffset = 0;
        /// <summary>
        /// Starts as Unknown, so Write and Flush called before any command fall back to the default
        /// acknowledgement and checksum.
        /// </summary>
        private WriteMode writeMode = WriteMode.Unknown;

        /// <summary>
        /// Caller-supplied arrays are kept by reference and used as given, with no CRC computed for
        /// them; only the generated default sequences pass through UpdateCrc.
        /// </summary>
        public DCoilTSocketSimulation(byte[] firmware = null, BitArray idSequence = null, BitArray stateSequence = null)
        {
            this.firmware = firmware ?? CreateFirmware();
            this.idSequence = idSequence ?? CreateIdSequence();

            stateSequence = stateSequence ?? CreateStateSequence();

            sequences = new[]
            {
                this.idSequence,
                stateSequence
            };
        }

        /// <summary>
        /// Default image of 24 KiB (24,576 zero bytes); with it, a firmware chunk that would run
        /// past byte 24,576 makes Write throw IOException.
        /// </summary>
        private byte[] CreateFirmware()
        {
            return new byte[1024 * 24];
        }

        private BitArray CreateIdSequence()
        {
            var result = new BitArray(64)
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

            // Overwrites bits 48 onward, which are false in the table above, with the CRC8 of bits
            // 8 to 47.
            UpdateCrc(result);

            return result;
        }

        private BitArray CreateStateSequence()
        {
            var result = new BitArray(64)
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

            // Same CRC step as the ID sequence, computed over this sequence's own bits 8 to 47.
            UpdateCrc(result);

            return result;
        }

        /// <summary>
        /// Nothing to prepare, because Read hands out the live sequences directly.
        /// </summary>
        public void StartRead()
        {
        }

        /// <summary>
        /// Passes the stored list itself, so the callback sees ID updates made by earlier commands.
        /// </summary>
        public void Read(Action<IEnumerable<BitArray>> readAction)
        {
            readAction(sequences);
        }

        public void SendCommand(byte commandByte, byte[] commandParameters = null, bool immediately = false)
        {
            // Bits are tested in the order 0x80, 0x20, 0x10, and the first match wins. For
            // example, 0xA0 selects UpdateFirmware and skips the ID update entirely.
            if ((commandByte & 0b_1000_0000) == 0b_1000_0000)
            {
                writeMode = WriteMode.UpdateFirmware;
            }
            else if ((commandByte & 0b_0010_0000) == 0b_0010_0000)
            {
                // Takes at most the first five parameter bytes and bit-reverses each one; null
                // parameters yield an empty array.
                var parameters = (commandParameters?.Take(5)?.ToArray()) ?? new byte[0];

                for (int i = 0; i < parameters.Length; i++)
                {
                    parameters[i] = ReverseBits(parameters[i]);
                }
            
                // CRC8 over the bit-reversed parameter bytes. The ID changes only when the last
                // byte of commandParameters equals this CRC with its bits reversed.
                var crc = HashFactory.CRC8().Compute(parameters)[0];

                // With null parameters the lifted comparison is false, so the ID sequence stays
                // unchanged but the mode still switches.
                if (commandParameters?.Last() == ReverseBits(crc))
                {
                    // SetBits stores a single byte most significant bit first, so parameters[0]
                    // fills bits 8 to 15 and parameters[1] fills bits 16 to 23.
                    SetBits(idSequence, 8, new[] { parameters[0] });
                    SetBits(idSequence, 16, new[] { parameters[1] });
                    // SetBits lays out a multi-byte array last byte first, so reversing [p2, p3,
                    // p4] to [p4, p3, p2] places p2 at bits 24 to 31, p3 at 32 to 39 and p4 at 40
                    // to 47.
                    SetBits(idSequence, 24, parameters.Skip(2).Reverse().ToArray());
                    // Stores the CRC as computed, not the bit-reversed form that was compared.
                    SetBits(idSequence, 48, new[] { crc });
                }

                // The mode is set whether or not the CRC matched, so the following Write still
                // acknowledges.
                writeMode = WriteMode.UpdateIdSequence;
            }
            else if ((commandByte & 0b_0001_0000) == 0b_0001_0000)
            {
                writeMode = WriteMode.StoreConfigurationNonVolatile;
            }
            else
            {
                writeMode = WriteMode.Unknown;
            }

            // Every command restarts firmware writing at byte 0, so a new firmware command
            // overwrites from the start of the image.
            writeOffset = 0;
        }

        /// <summary>
        /// Reverses the whole sequence of 8 * n bits rather than each byte on its own; for a single
        /// byte this mirrors its bit order.
        /// </summary>
        private byte[] ReverseBits(byte[] data)
        {
            var arr = new BitArray(data);
            var ex = new bool[8 * data.Length];
            arr.CopyTo(ex, 0);
            Array.Reverse(ex);
            var ba = new BitArray(ex);
            return ba.ToBytes();
        }

        /// <summary>
        /// Single-byte form, used for the command parameters and for the CRC comparison.
        /// </summary>
        private byte ReverseBits(byte data)
        {
            return ReverseBits(new byte[] { data })[0];
        }

        /// <summary>
        /// Virtual, so derived classes can replace the whole write handling.
        /// </summary>
        virtual public void Write(byte[] data, Action<byte[]> receiveAckAction)
        {
            // Left as one zero byte for the modes not handled below.
            var ack = new byte[1];

            switch (writeMode)
            {
                case WriteMode.UpdateFirmware:
                    ack = WriteFirmware(data);
                    break;

                case WriteMode.UpdateIdSequence:
                    ack = WriteIdSequence();
                    break;
            }

            receiveAckAction(ack);
        }

        private byte[] WriteFirmware(byte[] chunk)
        {
            try
            {
                // Array.Copy throws when the chunk is null or would end past the buffer. Both
                // cases surface as IOException, and writeOffset is not advanced.
                Array.Copy(chunk, 0, firmware, writeOffset, chunk.Length);
                writeOffset += chunk.Length;
                return new byte[] { 0x06 };
            }
            catch (Exception exception)
            {
                throw new System.IO.IOException("Error while writing coil firmware", exception);
            }
        }

        /// <summary>
        /// The ID data was already applied in SendCommand, so Write only acknowledges.
        /// </summary>
        private byte[] WriteIdSequence()
        {
            return new byte[] { 0x06 };
        }

        virtual public void Flush(Func<byte[], bool> verifyCrcFunction)
        {
            // Modes other than the two below pass two zero bytes to the verifier.
            byte[] crc = new byte[2];

            switch (writeMode)
            {
                case WriteMode.UpdateFirmware:
                    crc = StopWriteFirmare();
                    break;

                case WriteMode.UpdateIdSequence:
                    crc = StopWriteIdSequence();
                    break;
            }
            // Reverses the checksum's byte order before the verifier sees it.
            Array.Reverse(crc);

            // In every mode, a false result from the verifier throws InvalidOperationException.
            if (!verifyCrcFunction(crc)) throw new InvalidOperationException("Firmware update failed - checksum does not match");
        }

        private byte[] StopWriteFirmare()
        {
            // CRC16 with polynomial 0x1021 and initial value 0, over the entire buffer regardless
            // of how far writeOffset reached.
            return CalculateCrc16(firmware);
        }

        private byte[] StopWriteIdSequence()
        {
            // For an ID update the verifier receives two zero bytes.
            return new byte[2];
        }

        /// <summary>
        /// Hashes bits 8 to 47 and writes the hash into the sequence starting at bit 48, most
        /// significant bit first.
        /// </summary>
        private void UpdateCrc(BitArray sequence)
        {
            var bytesToCalculate = GetBytes(sequence, 8, 40);
            // CRC8 with polynomial 0x07, initial value 0 and appendZeroToInput set, whereas
            // SendCommand calls CRC8() with no arguments.
            var hashCalculator = HashFactory.CRC8((byte)0b_0000_0111, 0, appendZeroToInput: true);
            var hash = hashCalculator.Compute(bytesToCalculate);

            SetBits(sequence, 48, hash);
        }

        /// <summary>
        /// Copies count bits starting at offset into a new BitArray before packing; offset + count
        /// beyond bits.Length makes the indexer throw.
        /// </summary>
        private byte[] GetBytes(BitArray bits, int offset, int count)
        {
            var result = new BitArray(count);

            for (int i = 0; i < count; i++)
            {
                result[i] = bits[offset + i];
            }

            return result.ToBytes(reversedByteOrder: true);
        }

        private byte[] CalculateCrc16(byte[] bytes)
        {
            return HashFactory.CRC16(0b_0001_0000_0010_0001, 0, false, true).Compute(bytes);
        }

        /// <summary>
        /// Bit i of the BitArray built from bytes goes to index offset + length - 1 - i. For one
        /// byte at offset 8, its least significant bit lands at index 15 and its most significant
        /// bit at index 8.
        /// </summary>
        private void SetBits(BitArray bits, int offset, byte[] bytes)
        {
            var bitArray = new BitArray(bytes);
            offset = offset + bitArray.Length - 1;

            for (int i = 0; i < bitArray.Length; i++)
            {
                bits[offset - i] = bitArray[i];
            }
        }
    }
}
