/*
 * Holds two flags, automatic power-off and link indicator light, on top of the common root block
 * fields, and moves them in and out of a keyed SerializableDataBag. The public constructor sets
 * them with type DCoilT and version V1. The bag constructor reads them back, but only for version
 * 1. CreateSerializableDataBag writes them after the base fields under keys 0 and 1.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    #region Using Directives

    using System;
    using Dradedor.Core.Hardware.Processors.DescriptiveData;

    #endregion Using Directives

    public class DCoilTDescriptiveData : BlockRootDescriptiveData
    {
        public DCoilTDescriptiveData(
            string softwareProduct,
            string softwareVersion,
            DateTime creationTimestamp,
            DateTime modificationTimestamp,
            string hardwareProduct,
            string hardwareVersion,
            string hardwareSerialNumber,
            bool autoPowerOff,
            bool linkIndicatorLight)
                : base(
                    DescriptiveDataType.DCoilT,
                    DescriptiveDataVersion.V1,
                    softwareProduct,
                    softwareVersion,
                    creationTimestamp,
                    modificationTimestamp,
                    hardwareProduct,
                    hardwareVersion,
                    hardwareSerialNumber)
        {
            this.AutoPowerOff = autoPowerOff;
            this.LinkIndicatorLight = linkIndicatorLight;
        }

        internal DCoilTDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.DCoilT)
        {
            // Any version other than 1 throws NotSupportedException.
            switch (source.Version)
            {
                case 1:
                    source.CopyPrimitive(Keys.AutoPowerOff, ref this.AutoPowerOff);
                    source.CopyPrimitive(Keys.LinkIndicatorLight, ref this.LinkIndicatorLight);
                    break;

                default:
                    throw new NotSupportedException("Descriptive data version not supported.");
            }
        }

        /// <summary>
        /// Both flags are readonly, so changing a value needs a new instance.
        /// </summary>
        public readonly bool AutoPowerOff;
        public readonly bool LinkIndicatorLight;

        internal override SerializableDataBag CreateSerializableDataBag()
        {
            var serializableDataBag = base.CreateSerializableDataBag();
            serializableDataBag.AddPrimitive(Keys.AutoPowerOff, this.AutoPowerOff);
            serializableDataBag.AddPrimitive(Keys.LinkIndicatorLight, this.LinkIndicatorLight);
            return serializableDataBag;
        }

        /// <summary>
        /// CopyPrimitive and AddPrimitive both use these constants, which keeps the two sides
        /// matched.
        /// </summary>
        private static class Keys
        {
            public const ushort AutoPowerOff = 0;
            public const ushort LinkIndicatorLight = 1;
        }
    }
}
