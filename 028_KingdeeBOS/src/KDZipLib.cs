/*
 * Instance wrapper over SerializatonUtil's Compress and Decompress; UnZipText first turns Base64
 * text back into bytes, and invalid Base64 makes Convert.FromBase64String throw.
 */
using System;

namespace Kingdee.BOS
{
    /// <summary>
    /// 压缩工具：报表内容、样式等数据块的压缩与解压（GZip，与SerializatonUtil的压缩相同）；压缩文本为压缩数据的Base64
    /// </summary>
    public class KDZipLib
    {
        public byte[] Zip(byte[] data)
        {
            return SerializatonUtil.Compress(data);
        }

        public byte[] UnZip(byte[] zipped)
        {
            return SerializatonUtil.Decompress(zipped);
        }

        public byte[] UnZipText(string zippedText)
        {
            return SerializatonUtil.Decompress(Convert.FromBase64String(zippedText));
        }
    }
}
