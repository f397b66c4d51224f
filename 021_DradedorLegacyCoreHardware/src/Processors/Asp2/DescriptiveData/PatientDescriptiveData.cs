/*
 * Holds a patient record: personal, implant, disabled-channel, processor-coil and contralateral
 * hearing aid details, each wrapped in a DataItem tagged with descriptive data version V2. An
 * instance is built either from plain values or from a SerializableDataBag, and
 * CreateSerializableDataBag turns it back into a bag. Reading from a V1 bag takes plain
 * primitives, while any other bag version holds every field as an encrypted byte array that the
 * shared Encryption instance decrypts. Writing always encrypts, so a V1 record comes back out in
 * encrypted form. Absent optional values are left out of the bag, and reading a missing optional
 * key gives the absent value again.
 */
namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using CommonTypes;
  using Processors.DescriptiveData;
  using Utility.Common;
  using Utility.Common.Crypto;

  /// <summary>
  /// Field values never change after construction; every public property reads straight from its
  /// DataItem.
  /// </summary>
  public class PatientDescriptiveData : BlockRootDescriptiveData
  {
    /// <summary>
    /// Bag keys for each field, used by both the reading constructor and CreateSerializableDataBag,
    /// so changing a value would make existing bags be read under a different key.
    /// </summary>
    private static class Keys
    {
      public const ushort Identity = 0;
      public const ushort Title = 1;
      public const ushort Gender = 2;
      public const ushort FirstName = 3;
      public const ushort MiddleName = 4;
      public const ushort LastName = 5;
      public const ushort BirthDate = 6;
      public const ushort EarSide = 7;
      public const ushort Etiology = 8;
      public const ushort EtiologyUserSpecified = 9;
      public const ushort DeafnessOnsetDate = 10;
      public const ushort SurgicalDate = 11;
      public const ushort ImplantSerialNumber = 12;
      public const ushort ImplantType = 13;
      public const ushort ElectrodeArrayType = 14;
      public const ushort DisabledChannelIndices = 15;
      public const ushort DisabledChannelReasons = 16;
      public const ushort DisabledChannelOtherReasons = 17;
      /// <summary>
      /// Numbering skips from 17 to 19; no constant here uses 18.
      /// </summary>
      public const ushort ProcessorCoilType = 19;
      public const ushort ProcessorCoilMagnetStrength = 20;
      public const ushort ProcessorCoilMagnetStrengthUserSpecified = 21;
      public const ushort ContralateralHearingAidType = 22;
      public const ushort ContralateralHearingAidDelayMilliseconds = 23;
      public const ushort ContralateralHearingAidModel = 24;
    }

    /// <summary>
    /// Shared by the reading helpers and the AddItem overloads, so the same instance must be able
    /// to decrypt what another instance encrypted for a round trip to work.
    /// </summary>
    private readonly Encryption encryption;

    private readonly DataItem<Guid> identityDataItem;
    private readonly DataItem<Optional<string>> titleDataItem;
    private readonly DataItem<Gender> genderDataItem;
    private readonly DataItem<string> firstNameDataItem;
    private readonly DataItem<Optional<string>> middleNameDataItem;
    private readonly DataItem<string> lastNameDataItem;
    private readonly DataItem<DateTime> birthDateDataItem;
    private readonly DataItem<EarSide> earSideDataItem;
    private readonly DataItem<Etiology> etiologyDataItem;
    private readonly DataItem<Optional<string>> etiologyUserSpecifiedDataItem;
    private readonly DataItem<DateTime?> deafnessOnsetDateDataItem;
    private readonly DataItem<DateTime> surgicalDateDataItem;
    private readonly DataItem<string> implantSerialNumberDataItem;
    private readonly DataItem<ImplantType> implantTypeDataItem;
    private readonly DataItem<ElectrodeArrayType> electrodeArrayTypeDataItem;
    private readonly DataItem<IReadOnlyList<byte>> disabledChannelIndicesDataItem;
    private readonly DataItem<IReadOnlyList<byte>> disabledChannelReasonsDataItem;
    private readonly DataItem<IReadOnlyList<string>> disabledChannelOtherReasonsDataItem;

    private readonly DataItem<CoilType> processorCoilTypeDataItem;
    private readonly DataItem<CoilMagnetStrength> processorCoilMagnetStrengthDataItem;
    private readonly DataItem<Optional<string>> processorCoilMagnetStrengthUserSpecifiedDataItem;

    private readonly DataItem<HearingAidType?> contralateralHearingAidTypeDataItem;
    private readonly DataItem<float?> contralateralHearingAidDelayMillisecondsDataItem;
    /// <summary>
    /// The initializer is the value that stays in place when the bag constructor assigns neither of
    /// its two model branches; the value constructor always overwrites it.
    /// </summary>
    private readonly DataItem<Optional<string>> contralateralHearingAidModelDataItem = new DataItem<Optional<string>>((string)null, DescriptiveDataVersion.V2);

    /// <summary>
    /// Passes the header values to the base class and wraps each patient value in a V2 DataItem.
    /// </summary>
    public PatientDescriptiveData(
      string softwareProduct,
      string softwareVersion,
      DateTime creationTimestamp,
      DateTime modificationTimestamp,
      string hardwareProduct,
      string hardwareVersion,
      string hardwareSerialNumber,
      Guid identity,
      Optional<string> title,
      Gender gender,
      string firstName,
      Optional<string> middleName,
      string lastName,
      DateTime birthDate,
      EarSide earSide,
      Etiology etiology,
      Optional<string> etiologyUserSpecified,
      DateTime? deafnessOnsetDate,
      DateTime surgicalDate,
      string implantSerialNumber,
      ImplantType implantType,
      ElectrodeArrayType electrodeArrayType,
      IEnumerable<byte> disabledChannelIndices,
      IEnumerable<byte> disabledChannelReasons,
      IEnumerable<Optional<string>> disabledChannelOtherReasons,
      CoilType processorCoilType,
      CoilMagnetStrength processorCoilMagnetStrength,
      Optional<string> processorCoilMagnetStrengthUserSpecified,
      HearingAidType? contralateralHearingAidType,
      double? contralateralHearingAidDelayMilliseconds,
      Optional<string> contralateralHearingAidModel,
      Encryption encryption)
      : base(
        DescriptiveDataType.Patient,
        softwareProduct,
        softwareVersion,
        creationTimestamp,
        modificationTimestamp,
        hardwareProduct,
        hardwareVersion,
        hardwareSerialNumber)
    {
      this.encryption = encryption;

      this.identityDataItem = new DataItem<Guid>(identity, DescriptiveDataVersion.V2);
      this.titleDataItem = new DataItem<Optional<string>>(title, DescriptiveDataVersion.V2);
      this.genderDataItem = new DataItem<Gender>(gender, DescriptiveDataVersion.V2);
      this.firstNameDataItem = new DataItem<string>(firstName, DescriptiveDataVersion.V2);
      this.middleNameDataItem = new DataItem<Optional<string>>(middleName, DescriptiveDataVersion.V2);
      this.lastNameDataItem = new DataItem<string>(lastName, DescriptiveDataVersion.V2);
      this.birthDateDataItem = new DataItem<DateTime>(birthDate, DescriptiveDataVersion.V2);
      this.earSideDataItem = new DataItem<EarSide>(earSide, DescriptiveDataVersion.V2);
      this.etiologyDataItem = new DataItem<Etiology>(etiology, DescriptiveDataVersion.V2);
      this.etiologyUserSpecifiedDataItem = new DataItem<Optional<string>>(etiologyUserSpecified, DescriptiveDataVersion.V2);
      this.deafnessOnsetDateDataItem = new DataItem<DateTime?>(deafnessOnsetDate, DescriptiveDataVersion.V2);
      this.surgicalDateDataItem = new DataItem<DateTime>(surgicalDate, DescriptiveDataVersion.V2);
      this.implantSerialNumberDataItem = new DataItem<string>(implantSerialNumber, DescriptiveDataVersion.V2);
      this.implantTypeDataItem = new DataItem<ImplantType>(implantType, DescriptiveDataVersion.V2);
      this.electrodeArrayTypeDataItem = new DataItem<ElectrodeArrayType>(electrodeArrayType, DescriptiveDataVersion.V2);
      // ToArray copies the enumerables so later changes to the caller's sequence do not reach this
      // record; a null sequence makes ToArray throw.
      this.disabledChannelIndicesDataItem = new DataItem<IReadOnlyList<byte>>(disabledChannelIndices.ToArray(), DescriptiveDataVersion.V2);
      this.disabledChannelReasonsDataItem = new DataItem<IReadOnlyList<byte>>(disabledChannelReasons.ToArray(), DescriptiveDataVersion.V2);
      // An absent reason becomes an empty string rather than being dropped, so each entry keeps
      // its position in the list.
      this.disabledChannelOtherReasonsDataItem = new DataItem<IReadOnlyList<string>>(
        disabledChannelOtherReasons.Select(ch => ch.HasValue ? ch.Value : string.Empty).ToArray(),
        DescriptiveDataVersion.V2);

      this.processorCoilTypeDataItem = new DataItem<CoilType>(processorCoilType, DescriptiveDataVersion.V2);
      this.processorCoilMagnetStrengthDataItem = new DataItem<CoilMagnetStrength>(processorCoilMagnetStrength, DescriptiveDataVersion.V2);
      this.processorCoilMagnetStrengthUserSpecifiedDataItem = new DataItem<Optional<string>>(processorCoilMagnetStrengthUserSpecified, DescriptiveDataVersion.V2);

      this.contralateralHearingAidTypeDataItem = new DataItem<HearingAidType?>(contralateralHearingAidType, DescriptiveDataVersion.V2);
      // The cast keeps null as null and rounds any value to single precision; the property widens
      // it back to double, so a caller may not get back exactly the value it passed in.
      this.contralateralHearingAidDelayMillisecondsDataItem = new DataItem<float?>((float?)contralateralHearingAidDelayMilliseconds, DescriptiveDataVersion.V2);
      this.contralateralHearingAidModelDataItem = new DataItem<Optional<string>>(contralateralHearingAidModel, DescriptiveDataVersion.V2);
    }

    /// <summary>
    /// Lets the base class read the common header from the bag, then reads each patient field
    /// through the helpers below, which pick plain or encrypted reads from source.Version.
    /// </summary>
    public PatientDescriptiveData(SerializableDataBag source, Encryption encryption)
      : base(source, DescriptiveDataType.Patient)
    {
      this.encryption = encryption;

      this.identityDataItem = new DataItem<Guid>(this.GetGuid(source, Keys.Identity), DescriptiveDataVersion.V2);
      this.titleDataItem = new DataItem<Optional<string>>(this.GetOptionalString(source, Keys.Title), DescriptiveDataVersion.V2);
      // Enum fields are stored as one byte and converted back with ToEnum; writing uses
      // Convert.ToByte, which reverses this.
      this.genderDataItem = new DataItem<Gender>(this.GetByte(source, Keys.Gender).ToEnum<Gender>(), DescriptiveDataVersion.V2);
      this.firstNameDataItem = new DataItem<string>(this.GetString(source, Keys.FirstName), DescriptiveDataVersion.V2);
      this.middleNameDataItem = new DataItem<Optional<string>>(this.GetOptionalString(source, Keys.MiddleName), DescriptiveDataVersion.V2);
      this.lastNameDataItem = new DataItem<string>(this.GetString(source, Keys.LastName), DescriptiveDataVersion.V2);
      // Dates are stored as invariant-culture text, so they go through GetString and then
      // ToDateTime.
      this.birthDateDataItem = new DataItem<DateTime>(this.GetString(source, Keys.BirthDate).ToDateTime(), DescriptiveDataVersion.V2);
      this.earSideDataItem = new DataItem<EarSide>(this.GetByte(source, Keys.EarSide).ToEnum<EarSide>(), DescriptiveDataVersion.V2);
      this.etiologyDataItem = new DataItem<Etiology>(this.GetByte(source, Keys.Etiology).ToEnum<Etiology>(), DescriptiveDataVersion.V2);
      this.etiologyUserSpecifiedDataItem = new DataItem<Optional<string>>(this.GetOptionalString(source, Keys.EtiologyUserSpecified), DescriptiveDataVersion.V2);
      // In a V1 bag, a stored onset date equal to the invariant text of DateTime.MinValue means
      // "no date". GetOptionalString then returns null, and the ?. operator keeps the result null
      // instead of parsing it.
      this.deafnessOnsetDateDataItem = new DataItem<DateTime?>(this.GetOptionalString(source, Keys.DeafnessOnsetDate, DateTime.MinValue.ToString(CultureInfo.InvariantCulture))?.ToDateTime(), DescriptiveDataVersion.V2);
      this.surgicalDateDataItem = new DataItem<DateTime>(this.GetString(source, Keys.SurgicalDate).ToDateTime(), DescriptiveDataVersion.V2);
      this.implantSerialNumberDataItem = new DataItem<string>(this.GetString(source, Keys.ImplantSerialNumber), DescriptiveDataVersion.V2);
      this.implantTypeDataItem = new DataItem<ImplantType>(this.GetByte(source, Keys.ImplantType).ToEnum<ImplantType>(), DescriptiveDataVersion.V2);
      this.electrodeArrayTypeDataItem = new DataItem<ElectrodeArrayType>(this.GetByte(source, Keys.ElectrodeArrayType).ToEnum<ElectrodeArrayType>(), DescriptiveDataVersion.V2);
      // For V2 bags a missing key gives an empty array, which matches CreateSerializableDataBag
      // leaving out empty lists.
      this.disabledChannelIndicesDataItem = new DataItem<IReadOnlyList<byte>>(this.GetOptionalArray<byte>(source, Keys.DisabledChannelIndices), DescriptiveDataVersion.V2);
      this.disabledChannelReasonsDataItem = new DataItem<IReadOnlyList<byte>>(this.GetOptionalArray<byte>(source, Keys.DisabledChannelReasons), DescriptiveDataVersion.V2);
      this.disabledChannelOtherReasonsDataItem = new DataItem<IReadOnlyList<string>>(this.GetOptionalArray<string>(source, Keys.DisabledChannelOtherReasons), DescriptiveDataVersion.V2);
      this.processorCoilTypeDataItem = new DataItem<CoilType>(this.GetByte(source, Keys.ProcessorCoilType).ToEnum<CoilType>(), DescriptiveDataVersion.V2);
      this.processorCoilMagnetStrengthDataItem = new DataItem<CoilMagnetStrength>(this.GetByte(source, Keys.ProcessorCoilMagnetStrength).ToEnum<CoilMagnetStrength>(), DescriptiveDataVersion.V2);
      this.processorCoilMagnetStrengthUserSpecifiedDataItem = new DataItem<Optional<string>>(this.GetOptionalString(source, Keys.ProcessorCoilMagnetStrengthUserSpecified), DescriptiveDataVersion.V2);

      // A missing or, for V1, zero byte becomes null, and ?. skips the enum conversion.
      this.contralateralHearingAidTypeDataItem = new DataItem<HearingAidType?>(this.GetOptionalByte(source, Keys.ContralateralHearingAidType)?.ToEnum<HearingAidType>(), DescriptiveDataVersion.V2);
      this.contralateralHearingAidDelayMillisecondsDataItem = new DataItem<float?>(this.GetOptionalFloat(source, Keys.ContralateralHearingAidDelayMilliseconds), DescriptiveDataVersion.V2);

      // CreateSerializableDataBag writes the hearing aid fields only when type, delay and model
      // are all present. Giving a V1 record that has a hearing aid type the model "Unknown" lets
      // those fields survive being written again, provided a delay was also read.
      if (source.Version == (byte)DescriptiveDataVersion.V1 && this.contralateralHearingAidTypeDataItem.Value.HasValue)
      {
        this.contralateralHearingAidModelDataItem = new DataItem<Optional<string>>("Unknown", DescriptiveDataVersion.V2);
      }
      else if (source.TryGetOptionalPrimitive<byte[]>(Keys.ContralateralHearingAidModel, out var val, out _))
      {
        this.contralateralHearingAidModelDataItem = new DataItem<Optional<string>>(encryption.DecryptString(val), DescriptiveDataVersion.V2);
      }
    }

    /// <summary>
    /// V1 stores the raw Guid bytes and later versions store them encrypted; in both cases new Guid
    /// throws unless exactly 16 bytes result.
    /// </summary>
    private Guid GetGuid(SerializableDataBag src, ushort key)
    {
      if (src.Version == (byte)DescriptiveDataVersion.V1)
      {
        return new Guid(src.GetPrimitive<byte[]>(key).Item1);
      }

      return new Guid(this.encryption.DecryptArray<byte>(src.GetPrimitive<byte[]>(key).Item1));
    }

    /// <summary>
    /// Used for required strings: V1 reads a plain string, and any other version decrypts a byte
    /// array. Both use the non-Try getter, so the key is expected to be present.
    /// </summary>
    private string GetString(SerializableDataBag src, ushort key)
    {
      if (src.Version == (byte)DescriptiveDataVersion.V1)
      {
        return src.GetPrimitive<string>(key).Item1;
      }

      return this.encryption.DecryptString(src.GetPrimitive<byte[]>(key).Item1);
    }

    /// <summary>
    /// Maps "absent" in two different ways: V1 stores a placeholder equal to defaultValue, while
    /// later versions leave the key out.
    /// </summary>
    private string GetOptionalString(SerializableDataBag src, ushort key, string defaultValue = "")
    {
      if (src.Version == (byte)DescriptiveDataVersion.V1)
      {
        string val = src.GetPrimitive<string>(key).Item1;
        // For example, with the default "" a stored V1 title of "" reads as null, and "Dr" reads
        // as "Dr".
        return val.Equals(defaultValue) ? null : val;
      }

      // Decrypts only when the key is present; the trailing out value is ignored.
      if (src.TryGetOptionalPrimitive<byte[]>(key, out var val2, out _))
      {
        return this.encryption.DecryptString(val2);
      }

      return null;
    }

    /// <summary>
    /// Required single byte, read plain in V1 and decrypted from an encrypted byte array otherwise.
    /// </summary>
    private byte GetByte(SerializableDataBag src, ushort key)
    {
      if (src.Version == (byte)DescriptiveDataVersion.V1)
      {
        return src.GetPrimitive<byte>(key).Item1;
      }

      return this.encryption.DecryptByte(src.GetPrimitive<byte[]>(key).Item1);
    }

    /// <summary>
    /// Like GetOptionalByte's string counterpart: V1 uses a sentinel value, later versions use key
    /// presence.
    /// </summary>
    private byte? GetOptionalByte(SerializableDataBag src, ushort key, byte defaultValue = 0)
    {
      byte? result = null;
      if (src.Version == (byte)DescriptiveDataVersion.V1)
      {
        var val = src.GetPrimitive<byte>(key).Item1;
        // With the default of 0, a stored 0 reads as null and a stored 3 reads as 3.
        if (val != defaultValue)
        {
          result = val;
        }
      }
      else
      {
        if (src.TryGetOptionalPrimitive<byte[]>(key, out var val2, out _))
        {
          result = this.encryption.DecryptByte(val2);
        }
      }

      return result;
    }

    /// <summary>
    /// V1 reads a plain typed array that must be present; later versions decrypt an array of T or
    /// fall back to an empty array, so the result is never null for them.
    /// </summary>
    private IReadOnlyList<T> GetOptionalArray<T>(SerializableDataBag src, ushort key)
    {
      if (src.Version == (byte)DescriptiveDataVersion.V1)
      {
        return src.GetArrayPrimitive<T>(key).Item1;
      }

      return src.TryGetOptionalPrimitive<byte[]>(key, out var val2, out _) ? this.encryption.DecryptArray<T>(val2) : Array.Empty<T>();
    }

    /// <summary>
    /// Optional float read with the same split as GetOptionalByte, but with zero as the V1
    /// sentinel.
    /// </summary>
    private float? GetOptionalFloat(SerializableDataBag src, ushort key)
    {
      float? result = null;
      if (src.Version == (byte)DescriptiveDataVersion.V1)
      {
        var val = src.GetPrimitive<float>(key).Item1;
        // A stored value the comparer treats as equal to 0, given the tolerance arguments
        // 1.1920929e-07 and double.Epsilon, reads as null. For example, 0 becomes null and 12.5
        // stays 12.5.
        if (new FloatComparer(1.1920929e-07, default(FloatComparer.ComparisonMethod), double.Epsilon).NotEqual(val, 0))
        {
          result = val;
        }
      }
      else
      {
        if (src.TryGetOptionalPrimitive<byte[]>(key, out var val2, out _))
        {
          result = this.encryption.DecryptFloat(val2);
        }
      }

      return result;
    }

    public Guid Identity => this.identityDataItem.Value;
    public Optional<string> Title => this.titleDataItem.Value;
    public Gender Gender => this.genderDataItem.Value;
    public string FirstName => this.firstNameDataItem.Value;
    public Optional<string> MiddleName => this.middleNameDataItem.Value;
    public string LastName => this.lastNameDataItem.Value;
    public DateTime BirthDate => this.birthDateDataItem.Value;
    public EarSide EarSide => this.earSideDataItem.Value;
    public Etiology Etiology => this.etiologyDataItem.Value;
    public Optional<string> EtiologyUserSpecified => this.etiologyUserSpecifiedDataItem.Value;
    public DateTime? DeafnessOnsetDate => this.deafnessOnsetDateDataItem.Value;
    public DateTime SurgicalDate => this.surgicalDateDataItem.Value;
    public string ImplantSerialNumber => this.implantSerialNumberDataItem.Value;
    public ImplantType ImplantType => this.implantTypeDataItem.Value;
    public ElectrodeArrayType ElectrodeArrayType => this.electrodeArrayTypeDataItem.Value;
    public IReadOnlyList<byte> DisabledChannelIndices => this.disabledChannelIndicesDataItem.Value;
    public IReadOnlyList<byte> DisabledChannelReasons => this.disabledChannelReasonsDataItem.Value;
    public IReadOnlyList<string> DisabledChannelOtherReasons => this.disabledChannelOtherReasonsDataItem.Value;
    public CoilType ProcessorCoilType => this.processorCoilTypeDataItem.Value;
    public CoilMagnetStrength ProcessorCoilMagnetStrength => this.processorCoilMagnetStrengthDataItem.Value;
    public Optional<string> ProcessorCoilMagnetStrengthUserSpecified => this.processorCoilMagnetStrengthUserSpecifiedDataItem.Value;
    public HearingAidType? ContralateralHearingAidType => this.contralateralHearingAidTypeDataItem.Value;
    /// <summary>
    /// Widens the stored float? to double?, so the value carries only single precision.
    /// </summary>
    public double? ContralateralHearingAidDelayMilliseconds => this.contralateralHearingAidDelayMillisecondsDataItem.Value;
    public Optional<string> ContralateralHearingAidModel => this.contralateralHearingAidModelDataItem.Value;

    /// <summary>
    /// Builds a bag from the byte image, passing the key store on to the binary serializer, and
    /// then reads the patient fields from it. The stream is disposed once the constructor returns,
    /// so the constructor must finish all reading from the bag before that.
    /// </summary>
    public static PatientDescriptiveData Deserialize(byte[] image, Encryption encryption, IAsymmetricKeyStore verificationKeyStore)
    {
      using (var stream = new MemoryStream(image))
      {
        var data = DataBagBinarySerializer.Deserialize(stream, verificationKeyStore);
        return new PatientDescriptiveData(data, encryption);
      }
    }

    /// <summary>
    /// Reports V2 to the base class, whatever version the record was read from.
    /// </summary>
    protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

    /// <summary>
    /// Starts from the header bag the base class builds, then adds each field under its key,
    /// encrypted and tagged with the DataItem's version byte. Required fields are always written;
    /// optional ones are skipped when absent or empty.
    /// </summary>
    public override SerializableDataBag CreateSerializableDataBag()
    {
      var data = base.CreateSerializableDataBag();

      this.AddItem(data, Keys.Identity, this.identityDataItem);
      // The numeric argument is the length that strings are passed through Truncate with before
      // encryption, for example 50 for the title and 100 for names.
      this.AddItem(data, Keys.Title, this.titleDataItem, 50);
      this.AddEnumItem(data, Keys.Gender, this.genderDataItem);
      this.AddItem(data, Keys.FirstName, this.firstNameDataItem, 100);
      this.AddItem(data, Keys.MiddleName, this.middleNameDataItem, 100);
      this.AddItem(data, Keys.LastName, this.lastNameDataItem, 100);
      // false stores only the date part, so a birth date of 14 March 2001 15:30 is written as
      // "03/14/2001 00:00:00".
      this.AddItem(data, Keys.BirthDate, this.birthDateDataItem, false);
      this.AddEnumItem(data, Keys.EarSide, this.earSideDataItem);
      this.AddEnumItem(data, Keys.Etiology, this.etiologyDataItem);
      this.AddItem(data, Keys.EtiologyUserSpecified, this.etiologyUserSpecifiedDataItem, 100);
      this.AddItem(data, Keys.DeafnessOnsetDate, this.deafnessOnsetDateDataItem, false);
      this.AddItem(data, Keys.SurgicalDate, this.surgicalDateDataItem, false);
      // A null limit skips Truncate, so the serial number is written at full length.
      this.AddItem(data, Keys.ImplantSerialNumber, this.implantSerialNumberDataItem, null);
      this.AddEnumItem(data, Keys.ImplantType, this.implantTypeDataItem);
      this.AddEnumItem(data, Keys.ElectrodeArrayType, this.electrodeArrayTypeDataItem);
      this.AddItem(data, Keys.DisabledChannelIndices, this.disabledChannelIndicesDataItem);
      this.AddItem(data, Keys.DisabledChannelReasons, this.disabledChannelReasonsDataItem);
      // The limit of 60 applies to each reason string separately, not to the list.
      this.AddItem(data, Keys.DisabledChannelOtherReasons, this.disabledChannelOtherReasonsDataItem, 60);
      this.AddEnumItem(data, Keys.ProcessorCoilType, this.processorCoilTypeDataItem);
      this.AddEnumItem(data, Keys.ProcessorCoilMagnetStrength, this.processorCoilMagnetStrengthDataItem);
      this.AddItem(data, Keys.ProcessorCoilMagnetStrengthUserSpecified, this.processorCoilMagnetStrengthUserSpecifiedDataItem, 50);

      // The three hearing aid fields are written together or not at all; if any one is absent,
      // none of them reaches the bag.
      if (this.ContralateralHearingAidType.HasValue && this.ContralateralHearingAidDelayMilliseconds.HasValue && this.ContralateralHearingAidModel.HasValue)
      {
        this.AddEnumItem(data, Keys.ContralateralHearingAidType, this.contralateralHearingAidTypeDataItem);
        this.AddItem(data, Keys.ContralateralHearingAidDelayMilliseconds, this.contralateralHearingAidDelayMillisecondsDataItem);
        this.AddItem(data, Keys.ContralateralHearingAidModel, this.contralateralHearingAidModelDataItem, 50);
      }

      return data;
    }

    /// <summary>
    /// Required string: always written, after optional truncation. Unlike the Optional overload, it
    /// has no presence check.
    /// </summary>
    private void AddItem(SerializableDataBag target, ushort key, DataItem<string> item, int? maxLength)
    {
      target.AddArray(key, this.encryption.Encrypt(maxLength.HasValue ? item.Value.Truncate(maxLength.Value) : item.Value), (byte)item.Version);
    }

    /// <summary>
    /// Writes nothing when the value is absent, which the reading side turns back into null through
    /// the missing key.
    /// </summary>
    private void AddItem(SerializableDataBag target, ushort key, DataItem<Optional<string>> item, int? maxLength)
    {
      if (item.Value.HasValue)
      {
        target.AddArray(key, this.encryption.Encrypt(maxLength.HasValue ? item.Value.Value.Truncate(maxLength.Value) : item.Value.Value), (byte)item.Version);
      }
    }

    /// <summary>
    /// Skips a null delay; a present value is encrypted as a float.
    /// </summary>
    private void AddItem(SerializableDataBag target, ushort key, DataItem<float?> item)
    {
      if (item.Value.HasValue)
      {
        target.AddArray(key, this.encryption.Encrypt(item.Value.Value), (byte)item.Version);
      }
    }

    /// <summary>
    /// Convert.ToByte works on the boxed enum value, so an enum whose underlying value is above 255
    /// throws OverflowException here.
    /// </summary>
    private void AddEnumItem<TEnum>(SerializableDataBag target, ushort key, DataItem<TEnum> item)
      where TEnum : struct
    {
      target.AddArray(key, this.encryption.Encrypt(Convert.ToByte(item.Value)), (byte)item.Version);
    }

    private void AddEnumItem<TEnum>(SerializableDataBag target, ushort key, DataItem<TEnum?> item)
      where TEnum : struct
    {
      if (item.Value.HasValue)
      {
        target.AddArray(key, this.encryption.Encrypt(Convert.ToByte(item.Value.Value)), (byte)item.Version);
      }
    }

    private void AddItem(SerializableDataBag target, ushort key, DataItem<Guid> item)
    {
      target.AddArray(key, this.encryption.Encrypt(item.Value.ToByteArray()), (byte)item.Version);
    }

    /// <summary>
    /// Dates are written as invariant-culture text so that reading does not depend on the current
    /// culture; the time part is dropped when isTimeIncluded is false.
    /// </summary>
    private void AddItem(SerializableDataBag target, ushort key, DataItem<DateTime> item, bool isTimeIncluded)
    {
      target.AddArray(key, this.encryption.Encrypt(isTimeIncluded ? item.Value.ToString(CultureInfo.InvariantCulture) : item.Value.Date.ToString(CultureInfo.InvariantCulture)), (byte)item.Version);
    }

    private void AddItem(SerializableDataBag target, ushort key, DataItem<DateTime?> item, bool isTimeIncluded)
    {
      if (item.Value.HasValue)
      {
        target.AddArray(key, this.encryption.Encrypt(isTimeIncluded ? item.Value.Value.ToString(CultureInfo.InvariantCulture) : item.Value.Value.Date.ToString(CultureInfo.InvariantCulture)), (byte)item.Version);
      }
    }

    /// <summary>
    /// An empty list is not written; reading a V2 bag then gives an empty array, so the round trip
    /// keeps the list empty.
    /// </summary>
    private void AddItem(SerializableDataBag target, ushort key, DataItem<IReadOnlyList<byte>> item)
    {
      if (item.Value.Count > 0)
      {
        target.AddArray(key, this.encryption.Encrypt<byte>(item.Value.ToArray()), (byte)item.Version);
      }
    }

    /// <summary>
    /// Each string is truncated to maxLength before the whole array is encrypted as one item; an
    /// empty list is left out as in the byte-list overload.
    /// </summary>
    private void AddItem(SerializableDataBag target, ushort key, DataItem<IReadOnlyList<string>> item, int maxLength)
    {
      if (item.Value.Count > 0)
      {
        target.AddArray(key, this.encryption.Encrypt(item.Value.Select(r => r.Truncate(maxLength)).ToArray()), (byte)item.Version);
      }
    }
  }
}
