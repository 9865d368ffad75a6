/*
 * Frames byte payloads for a stream with a 4-byte length prefix and pulls complete frames back out
 * of a receive buffer. Both encoders write the payload length as an Int32, which BinaryWriter
 * stores little-endian, followed by the payload bytes. DecodePacket reads one frame from the front
 * of a caller-owned List<byte> and leaves the unread tail in it, so callers append incoming bytes
 * and call it until it returns null.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Kingdee.BOS.Util
{
    public class PacketUtil
    {
        /// <summary>
        /// 编码包
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] EncodePacket(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(data.Length);
                    bw.Write(data);
                    // GetBuffer returns the stream's internal array, which can be longer than what
                    // was written, so only ms.Length bytes are copied; a 5-byte payload gives a
                    // 9-byte packet.
                    byte[] sendBytes = new byte[ms.Length];
                    System.Buffer.BlockCopy(ms.GetBuffer(), 0, sendBytes, 0, (int)ms.Length);
                    return sendBytes;
                }
            }
        }

        /// <summary>
        /// 编码包
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static byte[] EncodePacket(string text)
        {
            var data = Encoding.UTF8.GetBytes(text);

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // The prefix is the UTF-8 byte count, not the character count: "é" is one char
                    // but two bytes, so its packet is 6 bytes long.
                    bw.Write(data.Length);
                    bw.Write(data);
                    byte[] sendBytes = new byte[ms.Length];
                    System.Buffer.BlockCopy(ms.GetBuffer(), 0, sendBytes, 0, (int)ms.Length);
                    return sendBytes;
                }
            }
        }

        /// <summary>
        /// Returns null and leaves cache untouched while the 4-byte length or the full payload has
        /// not yet arrived.
        /// </summary>
        public static byte[] DecodePacket(ref List<byte> cache)
        {
            //包长度必须为int,占4个字节
            if (cache.Count < 4) return null;

            using (MemoryStream rms = new MemoryStream(cache.ToArray()))
            {
                using (BinaryReader br = new BinaryReader(rms))
                {
                    var len = br.ReadInt32();
                    // A negative length cannot describe a payload, so it throws instead of waiting
                    // for more bytes.
                    if (len < 0)
                    {
                        throw new InvalidDataException("Invalid packet length: " + len);
                    }

                    long remainLength = rms.Length - rms.Position;
                    //如果剩余数据不够一个数据包，就不处理
                    if (remainLength < len)
                    {
                        return null;
                    }

                    var data = br.ReadBytes(len);
                    // Example: cache holds prefix 3, three payload bytes and two extra bytes; the
                    // three are returned and the cache is rebuilt to hold only the two, which may
                    // begin the next packet.
                    cache.Clear();

                    var remain = (int)(rms.Length - rms.Position);
                    cache.AddRange(br.ReadBytes(remain));

                    return data;
                }
            }
        }
    }
}
