/*
 * Fixed 128-bit UUIDs for the ASHA GATT service and five of its characteristics. They are static
 * readonly Guids, so callers can compare the service and characteristic IDs found on a peripheral
 * against them.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    /// <summary>
    /// ASHA Service and Characteristic Uuids
    /// </summary>
    public class AshaConstants
    {
        /// <summary>
        /// Each Guid constructor takes its fields in the same order as the usual textual form of
        /// the UUID, and a match against a peripheral needs every byte to be equal.
        /// </summary>
        public static readonly Guid AshaService = new Guid(0x04f80f24, 0xd3f8, 0x493c, 0x90, 0x3e, 0x60, 0x56, 0x5d, 0x92, 0x25, 0xb6);
        public static readonly Guid ReadOnlyPropertiesCharacteristic = new Guid(0x6333893d, 0x7051, 0x11e3, 0xb3, 0x07, 0x08, 0x00, 0x20, 0x0C, 0x9A, 0x66);
        public static readonly Guid AudioControlPointCharacteristic = new Guid(0x922e90e2, 0xc557, 0x498c, 0x8f, 0x18, 0x82, 0x19, 0x33, 0xad, 0x9f, 0x86);
        public static readonly Guid AudioStatusPointCharacteristic = new Guid(0xb94017ea, 0xd6a0, 0x4c0d, 0xbe, 0x10, 0x5c, 0xc8, 0x53, 0xce, 0x63, 0xe4);
        public static readonly Guid VolumeCharacteristic = new Guid(0x00e4ca9e, 0x7f5e, 0x4b93, 0xbd, 0xfb, 0x34, 0x3c, 0xef, 0xdd, 0x53, 0x33);
        public static readonly Guid LePsmOutCharacteristic = new Guid(0x2d410339, 0x82b6, 0x42aa, 0xb3, 0x4f, 0x44, 0x79, 0xc6, 0x91, 0xb0, 0x2d);
    }
}
