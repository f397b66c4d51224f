/*
 * Holds one patient's personal, implant and processor settings in readonly fields and converts
 * them to and from a SerializableDataBag. The public constructor takes every value directly. The
 * internal constructor reads the same fields back from a bag by numeric key, and
 * CreateSerializableDataBag writes them under those keys. Deserialize turns a byte image into a
 * bag with DataBagBinarySerializer and then runs the bag constructor, so writing and reading must
 * use identical key numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Common;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using ImplantType = Dradedor.Core.CommonTypes.ImplantType;
using HearingAidType = Dradedor.Core.CommonTypes.HearingAidType;
using CoilMagnetStrength = Dradedor.Core.CommonTypes.CoilMagnetStrength;

namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
	/// <summary>
	/// Both constructors give the base DescriptiveDataType.Patient, and CreateSerializableDataBag
	/// extends the bag the base creates rather than starting a new one.
	/// </summary>
	public class PatientDescriptiveData : BlockRootDescriptiveData
	{
		// value-types
		public readonly Guid Identity;
		public readonly string Title;
		public readonly Gender Gender;
		public readonly string FirstName;
		public readonly string MiddleName;
		public readonly string LastName;
		public readonly DateTime Birthday;
		public readonly EarSide EarSide;
		public readonly Etiology Etiology;
		public readonly string EtiologyUserSpecified;
		public readonly DateTime DeafnessOnsetDate;
		public readonly DateTime SurgicalDate;
		public readonly string ImplantSerialNumber;
		public readonly ImplantType ImplantType;
		public readonly ElectrodeType ElectrodeType;
		/// <summary>
		/// Kept private as arrays so the bag constructor can fill them by ref and
		/// CreateSerializableDataBag can add them as array primitives; callers reach them through
		/// the read-only list properties.
		/// </summary>
		private readonly byte[] disabledChannels;
		private readonly byte[] disabledChannelsReason;
		private readonly string[] disabledChannelsOtherReason;
		public readonly bool IsEAS;
		public readonly CoilType ProcessorCoilType;
		public readonly CoilMagnetStrength ProcessorCoilMagnetStrength;
		public readonly string ProcessorCoilMagnetStrengthUserSpecified;
		public readonly HearingAidType HearingAidType;
		public readonly double HearingAidDelay;

		public PatientDescriptiveData(
			string softwareProduct,
			string softwareVersion,
			DateTime creationTimestamp,
			DateTime modificationTimestamp,
			string hardwareProduct,
			string hardwareVersion,
			string hardwareSerialNumber,
			Guid identity,
			string title,
			Gender gender,
			string firstName,
			string middleName,
			string lastName,
			DateTime birthday,
			EarSide earSide,
			Etiology etiology,
			string etiologyUserSpecified,
			DateTime deafnessOnsetDate,
			DateTime surgicalDate,
			string implantSerialNumber,
			ImplantType implantType,
			ElectrodeType electrodeType,
			IEnumerable<byte> disabledChannels,
			IEnumerable<byte> disabledChannelsReason,
			IEnumerable<string> disabledChannelsOtherReason,
			bool isEAS,
			CoilType processorCoilType,
			CoilMagnetStrength processorCoilMagnetStrength,
			string processorCoilMagnetStrengthUserSpecified,
			HearingAidType hearingAidType,
			double hearingAidDelay) :
			base(
				DescriptiveDataType.Patient,
				DescriptiveDataVersion.V1,
				softwareProduct,
				softwareVersion,
				creationTimestamp,
				modificationTimestamp,
				hardwareProduct,
				hardwareVersion,
				hardwareSerialNumber)
		{
			this.Identity = identity;
			this.Title = title;
			this.Gender = gender;
			this.FirstName = firstName;
			this.MiddleName = middleName;
			this.LastName = lastName;
			this.Birthday = birthday;
			this.EarSide = earSide;
			this.Etiology = etiology;
			this.EtiologyUserSpecified = etiologyUserSpecified;
			this.DeafnessOnsetDate = deafnessOnsetDate;
			this.SurgicalDate = surgicalDate;
			this.ImplantSerialNumber = implantSerialNumber;
			this.ImplantType = implantType;
			this.ElectrodeType = electrodeType;
			// ToArray copies each sequence, so later changes to the caller's collection do not
			// reach this object; a null sequence throws ArgumentNullException here.
			this.disabledChannels = disabledChannels.ToArray();
			this.disabledChannelsReason = disabledChannelsReason.ToArray();
			this.disabledChannelsOtherReason = disabledChannelsOtherReason.ToArray();
			this.IsEAS = isEAS;
			this.ProcessorCoilType = processorCoilType;
			this.ProcessorCoilMagnetStrength = processorCoilMagnetStrength;
			this.ProcessorCoilMagnetStrengthUserSpecified = processorCoilMagnetStrengthUserSpecified;
			this.HearingAidType = hearingAidType;
			this.HearingAidDelay = hearingAidDelay;
		}

		/// <summary>
		/// Rebuilds the object from a bag such as DataBagBinarySerializer.Deserialize returns; the
		/// base constructor is told to expect the Patient type.
		/// </summary>
		internal PatientDescriptiveData(SerializableDataBag source) :
			base(source, DescriptiveDataType.Patient)
		{
			// Only bag version 1 is understood; any other version throws NotSupportedException, so
			// a bag with a different layout needs its own branch here.
			if (source.Version == 1)
			{
				// Passing readonly fields by ref is allowed because this runs in a constructor.
				// Each key must match the one CreateSerializableDataBag uses for the same field,
				// e.g. 15 for disabledChannels. Enum fields go through CopyPrimitiveToEnum, the
				// rest through CopyPrimitive.
				source.CopyPrimitive((ushort)0, ref this.Identity);
				source.CopyPrimitive((ushort)1, ref this.Title);
				source.CopyPrimitiveToEnum((ushort)2, ref this.Gender);
				source.CopyPrimitive((ushort)3, ref this.FirstName);
				source.CopyPrimitive((ushort)4, ref this.MiddleName);
				source.CopyPrimitive((ushort)5, ref this.LastName);
				source.CopyPrimitive((ushort)6, ref this.Birthday);
				source.CopyPrimitiveToEnum((ushort)7, ref this.EarSide);
				source.CopyPrimitiveToEnum((ushort)8, ref this.Etiology);
				source.CopyPrimitive((ushort)9, ref this.EtiologyUserSpecified);
				source.CopyPrimitive((ushort)10, ref this.DeafnessOnsetDate);
				source.CopyPrimitive((ushort)11, ref this.SurgicalDate);
				source.CopyPrimitive((ushort)12, ref this.ImplantSerialNumber);
				source.CopyPrimitiveToEnum((ushort)13, ref this.ImplantType);
				source.CopyPrimitiveToEnum((ushort)14, ref this.ElectrodeType);
				source.CopyPrimitive((ushort)15, ref this.disabledChannels);
				source.CopyPrimitive((ushort)16, ref this.disabledChannelsReason);
				source.CopyPrimitive((ushort)17, ref this.disabledChannelsOtherReason);
				source.CopyPrimitive((ushort)18, ref this.IsEAS);
				source.CopyPrimitiveToEnum((ushort)19, ref this.ProcessorCoilType);
				source.CopyPrimitiveToEnum((ushort)20, ref this.ProcessorCoilMagnetStrength);
				source.CopyPrimitive((ushort)21, ref this.ProcessorCoilMagnetStrengthUserSpecified);
				source.CopyPrimitiveToEnum((ushort)22, ref this.HearingAidType);
				source.CopyPrimitive((ushort)23, ref this.HearingAidDelay);
			}
			else
			{
				throw new NotSupportedException("Descriptive data version not supported.");
			}
		}

		/// <summary>
		/// Expects the full framed image Serialize produces: length prefix, name, version, bag and
		/// CRC. A bad length, CRC, name or version raises ArgumentException from the serializer,
		/// and a bag version other than 1 raises NotSupportedException from the constructor.
		/// </summary>
		public static PatientDescriptiveData Deserialize(byte[] image)
		{
			using (var stream = new MemoryStream(image))
			{
				return new PatientDescriptiveData(new DataBagBinarySerializer().Deserialize(stream));
			}
		}

		/// <summary>
		/// Names for keys 0 to 23. The bag constructor and CreateSerializableDataBag write the same
		/// values as literals, so any renumbering has to change all three places.
		/// </summary>
		private static class Keys
		{
			public const ushort Identity = 0;
			public const ushort Title = 1;
			public const ushort Gender = 2;
			public const ushort FirstName = 3;
			public const ushort MiddleName = 4;
			public const ushort LastName = 5;
			public const ushort Birthday = 6;
			public const ushort EarSide = 7;
			public const ushort Etiology = 8;
			public const ushort EtiologyUserSpecified = 9;
			public const ushort DeafnessOnsetDate = 10;
			public const ushort SurgicalDate = 11;
			public const ushort ImplantSerialNumber = 12;
			public const ushort ImplantType = 13;
			public const ushort ElectrodeType = 14;
			public const ushort DisabledChannels = 15;
			public const ushort DisabledChannelsReason = 16;
			public const ushort DisabledChannelsOtherReason = 17;
			public const ushort IsEAS = 18;
			public const ushort ProcessorCoilType = 19;
			public const ushort ProcessorCoilMagnetStrength = 20;
			public const ushort ProcessorCoilMagnetStrengthUserSpecified = 21;
			public const ushort HearingAidType = 22;
			public const ushort HearingAidDelay = 23;
		}

		/// <summary>
		/// Returns the private array itself typed as a read-only list; no copy is made per call.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<byte> DisabledChannels
		{
			get { return this.disabledChannels; }
		}

		public System.Collections.Generic.IReadOnlyList<byte> DisabledChannelsReason
		{
			get { return this.disabledChannelsReason; }
		}

		public System.Collections.Generic.IReadOnlyList<string> DisabledChannelsOtherReason
		{
			get { return this.disabledChannelsOtherReason; }
		}

		/// <summary>
		/// Starts from the base bag and adds one primitive per field under keys 0 to 23. Trailing
		/// arguments such as 50, 100, -1, false or a System.TypeCode are interpreted by
		/// SerializableDataBag.AddPrimitive.
		/// </summary>
		internal override SerializableDataBag CreateSerializableDataBag()
		{
			var result = base.CreateSerializableDataBag();

			result.AddPrimitive((ushort)0, this.Identity);
			result.AddPrimitive((ushort)1, this.Title, 50);
			result.AddPrimitive((ushort)2, this.Gender);
			result.AddPrimitive((ushort)3, this.FirstName, 100);
			result.AddPrimitive((ushort)4, this.MiddleName, 100);
			result.AddPrimitive((ushort)5, this.LastName, 100);
			result.AddPrimitive((ushort)6, this.Birthday, false);
			result.AddPrimitive((ushort)7, this.EarSide);
			result.AddPrimitive((ushort)8, this.Etiology);
			result.AddPrimitive((ushort)9, this.EtiologyUserSpecified, 100);
			result.AddPrimitive((ushort)10, this.DeafnessOnsetDate, false);
			result.AddPrimitive((ushort)11, this.SurgicalDate, false);
			result.AddPrimitive((ushort)12, this.ImplantSerialNumber, -1);
			result.AddPrimitive((ushort)13, this.ImplantType);
			result.AddPrimitive((ushort)14, this.ElectrodeType);
			// Arrays are added with an explicit element type, in the same form DeserializeArray
			// uses when it re-adds an array primitive with its element type and -1.
			result.AddPrimitive((ushort)15, this.disabledChannels, typeof(byte), -1);
			result.AddPrimitive((ushort)16, this.disabledChannelsReason, typeof(byte), -1);
			result.AddPrimitive((ushort)17, this.disabledChannelsOtherReason, typeof(string), 100);
			result.AddPrimitive((ushort)18, this.IsEAS);
			result.AddPrimitive((ushort)19, this.ProcessorCoilType);
			result.AddPrimitive((ushort)20, this.ProcessorCoilMagnetStrength);
			result.AddPrimitive((ushort)21, this.ProcessorCoilMagnetStrengthUserSpecified, 50);
			result.AddPrimitive((ushort)22, this.HearingAidType);
			// The field is a double but is added with System.TypeCode.Single; the bag constructor
			// reads key 23 back into the double field.
			result.AddPrimitive((ushort)23, this.HearingAidDelay, System.TypeCode.Single);

			return result;
		}
	}
}
