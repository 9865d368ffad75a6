/*
 * Turns service parameters and return values into text and back. SerializerProxy chooses the
 * encoding by format: Binary becomes Base64 of BinaryFormatter output, Xml goes through
 * XmlSerializerProxy, and every other format goes through the platform JSON helpers. When Zipped
 * is true, the text is then zlib-compressed and Base64-encoded. Deserialize reverses these steps,
 * but unzips only text that starts with "eJ", so plain answers still decode.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceFacade
{
    /// <summary>
    /// 服务参数与返回值的序列化
    /// </summary>
    public interface ISerializerProxy
    {
        string Serialize(object value);

        object Deserialize(string value, Type type);
    }

    /// <summary>
    /// 按报文格式序列化：Json/KDSVCJson 用平台的 JSON 转换器，Binary 为二进制序列化的 Base64，
    /// Xml 见 XmlSerializerProxy；Kingdee2ZipString 或要求压缩时，结果再压缩为 Base64（"eJ" 开头）
    /// </summary>
    public class SerializerProxy : ISerializerProxy
    {
        public SerializerProxy(MessageFormats format, Encoding encoding, bool compressed)
            : this(format, encoding, compressed, string.Empty, false)
        {
        }

        public SerializerProxy(MessageFormats format, Encoding encoding, bool compressed, string checkSumVN, bool urlFormEncode)
        {
            this.Format = format;
            // A null encoding falls back to UTF-8, so Zip and Unzip always have an encoding.
            this.Encoding = encoding ?? Encoding.UTF8;
            this.Compressed = compressed;
            this.CheckSumVN = checkSumVN;
            this.URLFormEncode = urlFormEncode;
        }

        public MessageFormats Format { get; private set; }

        public Encoding Encoding { get; private set; }

        public bool Compressed { get; private set; }

        /// <summary>
        /// 参数是否压缩（调用方按 CompressedApk 设置，与构造时的 compressed 相同）
        /// </summary>
        public bool CompressApk { get; set; }

        public string CheckSumVN { get; private set; }

        /// <summary>
        /// 报文是否以 application/x-www-form-urlencoded 表单送出
        /// </summary>
        public bool URLFormEncode { get; private set; }

        private bool Zipped
        {
            // Kingdee2ZipString always zips, whatever value was passed as compressed.
            get { return this.Compressed || this.Format == MessageFormats.Kingdee2ZipString; }
        }

        public virtual string Serialize(object value)
        {
            string text;
            switch (this.Format)
            {
                case MessageFormats.Binary:
                    using (MemoryStream stream = new MemoryStream())
                    {
                        new BinaryFormatter().Serialize(stream, value);
                        text = Convert.ToBase64String(stream.ToArray());
                    }
                    break;
                case MessageFormats.Xml:
                    // The inner Xml serializer is built without compression, so zipping happens
                    // only once, below.
                    text = new XmlSerializerProxy(this.Encoding, false).Serialize(value);
                    break;
                default:
                    // Every format other than Binary and Xml, Kingdee2ZipString included, takes
                    // the JSON path.
                    text = KDObjectConverter.SerializeObject(value);
                    break;
            }
            return this.Zipped ? Zip(text, this.Encoding) : text;
        }

        public virtual object Deserialize(string value, Type type)
        {
            // Null or empty text gives null, which Decode turns into default(T).
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            // Text without the "eJ" prefix is taken as already plain, so a zipping proxy can still
            // read an uncompressed answer.
            if (this.Zipped && value.StartsWith("eJ"))
            {
                value = Unzip(value, this.Encoding);
            }
            switch (this.Format)
            {
                case MessageFormats.Binary:
                    using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(value)))
                    {
                        // The type argument is ignored here, and the result is whatever object the
                        // stream holds.
                        return new BinaryFormatter().Deserialize(stream);
                    }
                case MessageFormats.Xml:
                    return new XmlSerializerProxy(this.Encoding, false).Deserialize(value, type);
                default:
                    return KDJsonConverterHelper.Deserialize(value, type);
            }
        }

        internal static string Zip(string text, Encoding encoding)
        {
            // Null text is zipped as empty. The text is encoded with the given encoding, wrapped
            // by KDZipProxy, and returned as Base64.
            byte[] data = new KDZipProxy().Compress(encoding.GetBytes(text ?? string.Empty));
            return new Base64Encoder(encoding).Encoding(data);
        }

        internal static string Unzip(string text, Encoding encoding)
        {
            byte[] data = new KDZipProxy().Uncompress(new Base64Encoder(encoding).Decoding(text));
            // Unzip must use the same encoding as Zip, or non-ASCII text comes back garbled.
            return encoding.GetString(data, 0, data.Length);
        }
    }

    /// <summary>
    /// XML 报文：&lt;KingdeeXMLPack type="类型的程序集限定名"&gt;XmlSerializer 的输出&lt;/KingdeeXMLPack&gt;；
    /// 空值为不含元素的 KingdeeXMLPack
    /// </summary>
    public class XmlSerializerProxy : ISerializerProxy
    {
        private const string C_Pack = "KingdeeXMLPack";

        private const string C_Type = "type";

        public XmlSerializerProxy(Encoding encoding, bool compressed)
        {
            this.Encoding = encoding ?? Encoding.UTF8;
            this.Compressed = compressed;
        }

        public Encoding Encoding { get; private set; }

        public bool Compressed { get; private set; }

        public string Serialize(object value)
        {
            // A null value gives an empty pack with no type attribute; otherwise the serialized
            // element becomes the pack's only child.
            XElement pack = new XElement(C_Pack);
            if (value != null)
            {
                Type type = value.GetType();
                // The runtime type is recorded, not the declared one, so Deserialize can rebuild a
                // derived class.
                pack.SetAttributeValue(C_Type, type.AssemblyQualifiedName);
                XDocument body = new XDocument();
                using (XmlWriter writer = body.CreateWriter())
                {
                    new XmlSerializer(type).Serialize(writer, value);
                }
                pack.Add(body.Root);
            }
            // DisableFormatting keeps the pack on one line with no added whitespace.
            string text = pack.ToString(SaveOptions.DisableFormatting);
            return this.Compressed ? SerializerProxy.Zip(text, this.Encoding) : text;
        }

        /// <summary>
        /// The type named in the pack wins over the one asked for, so typeof(object) yields the
        /// value's own type.
        /// </summary>
        public object Deserialize(string value, Type type)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            if (this.Compressed && value.StartsWith("eJ"))
            {
                value = SerializerProxy.Unzip(value, this.Encoding);
            }
            XElement pack = XElement.Parse(value);
            XElement body = pack.Elements().FirstOrDefault();
            // An empty pack stands for a null value.
            if (body == null)
            {
                return null;
            }
            string typeName = (string)pack.Attribute(C_Type);
            // Type.GetType throws when the recorded type cannot be loaded; when there is no type
            // attribute, the requested type is used.
            Type valueType = string.IsNullOrWhiteSpace(typeName) ? type : Type.GetType(typeName, true);
            using (XmlReader reader = body.CreateReader())
            {
                return new XmlSerializer(valueType).Deserialize(reader);
            }
        }
    }
}
