/*
 * Compressors that share the same bytes-in, bytes-out shape. KDZipProxy wraps .NET's raw deflate
 * output in the zlib header and Adler-32 trailer, and KDGZipProxy uses the gzip container.
 * Base64Encoder turns the compressed bytes into text and back. SerializerProxy.Zip and Unzip chain
 * them in order: text to bytes, then KDZipProxy, then Base64Encoder.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Kingdee.BOS.ServiceFacade
{
    /// <summary>
    /// 报文压缩
    /// </summary>
    public interface ICompressProxy
    {
        byte[] Compress(byte[] data);

        byte[] Uncompress(byte[] data);
    }

    /// <summary>
    /// zlib 格式压缩（2 字节头 + deflate + Adler-32），Base64 后以 "eJ" 开头
    /// </summary>
    public class KDZipProxy : ICompressProxy
    {
        public byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                // DeflateStream writes raw deflate with no header, so the two zlib header bytes
                // are written here by hand.
                output.WriteByte(0x78);
                output.WriteByte(0x9C);
                // leaveOpen keeps output usable after the deflate stream is disposed; disposing it
                // flushes the last block before the checksum is appended.
                using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
                {
                    deflate.Write(data, 0, data.Length);
                }
                // Adler-32 of the uncompressed bytes: a starts at 1 and b at 0, both taken modulo
                // 65521. Example: the single byte 0x01 gives a = 2 and b = 2, so the checksum is
                // 0x00020002; empty input gives 0x00000001.
                uint a = 1, b = 0;
                foreach (byte d in data)
                {
                    a = (a + d) % 65521;
                    b = (b + a) % 65521;
                }
                uint adler = (b << 16) | a;
                // The checksum is stored big-endian, most significant byte first.
                output.WriteByte((byte)(adler >> 24));
                output.WriteByte((byte)(adler >> 16));
                output.WriteByte((byte)(adler >> 8));
                output.WriteByte((byte)adler);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Input shorter than two bytes makes the MemoryStream constructor throw.
        /// </summary>
        public byte[] Uncompress(byte[] data)
        {
            // The two header bytes are skipped; the deflate stream stops before the checksum.
            using (MemoryStream input = new MemoryStream(data, 2, data.Length - 2))
            using (DeflateStream deflate = new DeflateStream(input, CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                deflate.CopyTo(output);
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// gzip 格式压缩
    /// </summary>
    public class KDGZipProxy : ICompressProxy
    {
        public byte[] Compress(byte[] data)
        {
            using (MemoryStream output = new MemoryStream())
            {
                // leaveOpen keeps output open, so ToArray can run after disposal has written the
                // gzip trailer.
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        public byte[] Uncompress(byte[] data)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream output = new MemoryStream())
            {
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// 压缩报文与文本之间的 Base64 转换
    /// </summary>
    public class Base64Encoder
    {
        /// <summary>
        /// Charset is only stored for callers; Encoding and Decoding are plain Base64 and do not
        /// use it.
        /// </summary>
        public Base64Encoder(System.Text.Encoding charset)
        {
            this.Charset = charset;
        }

        /// <summary>
        /// 报文文本的字符集（压缩前的文本按此编码成字节）
        /// </summary>
        public System.Text.Encoding Charset { get; private set; }

        public string Encoding(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public byte[] Decoding(string data)
        {
            // Throws FormatException for text that is not valid Base64.
            return Convert.FromBase64String(data);
        }
    }
}
