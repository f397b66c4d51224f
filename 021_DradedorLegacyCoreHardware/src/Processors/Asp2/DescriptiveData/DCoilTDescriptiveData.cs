/*
 * Holds three device switches (auto power off, link indicator light and status indicator light) on
 * top of the common block-root header, and maps them to and from a SerializableDataBag. The first
 * two switches are tagged V1. The status indicator light is tagged V2 and is read only from bags
 * not written at V1; otherwise it keeps its declared default of false. CreateSerializableDataBag
 * writes all three keys for every instance.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public class DCoilTDescriptiveData : BlockRootDescriptiveData
    {
        private static class Keys
        {
            public const ushort AutoPowerOff = 0;
            public const ushort LinkIndicatorLight = 1;
            public const ushort StatusIndicatorLight = 2;
        }

        private readonly DataItem<bool> autoPowerOffDataItem;

        private readonly DataItem<bool> linkIndicatorLightDataItem;

        /// <summary>
        /// Initialized at declaration so that, when the bag constructor returns early for a V1 bag,
        /// the field is still set to false tagged V2.
        /// </summary>
        private readonly DataItem<bool> statusIndicatorLightDataItem = (false, DescriptiveDataVersion.V2);

        public DCoilTDescriptiveData(
            string softwareProduct,
            string softwareVersion,
            DateTime creationTimestamp,
            DateTime modificationTimestamp,
            string hardwareProduct,
            string hardwareVersion,
            string hardwareSerialNumber,
            bool autoPowerOff,
            bool linkIndicatorLight,
            bool statusIndicatorLight) : base(DescriptiveDataType.DCTStatus,
                softwareProduct,
                softwareVersion,
                creationTimestamp,
                modificationTimestamp,
                hardwareProduct,
                hardwareVersion,
                hardwareSerialNumber)
        {
            this.autoPowerOffDataItem = (autoPowerOff, DescriptiveDataVersion.V1);
            this.linkIndicatorLightDataItem = (linkIndicatorLight, DescriptiveDataVersion.V1);
            this.statusIndicatorLightDataItem = (statusIndicatorLight, DescriptiveDataVersion.V2);
        }

        public DCoilTDescriptiveData(SerializableDataBag source) : base(source, DescriptiveDataType.DCTStatus)
        {
            // Each read returns (value, version byte), and the byte is turned back into a
            // DescriptiveDataVersion by that type's implicit conversion.
            var p1 = (source.GetPrimitive<bool>(Keys.AutoPowerOff));
            this.autoPowerOffDataItem = (p1.Item1, (DescriptiveDataVersion)p1.Item2);
            var p2 = (source.GetPrimitive<bool>(Keys.LinkIndicatorLight));
            this.linkIndicatorLightDataItem = (p2.Item1, (DescriptiveDataVersion)p2.Item2);
            // A V1 bag carries no StatusIndicatorLight key, so reading stops here and the declared
            // default stands.
            if (source.Version == DescriptiveDataVersion.V1) return;
            var p3 = (source.GetPrimitive<bool>(Keys.StatusIndicatorLight));
            this.statusIndicatorLightDataItem = (p3.Item1, (DescriptiveDataVersion)p3.Item2);
        }

        public bool AutoPowerOff => this.autoPowerOffDataItem.Value;

        public bool LinkIndicatorLight => this.linkIndicatorLightDataItem.Value;

        public bool StatusIndicatorLight => this.statusIndicatorLightDataItem.Value;

        /// <summary>
        /// V2 because the status indicator key is written for every instance.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        public override SerializableDataBag CreateSerializableDataBag()
        {
            SerializableDataBag serializableDataBag = base.CreateSerializableDataBag();
            serializableDataBag.AddItem(Keys.AutoPowerOff, this.autoPowerOffDataItem);
            serializableDataBag.AddItem(Keys.LinkIndicatorLight, this.linkIndicatorLightDataItem);
            serializableDataBag.AddItem(Keys.StatusIndicatorLight, this.statusIndicatorLightDataItem);
            return serializableDataBag;
        }
    }
}
