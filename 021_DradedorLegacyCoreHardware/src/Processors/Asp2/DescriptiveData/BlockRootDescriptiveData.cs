/*
 * Adds the header fields shared by every block-root record: software product and version, creation
 * and modification timestamps, and hardware product, version and serial number. One constructor
 * wraps supplied values as V1 items. The other reads them from a bag after the base class has
 * checked the bag's type. CreateSerializableDataBag adds these fields under keys 10001 to 10007
 * and then returns the bag for subclasses to extend.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// Base class for a record at the root of a block. It always uses public id 0 when built from
    /// values.
    /// </summary>
    public abstract class BlockRootDescriptiveData : BaseDescriptiveData
    {
        /// <summary>
        /// Header items. All of them are required, and each keeps the version it was created or
        /// read with.
        /// </summary>
        private readonly DataItem<string> softwareProductDataItem;
		private readonly DataItem<string> softwareVersionDataItem;
	    private readonly DataItem<DateTime> creationTimestampDataItem;
	    private readonly DataItem<DateTime> modificationTimestampDataItem;

	    private readonly DataItem<string> hardwareProductDataItem;
	    private readonly DataItem<string> hardwareVersionDataItem;
	    private readonly DataItem<string> hardwareSerialNumberDataItem;

        /// <summary>
        /// Kept at 10001 and above so they stay apart from subclass keys, which share the same bag.
        /// </summary>
        private static class Keys
        {
            public const ushort SoftwareProduct = 10001;
	        public const ushort SoftwareVersion = 10002;
	        public const ushort CreationTimestamp = 10003;
	        public const ushort ModificationTimestamp = 10004;
	        public const ushort HardwareProduct = 10005;
	        public const ushort HardwareVersion = 10006;
	        public const ushort HardwareSerialNumber = 10007;
        }

		/// <summary>
		/// Every header value is tagged V1 regardless of its content, including null or empty
		/// strings.
		/// </summary>
		protected BlockRootDescriptiveData(
			DescriptiveDataType type,
            string softwareProduct,
            string softwareVersion,
	        DateTime creationTimestamp,
	        DateTime modificationTimestamp,
	        string hardwareProduct,
	        string hardwareVersion,
            string hardwareSerialNumber)
			: base(type, 0) // Note: The publicId must be 0 for the block root of any descriptive data entity.
		{
            softwareProductDataItem = (softwareProduct, DescriptiveDataVersion.V1);
            softwareVersionDataItem = (softwareVersion, DescriptiveDataVersion.V1);

            creationTimestampDataItem = (creationTimestamp, DescriptiveDataVersion.V1);
            modificationTimestampDataItem = (modificationTimestamp, DescriptiveDataVersion.V1);

            hardwareProductDataItem = (hardwareProduct, DescriptiveDataVersion.V1);
            hardwareVersionDataItem = (hardwareVersion, DescriptiveDataVersion.V1);
            hardwareSerialNumberDataItem = (hardwareSerialNumber, DescriptiveDataVersion.V1);
        }

		/// <summary>
		/// Each string field is read with its stored version, and the one tuple variable is reused
		/// from field to field. The public id comes from the bag here instead of being forced to 0.
		/// </summary>
		protected BlockRootDescriptiveData(SerializableDataBag source, DescriptiveDataType type) : base(source, type)
		{
            (string primitive, byte version) tuple = source.GetPrimitive<string>(Keys.SoftwareProduct);
            softwareProductDataItem = (tuple.primitive, (DescriptiveDataVersion) tuple.version);

            tuple = source.GetPrimitive<string>(Keys.SoftwareVersion);
            softwareVersionDataItem = (tuple.primitive, (DescriptiveDataVersion)tuple.version);

            // Timestamps use a dedicated DateTime getter rather than a string primitive.
            creationTimestampDataItem = source.GetDateTimeItem(Keys.CreationTimestamp);
            modificationTimestampDataItem = source.GetDateTimeItem(Keys.ModificationTimestamp);

            tuple = source.GetPrimitive<string>(Keys.HardwareProduct);
            hardwareProductDataItem = (tuple.primitive, (DescriptiveDataVersion)tuple.version);

            tuple = source.GetPrimitive<string>(Keys.HardwareVersion);
            hardwareVersionDataItem = (tuple.primitive, (DescriptiveDataVersion)tuple.version);

            tuple = source.GetPrimitive<string>(Keys.HardwareSerialNumber);
            hardwareSerialNumberDataItem = (tuple.primitive, (DescriptiveDataVersion)tuple.version);
        }

		public string SoftwareProduct => this.softwareProductDataItem.Value;
		public string SoftwareVersion => this.softwareVersionDataItem.Value;
		public DateTime CreationTimestamp => this.creationTimestampDataItem.Value;
		public DateTime ModificationTimestamp => this.modificationTimestampDataItem.Value;
		public string HardwareProduct => this.hardwareProductDataItem.Value;
		public string HardwareVersion => this.hardwareVersionDataItem.Value;
		public string HardwareSerialNumber => this.hardwareSerialNumberDataItem.Value;

		/// <summary>
		/// Extends the header bag from BaseDescriptiveData with the seven root fields. Subclass
		/// overrides call this and then append their own items.
		/// </summary>
		public override SerializableDataBag CreateSerializableDataBag()
		{
			SerializableDataBag dataBag = base.CreateSerializableDataBag();
            dataBag.AddItem(Keys.SoftwareProduct, this.softwareProductDataItem);
			dataBag.AddItem(Keys.SoftwareVersion, this.softwareVersionDataItem);

            // Only the two timestamp items are added with an extra true argument. The string
            // fields use the two-argument form.
            dataBag.AddItem(Keys.CreationTimestamp, this.creationTimestampDataItem,true);
	        dataBag.AddItem(Keys.ModificationTimestamp, this.modificationTimestampDataItem,true);

            dataBag.AddItem(Keys.HardwareProduct, this.hardwareProductDataItem);
	        dataBag.AddItem(Keys.HardwareVersion, this.hardwareVersionDataItem);
	        dataBag.AddItem(Keys.HardwareSerialNumber, this.hardwareSerialNumberDataItem);
            return dataBag;
	    }
	}
}
