using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Helper for serialization.
    /// </summary>
    internal static class SerializationHelper
    {
        /// <summary>
        /// Serialize string binary from given object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] BinarySerialize<T>(this T obj) where T : class
        {
            // A null object gives null rather than an exception.
            if (obj == null)
                return null;

            var binaryFormatter = new BinaryFormatter();
            using (var memoryStream = new MemoryStream())
            {
                binaryFormatter.Serialize(memoryStream, obj);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Deserialize object from given byte array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arrBytes"></param>
        /// <returns></returns>
        public static T BinaryDeserialize<T>(this byte[] arrBytes) where T : class
        {
            // A null or empty array gives null rather than an exception.
            if (arrBytes == null || arrBytes.Length == 0)
                return null;

            using (var stream = new MemoryStream())
            {
                var binaryFormatter = new BinaryFormatter();
                stream.Write(arrBytes, 0, arrBytes.Length);
                // Rewinds after copying in, or deserialising would start at the end of the stream.
                stream.Seek(0, SeekOrigin.Begin);
                // The cast throws when the stored object is not a T.
                return (T)binaryFormatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// Serialize string binary in base64 from given object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string BinarySerializeToBase64<T>(this T obj) where T : class
        {
            // A null object gives null, as BinarySerialize does.
            return obj == null ? null : Convert.ToBase64String(BinarySerialize(obj), Base64FormattingOptions.None);
        }

        /// <summary>
        /// Deserialize object from given string in 64base.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arrBytesInBase64"></param>
        /// <returns></returns>
        public static T BinaryDeserializeFromBase64<T>(this string arrBytesInBase64) where T : class
        {
            // Null, empty or whitespace-only input gives null.
            if (string.IsNullOrWhiteSpace(arrBytesInBase64))
                return null;

            T obj;

            try
            {
                var arrBytes = Convert.FromBase64String(arrBytesInBase64);
                obj = BinaryDeserialize<T>(arrBytes);
            }
            catch (Exception)
            {
                // Bad base64, bad data and a wrong type all give null, so null does not tell empty
                // input apart from failure.
                return null;
            }

            return obj;
        }

        /// <summary>
        /// Deserialize Json with <see cref="System.Runtime.Serialization.Json.DataContractJsonSerializer"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="toDeserialize"></param>
        /// <param name="knownTypes"></param>
        /// <returns></returns>
        public static T JsonDataContractDeserialize<T>(this string toDeserialize, IEnumerable<Type> knownTypes = null) where T : class
        {
            if (string.IsNullOrWhiteSpace(toDeserialize))
                return null;

            try
            {
                using (var ms = new MemoryStream())
                {
                    var buffer = System.Text.Encoding.UTF8.GetBytes(toDeserialize);
                    ms.Write(buffer, 0, buffer.Length);
                    // Rewinds so the serializer reads from the first byte.
                    ms.Position = 0;

                    // Sets up the serializer, with our main data type and any "known types":
                    var dcjs = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T), knownTypes);

                    // deserialize:
                    return (T)dcjs.ReadObject(ms);
                }
            }
            catch (Exception)
            {
                // Any failure, including malformed JSON, gives null just as blank input does.
                return null;
            }
        }

        /// <summary>
        /// Serialize to json with <see cref="System.Runtime.Serialization.Json.DataContractJsonSerializer"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="toSerialize"></param>
        /// <param name="knownTypes"></param>
        /// <returns></returns>
        public static string JsonDataContractSerialize<T>(this T toSerialize, IEnumerable<Type> knownTypes = null) where T : class
        {
            using (var memoryStream = new MemoryStream())
            using (var reader = new StreamReader(memoryStream, System.Text.Encoding.UTF8))
            {
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(
                    typeof(T),
                    new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings
                    {
                        KnownTypes = knownTypes,
                        UseSimpleDictionaryFormat = true
                    });
                ser.WriteObject(memoryStream, toSerialize);
                // Rewinds so the reader returns the JSON just written.
                memoryStream.Position = 0;
                return reader.ReadToEnd();
            }
        }
    }
}
