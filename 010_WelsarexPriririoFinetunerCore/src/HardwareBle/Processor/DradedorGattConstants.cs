using System;
using Arendi.BleLibrary.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    /// <summary>
    /// GATT service and characteristic UUIDs; each is a 16-bit short id placed in the first field
    /// of a shared 128-bit base UUID.
    /// </summary>
    public class DradedorGattConstants
    {
        /// <summary>
        /// Service containg all characteristics accessible by every capable device.
        /// </summary>
        public static readonly Guid DradedorCommonService = ConvertToLongDradedorUuid(0x0001);

        /// <summary>
        /// Characteristic containing the firmware version of the device.
        /// </summary>
        public static readonly Guid FirmwareVersionCharacteristic = ConvertToLongDradedorUuid(0x0002);

        /// <summary>
        /// Characteristic containing a unique id for each device.
        /// </summary>
        public static readonly Guid ProcessorIdCharacteristic = ConvertToLongDradedorUuid(0x0004);

        /// <summary>
        /// Characteristic used to detect the point when to generate key from PID by backend.
        /// </summary>
        public static readonly Guid Wi2CPidCharacteristic = ConvertToLongDradedorUuid(0x0009);

        /// <summary>
        /// Characteristic containing a random value used as a part of generating i2c key for FSP and PSP
        /// </summary>
        public static readonly Guid Wi2CRandomNumberCharacteristic = ConvertToLongDradedorUuid(0x000B);

        /// <summary>
        /// Characteristic used to detect the point when to generate key from PID by backend for Dradedor SecureOne.
        /// </summary>
        public static readonly Guid Wi2CPidMsoCharacteristic = ConvertToLongDradedorUuid(0x000D);

        /// <summary>
        /// Characteristic used to get the current value of the Wi2C packet id. Also used to initiate a secure I2c session.
        /// </summary>
        public static readonly Guid Wi2CSessionCharacteristic = ConvertToLongDradedorUuid(0x000E);

        /// <summary>
        /// Service for retrieving/setting audio volume and mute state
        /// </summary>
        public static readonly Guid AudioControlService = ConvertToLongDradedorUuid(0x040A);

        /// <summary>
        /// Characteristic containing datapoints for audio.
        /// </summary>
        public static readonly Guid AudioControlPointCharacteristic = ConvertToLongDradedorUuid(0x040C);
        
        // FDT Characteristics

        /// <summary>
        /// Service for preforming FDT actions.
        /// </summary>
        public static readonly Guid ModelFramedDataTransferService = ConvertToLongDradedorUuid(0x0420);

        /// <summary>
        /// Characteristic used for commanding the processor to perform an FDT action.
        /// </summary>
        public static readonly Guid FdtControlPointCharacteristicCommand = ConvertToLongDradedorUuid(0x0422);

        /// <summary>
        /// Characteristic used to get the response from the processor from a given command.
        /// </summary>
        public static readonly Guid FdtControlPointCharacteristicResponse = ConvertToLongDradedorUuid(0x0424);
        
        public static Guid ConvertToLongDradedorUuid(ushort shortUuid)
        {
            // The short id fills the low 16 bits of the first field, so 0x0004 gives a first field
            // of 0x00000004 and the other fields are the same for every id.
            return new Guid((uint)(0x00000000 | shortUuid), 0xe740, 0x4054, 0xad, 0x0c, 0x17, 0x06, 0x2f, 0x3d, 0xab, 0x85);
        }
    }
}
