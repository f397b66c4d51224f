/*
 * Reads a battery's state over I2C. Read sends three commands in a fixed order: charge, health,
 * then average current. Each goes through ReadFromExternalInterface, which writes the command byte
 * and its CRC-16 to device address 0x65 and reads back a framed, CRC-checked reply. It returns the
 * payload bytes or throws. The constructor decodes one byte each for charge and health and two
 * bytes for current.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Hash;

namespace Dradedor.Core.Hardware.Contracts.Processors.Status
{
    public class BatteryInformation
    {
        private const int commandGetChargeState = 0x12;
        private const int commandGetHealthState = 0x13;
        private const int commandGetAverageCurrent = 0x15;

        private BatteryInformation(
            IReadOnlyList<byte> chargeState,
            IReadOnlyList<byte> healthState,
            IReadOnlyList<byte> averageCurrent)
        {
            ChargeState = chargeState[0];
            HealthState = healthState[0];
            // The bytes are high byte first, and the short cast makes the value signed. For
            // example, 0xFF, 0x38 gives 65336, which becomes -200.
            AverageCurrent = (short)(averageCurrent[0] * 256 + averageCurrent[1]);
            // Only values above 50 are High; exactly 50 is Low.
            HealthIndication = HealthState > 50 ? BatteryHealthIndication.High : BatteryHealthIndication.Low;
        }

        public int ChargeState { get; }
        public int HealthState { get; }
        public BatteryHealthIndication HealthIndication { get; }
        public short AverageCurrent { get; }

        internal static BatteryInformation Read(II2cSocket socket, CancellationToken cancellationToken)
        {
            var chargeState = ReadFromExternalInterface(socket, commandGetChargeState, 1, cancellationToken);
            var healthState = ReadFromExternalInterface(socket, commandGetHealthState, 1, cancellationToken);
            var averageCurrent = ReadFromExternalInterface(socket, commandGetAverageCurrent, 2, cancellationToken);

            return new BatteryInformation(chargeState, healthState, averageCurrent);
        }

        private static byte[] ReadFromExternalInterface(
            II2cSocket socket,
            byte commandId,
            int bytesToRead,
            CancellationToken cancellationToken)
        {
            var commandIdArray = new[] { commandId };

            // The same CRC instance both signs the request and checks the reply.
            var crc16 = HashFactory.CRC16(0x1021, 0xFFFF, true, true);
            var crc = crc16.Compute(commandIdArray);

            var commands = new List<I2cCmdBase>();
            // Writes the command byte followed by both CRC bytes, in the order Compute returns
            // them.
            commands.Add(new I2cCmdWrite(0x65, new[] { commandIdArray[0], crc[0], crc[1] }));
            // Reads 3 + n bytes: one leading byte, the n payload bytes, then two CRC bytes.
            commands.Add(new I2cCmdRead(0x65, 3 + bytesToRead, true, TimeSpan.FromMilliseconds(20)));

            // Any exception from Execute or from cancellation propagates to the caller of Read.
            var cmdResult = socket.Execute(commands, cancellationToken);

            if (cmdResult.Count == 0)
            {
                throw new InvalidOperationException("I2C command returned no data for battery charge.");
            }

            // Only the last result is used, which is the read command's.
            var readStatus = cmdResult[cmdResult.Count - 1].Data;
            if (readStatus.HasValue)
            {
                var checkSum = crc16.Compute(readStatus.Value);

                // The CRC computed over the whole reply, including its trailing CRC bytes, comes
                // out zero when the reply is intact.
                if (checkSum[0] == 0 && checkSum[1] == 0)
                {
                    var status = new byte[bytesToRead];
                    // Skips the leading byte and copies exactly the payload.
                    Buffer.BlockCopy(readStatus.Value, 1, status, 0, bytesToRead);
                    return status;
                }

                // Every command uses this same message text, including the health and current
                // reads.
                throw new InvalidOperationException("I2C command returned invalid data (wrong CRC) for battery charge.");
            }

            throw new InvalidOperationException("I2C command returned no data for battery charge.");
        }
    }
}
