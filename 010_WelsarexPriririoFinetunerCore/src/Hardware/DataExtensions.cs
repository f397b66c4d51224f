/*
 * Turns IData into a Base64 string of DataContractSerializer XML and back, reporting failure
 * through a bool rather than an exception.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public static class DataExtensions
    {
        public static bool TrySerialize(this IData data, out string serialized)
        {
            serialized = null;

            try
            {
                using var stream = new MemoryStream();

                // The serializer is built for the runtime type, so TryDeserialize must be called
                // with that same type as T.
                var serializer = new DataContractSerializer(data.GetType());
                serializer.WriteObject(stream, data);

                serialized = Convert.ToBase64String(stream.ToArray());

                return true;
            }
            catch (Exception)
            {
            }

            // Any exception during serialization ends here, with serialized left null.
            return false;
        }

        public static bool TryDeserialize<T>(string data, out T desiralizedObject)
            where T : IData
        {
            desiralizedObject = default(T);

            try
            {
                using var stream = new MemoryStream(Convert.FromBase64String(data));

                var serializer = new DataContractSerializer(typeof(T));
                desiralizedObject = (T)serializer.ReadObject(stream);

                return true;
            }
            catch (Exception)
            {
            }

            // Reached on bad Base64, bad XML or a failed cast; the out value stays default(T).
            return false;
        }

    }
}
