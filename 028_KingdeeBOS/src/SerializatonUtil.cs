/*
 * Converts objects to and from bytes, Base64 text or XML, optionally GZip-compressing the binary
 * form, and hashes byte buffers to lowercase hex. The binary methods all run BinaryFormatter over
 * a MemoryStream. The compressed pair calls Compress after serializing and Decompress before
 * deserializing, so text from SerializeToBase64WithCompress can only be read back by
 * DeserializeFromBase64WithDecompress. The XML pair uses an XmlSerializer built for the generic
 * type. No state is kept between calls: each method creates its own formatter, serializer and
 * streams.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;

namespace Kingdee.BOS
{
    public static class SerializatonUtil
    {
        /// <summary>
        /// 如果是base64字符串的话，转换成原字符串; 如果不是返回原字符串
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool TryGetStringFromBase64(ref string input)
        { 
            // A null or malformed Base64 input throws inside the try and returns false with input
            // untouched. Bytes that are not valid UTF-8 do not throw; they decode with replacement
            // characters. So any text that happens to be well-formed Base64, such as "abcd", is
            // rewritten and reported as true.
            try
            {
                byte[] bytes = Convert.FromBase64String(input);
                input = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Convert an object to a Base64 string. >> use KDJsonConverterHelper instead of this due to CVE_BIN
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [Obsolete("use KDJsonConverterHelper.Serialize() intead of this due to CVE_BIN.")]
        public static string SerializeToBase64(object obj)
        {
            string res;
            var binFormatter = new BinaryFormatter();
            using (var mStream = new System.IO.MemoryStream())
            {
                // BinaryFormatter throws if any object in the graph has a type not marked
                // [Serializable].
                binFormatter.Serialize(mStream, obj);
                // ToArray copies just the bytes written, not the stream's spare buffer capacity.
                res = Convert.ToBase64String(mStream.ToArray());
            }
            return res;
        }

        /// <summary>
        /// Convert a Base64 string to an object. >> use KDJsonConverterHelper instead of this due to CVE_BIN
        /// </summary>
        [Obsolete("use KDJsonConverterHelper.Deserialize intead of this due to CVE_BIN.")]
        public static T DeserializeFromBase64<T>(this string base64String)
        {
            object res;
            var binFormatter = new BinaryFormatter();
            using (var mStream = new System.IO.MemoryStream(Convert.FromBase64String(base64String)))
            {
                res = binFormatter.Deserialize(mStream);
            }
            return (T)res;
        }
        /// <summary>
        /// Convert an object to a Xml string.
        /// </summary>
        /// <returns></returns>
        public static string SerializeToXml<T>(T obj)
        {
            StringBuilder sb = new StringBuilder();
            using (System.IO.StringWriter sw = new System.IO.StringWriter(sb))
            {
                // The serializer is built from typeof(T), the compile-time type, not from obj's
                // runtime type.
                System.Xml.Serialization.XmlSerializer xz = new System.Xml.Serialization.XmlSerializer(typeof(T));
                xz.Serialize(sw, obj);
            }
            // StringWriter reports UTF-16, so the XML declaration in the returned string names
            // utf-16.
            return sb.ToString();
        }

        /// <summary>
        /// Convert an Xml string to an object.
        /// </summary>
        /// <returns></returns>
        public static T DeserializeFromXml<T>(string value) where T : class
        {
            object res = null;
            using (System.IO.StringReader sr = new System.IO.StringReader(value))
            {
                System.Xml.Serialization.XmlSerializer xz = new System.Xml.Serialization.XmlSerializer(typeof(T));
                res = xz.Deserialize(sr);
            }
            // The as-cast, which needs the class constraint, turns a result of another type into
            // null instead of throwing. Malformed XML still throws from Deserialize.
            return res as T;
        }
        /// <summary>
        /// 将[]byte反序列化成object
        /// </summary>
        public static object Deserialize(byte[] someBytes)
        {
            // A null array maps to null, mirroring Serialize, so a null value round-trips. An
            // empty array still reaches the formatter, which throws on an empty stream.
            if (someBytes == null)
            {
                return null;
            }
            using (System.IO.MemoryStream msRead = new System.IO.MemoryStream(someBytes))
            {
                msRead.Position = 0;//将读取指针移向0处，准备解序列化
                BinaryFormatter formatter = new BinaryFormatter();
                object message = formatter.Deserialize(msRead);
                return message;
            }
        }

        /// <summary>
        /// 将object序列化成[]byte
        /// </summary>
        public static byte[] Serialize(object someBytes)
        {
            if (someBytes == null)
            {
                return null;
            }
            using (System.IO.MemoryStream msWrite = new System.IO.MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                //把对象序列化为二进制，然后存入内存流中
                msWrite.Seek(0, System.IO.SeekOrigin.Begin);
                formatter.Serialize(msWrite, someBytes);
                return msWrite.ToArray();
            }
        }

        /// <summary>
        /// Convert an object to a Base64 string with compress.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string SerializeToBase64WithCompress(object obj)
        {
            string res;
            var binFormatter = new BinaryFormatter();
            using (var mStream = new System.IO.MemoryStream())
            {
                binFormatter.Serialize(mStream, obj);
                // Compression runs on the serialized bytes before Base64 encoding; reading must
                // undo these steps in reverse order.
                res = Convert.ToBase64String(Compress(mStream.ToArray()));
            }
            return res;
        }

        /// <summary>
        /// Convert a Base64 string to an object with decompress.
        /// </summary>
        public static T DeserializeFromBase64WithDecompress<T>(string base64String)
        {
            object res;
            var binFormatter = new BinaryFormatter();
            // Base64-decode, then gunzip, then deserialize: the exact reverse of
            // SerializeToBase64WithCompress.
            using (var mStream = new System.IO.MemoryStream(Decompress(Convert.FromBase64String(base64String))))
            {
                res = (T)binFormatter.Deserialize(mStream);
            }
            return (T)res;
        }

        /// <summary>
        /// GZipStream is opened with leaveOpen true, so closing it keeps oriStream usable. Close
        /// writes the final compressed block and the GZip trailer, so ToArray must come after Close
        /// or the data would be truncated.
        /// </summary>
        internal static Byte[] Compress(Byte[] inputBytes)
        {
            using (System.IO.MemoryStream oriStream = new System.IO.MemoryStream())
            {
                using (System.IO.Compression.GZipStream zipStream = new System.IO.Compression.GZipStream(oriStream, System.IO.Compression.CompressionMode.Compress, true))
                {
                    zipStream.Write(inputBytes, 0, inputBytes.Length);
                    zipStream.Close();
                    return oriStream.ToArray();
                }
            }
        }

        /// <summary>
        /// CopyTo pulls the whole decompressed content into decompressStream. Input that is not
        /// GZip data throws InvalidDataException.
        /// </summary>
        internal static Byte[] Decompress(Byte[] inputBytes)
        {
            using (System.IO.MemoryStream oriStream = new System.IO.MemoryStream(inputBytes))
            {
                using (System.IO.MemoryStream decompressStream = new System.IO.MemoryStream())
                {
                    using (System.IO.Compression.GZipStream zipStream = new System.IO.Compression.GZipStream(oriStream, System.IO.Compression.CompressionMode.Decompress))
                    {
                        zipStream.CopyTo(decompressStream);
                        zipStream.Close();
                        return decompressStream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Generate calculated hash for the given buffer.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="hashingAlgoType"></param>
        /// <returns></returns>
        public static string GetChecksum(byte[] buffer, string hashingAlgoType = "SHA256")
        {
            string hexString = string.Empty;
            // For an unrecognised algorithm name, HashAlgorithm.Create returns null, and a null
            // buffer makes ComputeHash throw. Both failures are caught here, so an empty result
            // means no hash was computed.
            try
            {
                using (HashAlgorithm hashAlgo = HashAlgorithm.Create(hashingAlgoType))
                {
                    byte[] bytes = hashAlgo.ComputeHash(buffer);
                    // For bytes 0x0A, 0xFF, BitConverter gives "0A-FF", which becomes "0aff".
                    // SHA256's 32 bytes therefore become 64 hex characters.
                    hexString = BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
                }
            }
            catch (Exception)
            {
                hexString = string.Empty;
            }
            return hexString;
        }
    }
}
