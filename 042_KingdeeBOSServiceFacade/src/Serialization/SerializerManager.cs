/*
 * Holds process-wide message settings, which are read when proxies and serializers are created.
 * The static constructor sets the defaults: JSON format, handshake on, the JSON keyword lists on
 * and empty checksum strings. Every compression and binary switch starts false. Create picks the
 * serializer for a format: Xml gets XmlSerializerProxy, and every other format gets
 * SerializerProxy.
 */
using System.Text;

namespace Kingdee.BOS.ServiceFacade
{
    /// <summary>
    /// 客户端报文设置：默认报文格式、压缩与握手开关；由服务端握手（应答头、客户端参数）改写
    /// </summary>
    public static class SerializerManager
    {
        static SerializerManager()
        {
            KDSVCDefaultFormat = MessageFormats.Json;
            EnableHandshake = true;
            EnableKDSVCJsonProg = true;
            CheckSumVN = string.Empty;
            CheckSumLengthValue = string.Empty;
        }

        /// <summary>
        /// 服务端下发的默认报文格式
        /// </summary>
        public static MessageFormats KDSVCDefaultFormat { get; set; }

        public static bool EnableHandshake { get; set; }

        /// <summary>
        /// 新建代理是否压缩应答
        /// </summary>
        public static bool EnabledHttpCompressed { get; set; }

        public static bool EnabledHttpCompressedStr { get; set; }

        /// <summary>
        /// 新建代理是否压缩参数
        /// </summary>
        public static bool EnabledCompressedApk { get; set; }

        public static bool EnabledBinary { get; set; }

        public static bool EnabledInputKingdeeXML { get; set; }

        public static string CheckSumVN { get; set; }

        public static bool EnabledDataCheckSum { get; set; }

        public static string CheckSumLengthValue { get; set; }

        /// <summary>
        /// 是否启用 JSON 关键字名单（PelvaRa.AppenForceJSON / AppenExcludeJSON）
        /// </summary>
        public static bool EnableKDSVCJsonProg { get; set; }

        /// <summary>
        /// 最近一次下发握手设置的站点
        /// </summary>
        public static string LastShakeParamHostUrl { get; set; }

        /// <summary>
        /// 最近一次下发客户端参数的站点
        /// </summary>
        public static string LastKdsvcParamHostUrl { get; set; }

        /// <summary>
        /// 新建代理所用的报文格式
        /// </summary>
        public static MessageFormats GetRpcFormat()
        {
            // Always returns the current KDSVCDefaultFormat, so a later handshake changes the
            // format only for proxies made afterwards.
            return KDSVCDefaultFormat;
        }

        /// <summary>
        /// checkSumVN reaches only SerializerProxy, and urlFormEncode is always false here;
        /// XmlSerializerProxy gets just the encoding and the compression flag.
        /// </summary>
        public static ISerializerProxy Create(MessageFormats format, Encoding encoding, bool compressed, string checkSumVN)
        {
            if (format == MessageFormats.Xml)
            {
                return new XmlSerializerProxy(encoding, compressed);
            }
            return new SerializerProxy(format, encoding, compressed, checkSumVN, false);
        }
    }
}
