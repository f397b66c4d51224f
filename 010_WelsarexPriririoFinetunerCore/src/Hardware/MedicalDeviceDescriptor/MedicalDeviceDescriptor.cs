/*
 * Holds a device code plus a bag of integer-keyed values, and round-trips both through
 * DataContract XML. Serialize runs Save into a memory stream and Base64-encodes the bytes;
 * Deserialize decodes Base64 and hands the stream to Load. Typed descriptors in this namespace
 * fill the bag by key and read it back through GetProperty.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;


    [DataContract(Name = "MedicalDeviceDescriptor", Namespace = "")]
    public class MedicalDeviceDescriptor
    {
        [DataMember]
        private readonly DeviceCode deviceCode;

        public DeviceCode DeviceCode { get { return this.deviceCode; } }

        /// <summary>
        /// Values are typed as object; the descriptors shown store int, string and bool here, with
        /// enums saved as int.
        /// </summary>
        [DataMember]
        private readonly Dictionary<int, object> properties = new Dictionary<int, object>();

        public Dictionary<int, object> Properties { get { return this.properties; } }

        public MedicalDeviceDescriptor(DeviceCode deviceCode)
        {
            this.deviceCode = deviceCode;
        }

        /// <summary>
        /// A missing key and a value of another type both return default(T), so callers cannot tell
        /// absent from zero; for example, a missing side key reads as (Side)0.
        /// </summary>
        public T GetProperty<T>(int propertyId)
        {
            object value;
            if (!this.Properties.TryGetValue(propertyId, out value))
            {
                return default(T);
            }

            // A stored null fails this type test, so it also yields default(T).
            if (value is T)
            {
                return (T)value;
            }

            return default(T);
        }


        /// <summary>
        /// Saves the descriptor to a stream in XML format.
        /// </summary>
        /// <param name="stream">The output stream.</param>
        public void Save(Stream stream)
        {
            new DataContractSerializer(typeof(MedicalDeviceDescriptor)).WriteObject(stream, this);
        }

        /// <summary>
        /// Loads a descriptor from a stream in XML format.
        /// </summary>
        /// <param name="stream">The input stream.</param>
        public static MedicalDeviceDescriptor Load(Stream stream)
        {
            return new DataContractSerializer(typeof(MedicalDeviceDescriptor)).ReadObject(stream) as MedicalDeviceDescriptor;
        }

        public string Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Save(stream);
                // ToArray copies all bytes written, whatever the stream position is after Save.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static MedicalDeviceDescriptor Deserialize(string data)
        {
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(data)))
            {
                return Load(stream);
            }
        }

        public override string ToString()
        {
            // Array values are joined with colons, so an int array {1, 2} prints as "Value=1:2"; a
            // null value prints as nothing after "Value=".
            return $"Device Code: {this.DeviceCode}, Properties: {string.Join(", ", this.Properties.Select(property => $"ID={property.Key}, Value={(property.Value != null && property.Value.GetType().IsArray ? string.Join(":", ((System.Collections.IEnumerable)(property.Value)).Cast<object>()) : property.Value)}"))}";
        }
    }
}
